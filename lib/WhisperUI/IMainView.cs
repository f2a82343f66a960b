using System.Threading.Tasks;

namespace WhisperUI;

/// <summary>What the shell offers to background code: reload favourites, start listening, show messages (implemented by MainView).</summary>
public interface IMainView
{
    void RunReloadFavorites();
    Task<bool> TryListenAsync();
    void WriteMessage(string message);
    void WriteMessage(string message, string message2);
    void WriteMessage(string message, int message2);
}
