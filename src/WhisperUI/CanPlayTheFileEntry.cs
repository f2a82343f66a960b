/*
 * Forwards play requests to the PlaybackButtonControlViewModel looked up from the IOC container at
 * each call and returns its success flag.
 */
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using Microsoft.Extensions.DependencyInjection;
using WhisperUI;

namespace WhisperUI;

public class CanPlayTheFileEntry : ICanPlayTheFileEntry
{
    public async Task<bool> TryPlayTheFileEntryAsync(PlayEntryRequest req)
    {
        return await IOC.Container.GetInstance<PlaybackButtonControlViewModel>().TryPlayTheFileEntryAsync(req);
    }
}
