/*
 * Wraps a TabViewItem in a control whose button hosts caller-supplied content and reports clicks
 * through Clicked, with the wrapped item as sender.
 */
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using System;
using System.CodeDom.Compiler;

namespace ParallaxGalleryControl;

public sealed partial class TabViewItemControl : UserControl
{
    object _content;
    public TabViewItemControl(TabViewItem item)
    {
        this.Item = item;
        InitializeComponent();
        btn.Click += Btn_Click;
    }

    private void Btn_Click(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
        => this.Clicked?.Invoke(this.Item, e);

    public event EventHandler<object> Clicked;
    public object ChildContent
    {
        get => _content;
        set
        {
            _content = value;
            // Also pushed to the button so the shown content stays in step with the stored value.
            btn.Content = value;
        }
    }

    public TabViewItem Item { get; }
}
