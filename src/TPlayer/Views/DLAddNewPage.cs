/*
 * Page code-behind that gets its view model from the shared IOC container when the page is
 * created.
 */
using System.ComponentModel;
using Microsoft.UI.Xaml.Controls;
using WhisperUI.Apps.Downloader;
using WhisperUI;

namespace TPlayer.Views;

public sealed partial class DLAddNewPage : Page, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
  /// <summary>
  /// Field initializers run before the constructor body, so VM already exists when
  /// InitializeComponent loads the page.
  /// </summary>
  public DLAddNewPageViewModel VM = IOC.Container.GetInstance<DLAddNewPageViewModel>();
  public DLAddNewPage()
  {
    InitializeComponent();
  }

  public event PropertyChangedEventHandler PropertyChanged;
}
