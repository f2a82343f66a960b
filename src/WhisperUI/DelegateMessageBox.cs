/*
 * Forwards each message to the shared static Action; if none is assigned, Show does nothing.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using WinUIEx;

namespace WhisperUI;
public class DelegateMessageBox : IMessageBox
{
    public static Action<string> Action;
    public void Show(string message)
    {
        Action?.Invoke(message);
    }
}
