/*
 * Shows a chat image bubble: setting Message copies it into a view model resolved from the
 * container, then asks that model to load asynchronously.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class ChatImageBubbleControl : UserControl
{
    /// <summary>
    /// Resolved once per control, as the field initializer runs before the constructor.
    /// </summary>
    public ChatImageBubbleControlViewModel VM = IOC.Container.GetInstance<ChatImageBubbleControlViewModel>();

    public static readonly DependencyProperty MessageProperty =
                       DependencyProperty.Register(nameof(Message), typeof(MessageItem), typeof(ChatImageBubbleControl),
                                           new PropertyMetadata(null));

    public MessageItem? Message
    {
        get => ((MessageItem?)GetValue(MessageProperty));
        set
        {
            SetValue(MessageProperty, value);

            VM.Item = Message;
            if (VM.Item != null)
            {
                this.VM.Item = this.Message;
            }

            // Runs after Item is assigned, so LoadAsync sees the new message; setters cannot
            // await, so the work is handed to IOC.RunAtUI.
            IOC.RunAtUI(async () => await this.VM.LoadAsync());
        }
    }

    public ChatImageBubbleControl()
    {
        InitializeComponent();
    }

}
