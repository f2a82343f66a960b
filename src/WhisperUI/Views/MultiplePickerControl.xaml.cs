/*
 * Hosts the multiple-file picker view, resolving its view model from the IOC container when the
 * control is created. It also gives the view model a callback that reads this control's XamlRoot
 * at call time rather than capturing it, since XamlRoot is null until the control is in the visual
 * tree.
 */
using System.Runtime;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using System.ComponentModel;

namespace WhisperUI;

public sealed partial class MultiplePickerControl : UserControl
{
    public MultiplePickerControlViewModel VM = IOC.Container.GetInstance<MultiplePickerControlViewModel>();

    public MultiplePickerControl()
    {
        InitializeComponent();
        Loaded += BuyProControl_Loaded;
        VM.GetXamlRootCallback = () => XamlRoot;
    }

    async void BuyProControl_Loaded(object sender, RoutedEventArgs e)
    {

    }
}
