/*
 * Implements IMainView around one static reload hook shared by every instance. TryListenAsync
 * always reports false, and the WriteMessage overloads discard their arguments.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Media;
using System.Threading.Tasks;
using WhisperUI.Views;

namespace WhisperUI;

public class MainView : IMainView
{
    public static Action ReloadCallback;
    public void RunReloadFavorites()
    {
        // Does nothing until some code assigns the callback.
        ReloadCallback?.Invoke();
    }

    public async Task<bool> TryListenAsync()
    {
        return false;
    }


    public void WriteMessage(string message)
    {
    }

    public void WriteMessage(string message, string message2)
    {
    }

    public void WriteMessage(string message, int message2)
    {
    }
}
