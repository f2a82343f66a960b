using System.ComponentModel;
using dalnefen.Toolkit14;

namespace ParallaxGalleryControl;

/// <summary>A settings cell control; tells which entry it shows.</summary>
public interface ICellUserControl
{
    SetttingsGroup.Item CellItem { get; }
}

/// <summary>Tab headers that show a selected / unselected look.</summary>
public interface ISelectable
{
    void UpdateSelectionStatus(bool selected);
}

/// <summary>Controls that show a JSON object and can be refreshed with new JSON text.</summary>
public interface JSONViewUpdater
{
    void Update(string jsonStr);
}

/// <summary>Pages the settings navigation hands the navigation parameter to.</summary>
public interface INativeNavigable
{
    void RaiseOnNavigatedTo(object e);
}

/// <summary>
/// View model of one settings cell: the entry it shows and, for toggle entries, the switch state read from and
/// written to the settings (the group being edited when there is one, otherwise the app's settings accessor).
/// </summary>
public class CellViewModel : INotifyPropertyChanged
{
    public SetttingsGroup.Item _item;

    public event PropertyChangedEventHandler PropertyChanged;

    public void RaisePropertyChanged(string propertyName) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    public bool IsOn
    {
        get
        {
            if (_item?.Key == null) return false;
            string value = null;
            if (SettingsViewController.EditGroup?.RuntimeSettings is { } runtime && runtime.TryGetValue(_item.Key, out var r))
                value = r;
            else if (Initializer.CurrentOption.DefaultSettingsAccessor is { } settings)
                value = settings.GetValue(_item.Key, _item.DefaultValue);
            else
                value = _item.DefaultValue;
            return bool.TryParse(value, out var on) && on;
        }
        set
        {
            if (_item?.Key == null || value == IsOn) return;
            var text = value.ToString();
            if (SettingsViewController.EditGroup?.RuntimeSettings is { } runtime)
                runtime[_item.Key] = text;
            else
                Initializer.CurrentOption.DefaultSettingsAccessor?.SetValue(_item.Key, text);
            RaisePropertyChanged(nameof(IsOn));
        }
    }
}

/// <summary>Cell content that plays an animation before its entry opens.</summary>
public interface IUIViewHasAnimator
{
    /// <summary>Plays the animation, then runs <paramref name="completed"/>.</summary>
    void StartAnimator(Action completed);
}

/// <summary>Cell content that handles the click on its settings entry itself.</summary>
public interface ISettingsEntrySelectEventArgsHandler
{
    void HandleSettingsEntrySelectEvent(SettingsEntrySelectEventArgs e);
}

/// <summary>Busy indicator backed by two actions (e.g. show and hide a progress ring).</summary>
public class RingIIndicator : IIndicator
{
    private readonly Action _start;
    private readonly Action _stop;

    public RingIIndicator(Action start, Action stop)
    {
        _start = start;
        _stop = stop;
    }

    public void Start() => _start?.Invoke();

    public void Stop() => _stop?.Invoke();
}
