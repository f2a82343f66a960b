using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// The user page (profiles, watchlist, sign in/out): the page and the settings handlers in ConstantValues
/// log through <see cref="CustomEvent"/> and read the watchlist ids from <see cref="MemCacheIDGroup"/>.
/// </summary>
public class UserPageViewModel : ViewModelBase
{
    public UserPageViewModel(ICustomEvent customEvent, IMemCacheIDGroup memCacheIDGroup)
    {
        CustomEvent = customEvent;
        MemCacheIDGroup = memCacheIDGroup;
    }

    public ICustomEvent CustomEvent { get; }

    public IMemCacheIDGroup MemCacheIDGroup { get; }
}
