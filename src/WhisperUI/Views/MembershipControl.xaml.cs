/*
 * Shows one membership through a view model taken from the IOC container. Assigning the Item
 * dependency property copies the value into the view model and reloads it.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Core;
using dalnefen.Toolkit14;
using CliWrap;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;

namespace WhisperUI;

public sealed partial class MembershipControl : UserControl
{
    public MembershipControlViewModel VM = IOC.Container.GetInstance<MembershipControlViewModel>();

    public MembershipControl()
    {
        this.InitializeComponent();

        // Runs on each change of Item; null is ignored, so clearing Item leaves the view model
        // holding the previous membership.
        this.RegisterPropertyChangedCallback(ItemProperty, async (a, b) =>
        {
            if (Item != null)
            {
                VM.Item = Item;

                await VM.LoadAsync();
            }
        });
    }

    public dalnefen.Toolkit14.Membership Item
    {
        get { return (dalnefen.Toolkit14.Membership)GetValue(ItemProperty); }
        set { SetValue(ItemProperty, value); }
    }

    /// <summary>
    /// With a null default, the view model gets no item and is not loaded until a membership is
    /// assigned.
    /// </summary>
    public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
        "Item", typeof(dalnefen.Toolkit14.Membership),
        typeof(MembershipControl), new PropertyMetadata(null));
}
