namespace dalnefen.Toolkit14;

/// <summary>A row of a home page: items shown together with the template that <see cref="UIHint"/> names.</summary>
public class IItemContainer : IItem
{
    public string UIHint { get; set; }
    public IItem[] IDGroups { get; set; }
}

/// <summary>A row of a home page that shows the one element that <see cref="UIHint"/> names (e.g. the logo).</summary>
public class IDGroupContainer : IItem
{
    public string UIHint { get; set; }
}
