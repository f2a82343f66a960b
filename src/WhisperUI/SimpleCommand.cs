/*
 * Wraps an action as an ICommand with a settable enabled flag; setting CanBeExecute raises
 * CanExecuteChanged so bound controls query CanExecute again.
 */
using System.Windows.Input;

namespace WhisperUI;

public class SimpleCommand : ICommand
{
    public event EventHandler CanExecuteChanged;

    private readonly Action<object> action;
    /// <summary>
    /// Backing flag for CanBeExecute, starting as enabled.
    /// </summary>
    private bool myVar = true;

    public SimpleCommand(Action<object> action)
    {
        this.action = action;
    }

    public bool CanBeExecute
    {
        get => myVar;
        set
        {
            myVar = value;

            // Raised on every set, even when the value is unchanged.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool CanExecute(object? parameter) => myVar;

    /// <summary>
    /// Runs the action without checking the enabled flag.
    /// </summary>
    public void Execute(object? parameter) => action.Invoke(parameter);
}
