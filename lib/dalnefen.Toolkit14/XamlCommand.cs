/*
 * Provides ICommand implementations for XAML bindings. The typed one converts the command
 * parameter to T before checking and running it; the parameterless one checks a list of predicates
 * against the raw parameter. Both can subscribe to an owner's PropertyChanged and raise
 * CanExecuteChanged when a listed property changes, or on every change when no names are given.
 * Execute repeats the CanExecute test, so the action does not run once the predicate has turned
 * false, even if the bound control still shows the command as enabled.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace System;

/// <summary>
/// ICommand over an action; when an owner and property names are given, CanExecuteChanged is raised
/// whenever one of those properties of the owner changes.
/// </summary>
public class XamlCommand<T> : ICommand
{
    readonly Action<T> _execute;
    readonly Func<T, bool> _canExecute;

    public event EventHandler CanExecuteChanged;

    public XamlCommand(Action<T> execute, Func<T, bool> canExecute = null)
    {
        _execute = execute;
        _canExecute = canExecute;
    }

    public XamlCommand(Action<T> execute, INotifyPropertyChanged owner, string propertyName, Func<T, bool> canExecute)
        : this(execute, owner, new[] { propertyName }, canExecute)
    {
    }

    public XamlCommand(Action<T> execute, INotifyPropertyChanged owner, string[] propertyNames, Func<T, bool> canExecute)
        : this(execute, canExecute)
    {
        if (owner != null)
        {
            owner.PropertyChanged += (_, e) =>
            {
                if (propertyNames == null || propertyNames.Length == 0 || propertyNames.Contains(e.PropertyName))
                {
                    RaiseCanExecuteChanged();
                }
            };
        }
    }

    /// <summary>Executable while every one of <paramref name="canExecute"/> agrees; re-checked when a listed property changes.</summary>
    public XamlCommand(Action<T> execute, INotifyPropertyChanged owner, string[] propertyNames, Func<object, bool>[] canExecute)
        : this(execute, owner, propertyNames, canExecute == null ? null : (Func<T, bool>)(value => canExecute.All(c => c == null || c(value))))
    {
    }

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// The parameter goes through the same conversion as in Execute, so both see the same value.
    /// </summary>
    public bool CanExecute(object parameter) => _canExecute == null || _canExecute(Convert(parameter));

    public void Execute(object parameter)
    {
        var value = Convert(parameter);
        if (_canExecute == null || _canExecute(value))
        {
            _execute?.Invoke(value);
        }
    }

    /// <summary>
    /// Example: with T int, the string "5" fails the type test and becomes 5 through ChangeType.
    /// With T int?, the underlying int type is used, so "5" also gives 5. A text such as "abc"
    /// cannot be converted and gives default(T), which is 0 for int, and the action still runs with
    /// that value if allowed.
    /// </summary>
    static T Convert(object parameter)
    {
        if (parameter is T t) return t;
        if (parameter == null) return default;
        // Any non-null parameter becomes its ToString text when T is string.
        if (typeof(T) == typeof(string)) return (T)(object)parameter.ToString();
        try
        {
            return (T)System.Convert.ChangeType(parameter, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
        catch (Exception)
        {
            return default;
        }
    }
}

/// <summary>ICommand over a parameterless action; CanExecuteChanged follows the owner's listed properties.</summary>
public class XamlCommand : ICommand
{
    readonly Action _execute;
    readonly Func<object, bool>[] _canExecute;

    public event EventHandler CanExecuteChanged;

    public XamlCommand(Action execute, INotifyPropertyChanged owner = null, string[] propertyNames = null, Func<object, bool>[] canExecute = null)
    {
        _execute = execute;
        // An empty list makes CanExecute true, and null entries in it are skipped.
        _canExecute = canExecute ?? Array.Empty<Func<object, bool>>();
        if (owner != null)
        {
            owner.PropertyChanged += (_, e) =>
            {
                if (propertyNames == null || propertyNames.Length == 0 || propertyNames.Contains(e.PropertyName))
                {
                    RaiseCanExecuteChanged();
                }
            };
        }
    }

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Each predicate receives the raw parameter, and the first false result ends the check.
    /// </summary>
    public bool CanExecute(object parameter) => _canExecute.All(c => c == null || c(parameter));

    public void Execute(object parameter)
    {
        if (CanExecute(parameter))
        {
            _execute?.Invoke();
        }
    }
}

/// <summary>Marks a view model that the IoC container keeps as a single instance.</summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class SingletonAttribute : Attribute
{
}
