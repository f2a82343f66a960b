using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;

namespace ParallaxGalleryControl;

/// <summary>
/// Plain settings cell: the entry's title with its subtitle below. With <c>simulateButton</c> the whole cell is a
/// button that opens the entry's sub group in the surrounding <see cref="SettingsUINavigationController"/>.
/// </summary>
public sealed partial class DefaultCellControl : UserControl, ICellUserControl
{
    public CellViewModel VM;

    public SetttingsGroup.Item CellItem => VM._item;

    public DefaultCellControl(SetttingsGroup.Item item, bool simulateButton = false)
    {
        VM = new CellViewModel { _item = item };

        var panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Padding = new Thickness(12, 8, 12, 8) };
        panel.Children.Add(new TextBlock { Text = ExtInternal.Translate(item) ?? string.Empty, TextWrapping = TextWrapping.Wrap });
        if (item.SubtitleText is { } subtitle && ExtInternal.Translate(subtitle) is { Length: > 0 } subtitleText)
            panel.Children.Add(new TextBlock { Text = subtitleText, Opacity = 0.7, FontSize = 12, TextWrapping = TextWrapping.Wrap });

        if (simulateButton && item.Group is not null)
        {
            var button = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Background = new SolidColorBrush(Microsoft.UI.Colors.Transparent),
                BorderThickness = new Thickness(0),
                Content = panel,
            };
            button.Click += (s, e) => UIHelper.FindParent<SettingsUINavigationController>(this)?.NavToGroup(item.Group);
            Content = button;
        }
        else
        {
            Content = panel;
        }

        Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new SetttingsGroupEventArgs { UISource = this, SelectedItem = item });
    }
}

/// <summary>
/// Settings cell with a button that runs the entry's native handler (named by the entry's default value);
/// when the handler answers with a new page, that page is opened.
/// </summary>
public sealed partial class ButtonCellControl : UserControl, ICellUserControl
{
    public CellViewModel VM;

    public SetttingsGroup.Item CellItem => VM._item;

    public ButtonCellControl(SetttingsGroup.Item item)
    {
        VM = new CellViewModel { _item = item };
        var button = new Button
        {
            Content = ExtInternal.Translate(item) ?? string.Empty,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new Thickness(12, 4, 12, 4),
        };
        button.Click += async (s, e) =>
        {
            if (Initializer.CurrentOption.NativeHandlerExecutor is not { } run) return;
            var result = await run(item.DefaultValue, new SetttingsGroupEventArgs { UISource = this, SelectedItem = item });
            if (result?.NewPage != null)
                UIHelper.FindParent<SettingsUINavigationController>(this)?.NavToGroup(result.NewPage);
        };
        Content = button;
        Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new SetttingsGroupEventArgs { UISource = this, SelectedItem = item });
    }
}

/// <summary>
/// Settings cell with a text box: shows the stored value of the entry (the group being edited, else the app's
/// settings, else the entry's default) and stores what the user types.
/// </summary>
public sealed partial class InputCellControl : UserControl, ICellUserControl
{
    public CellViewModel VM;

    public SetttingsGroup.Item CellItem => VM._item;

    public InputCellControl(SetttingsGroup.Item item)
    {
        VM = new CellViewModel { _item = item };

        string value = item.DefaultValue;
        if (item.Key != null)
        {
            if (SettingsViewController.EditGroup?.RuntimeSettings is { } runtime && runtime.TryGetValue(item.Key, out var r))
                value = r;
            else if (Initializer.CurrentOption.DefaultSettingsAccessor is { } settings)
                value = settings.GetValue(item.Key, item.DefaultValue);
        }

        var box = new TextBox
        {
            Header = ExtInternal.Translate(item),
            PlaceholderText = ExtInternal.Translate(item.PlaceHolder) ?? string.Empty,
            Text = value ?? string.Empty,
            Margin = new Thickness(12, 4, 12, 4),
        };
        box.TextChanged += (s, e) =>
        {
            if (item.Key == null) return;
            if (SettingsViewController.EditGroup?.RuntimeSettings is { } runtime)
                runtime[item.Key] = box.Text;
            else
                Initializer.CurrentOption.DefaultSettingsAccessor?.SetValue(item.Key, box.Text);
        };
        Content = box;
        Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new SetttingsGroupEventArgs { UISource = this, SelectedItem = item });
    }
}
