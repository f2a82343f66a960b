namespace dalnefen.Toolkit14;

/// <summary>Hooks the app gives the toolkit at start-up.</summary>
public static class Initializer
{
    /// <summary>Runs an action on the UI thread (set by the app); runs it inline until then.</summary>
    public static Action<Action> RunAtUI { get; set; } = action => action?.Invoke();

    public static Func<Type, bool> IsInterface { get; set; } = type => type.IsInterface;

    public static Func<Type, Attribute[]> GetAttributes { get; set; } = type => type.GetCustomAttributes(true).OfType<Attribute>().ToArray();
}
