namespace WhisperUI;

// Services that IOC.Initialize registers but that no code in the project resolves or calls yet;
// they carry no members because no caller uses any.

/// <summary>Checks runtime types (registered as a singleton in IOC).</summary>
public interface ITypeChecker
{
}

public class TypeChecker : ITypeChecker
{
}

/// <summary>Updates the icon of the user profile (registered as a singleton in IOC).</summary>
public interface IProfileIconUpdater
{
}

public class ProfileIconUpdater : IProfileIconUpdater
{
}

/// <summary>Runs console tasks (registered as a singleton in IOC).</summary>
public interface IConsoleTaskService
{
}

public class ConsoleTaskSerivce : IConsoleTaskService
{
}
