using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace dalnefen.Toolkit14;

/// <summary>INotifyPropertyChanged base of the view models.</summary>
public abstract class ViewModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>When true, PropertyChanged is raised through the UI dispatcher (Initializer.RunAtUI).</summary>
    public bool UseLocalDispather { get; set; }

    public virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
        if (UseLocalDispather)
        {
            Initializer.RunAtUI(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
            return;
        }
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public void OnPropertyChanged([CallerMemberName] string propertyName = null) => RaisePropertyChanged(propertyName);

    /// <summary>Runs the action on the UI thread (Initializer.RunAtUI).</summary>
    public static void RunAtUI(Action action) => Initializer.RunAtUI(action);

    /// <summary>Notifies a change of each of the named properties.</summary>
    public void RaisePropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames ?? Array.Empty<string>())
        {
            RaisePropertyChanged(propertyName);
        }
    }

    /// <summary>Stores <paramref name="value"/> in <paramref name="field"/> and notifies when it changed.</summary>
    public bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }
        field = value;
        RaisePropertyChanged(propertyName);
        return true;
    }

    public bool Set<T>(string propertyName, ref T field, T value) => Set(ref field, value, propertyName);

    /// <summary>As Set, with the property named by an expression (() => Property).</summary>
    public bool Set<T>(System.Linq.Expressions.Expression<Func<T>> property, ref T field, T value)
        => Set(ref field, value, (property?.Body as System.Linq.Expressions.MemberExpression)?.Member.Name);

    bool _isBusy;
    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    /// <summary>Sets IsBusy until the returned object is disposed.</summary>
    public IDisposable MakeBusy()
    {
        IsBusy = true;
        return new DisposableAction(() => IsBusy = false);
    }

    public virtual Task LoadAsync() => Task.CompletedTask;
}

/// <summary>Runs an action once when disposed.</summary>
public sealed class DisposableAction : IDisposable
{
    Action _action;

    public DisposableAction(Action action) => _action = action;

    public void Dispose() => Interlocked.Exchange(ref _action, null)?.Invoke();
}
