namespace System;

/// <summary>Marks controls and models that raise INotifyPropertyChanged.PropertyChanged themselves.</summary>
public interface INotifyPropertyChangedSystem : System.ComponentModel.INotifyPropertyChanged
{
}
