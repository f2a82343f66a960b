namespace dalnefen.Toolkit14;

/// <summary>An entry of a navigation menu: title and the page it opens.</summary>
public class MenuItem : ViewModelBase, ITranslatable
{
    public string ID { get; set; }
    public string Key { get; set; }
    public string Title { get; set; }
    public string DisplayName { get => Title; set => Title = value; }
    public Type PageType { get; set; }
    public object Parameter { get; set; }

    bool _selected;
    public bool Selected
    {
        get => _selected;
        set => Set(ref _selected, value);
    }
}

/// <summary>Shows and hides a busy indicator.</summary>
public interface IIndicator
{
    void Start();
    void Stop();
}
