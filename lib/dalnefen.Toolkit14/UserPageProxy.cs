namespace dalnefen.Toolkit14;

/// <summary>A signed-in user page session that logging out revokes.</summary>
public interface IToolkitUserPageProxy
{
    void Revoke();
}

/// <summary>Holds the current user page session; logging out revokes and forgets it.</summary>
public static class ToolkitUserPageSessionProxyStore
{
    public static IToolkitUserPageProxy Current { get; set; }

    public static void Revoke()
    {
        Current?.Revoke();
        Current = null;
    }
}
