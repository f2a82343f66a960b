/*
 * Hosts an image chat bubble whose Message setter stores the message, copies it into the control's
 * view model and, when it is non-null, queues the view model's LoadAsync through IOC.RunAtUI so
 * the image bindings refresh.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using Windows.Foundation;
using Windows.System;
using WinUIEx;

namespace WhisperUI
{
    public sealed partial class ChatImageBubble2Control : UserControl
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(MessageItem), typeof(ChatImageBubble2Control), new PropertyMetadata(null));
        /// <summary>
        /// Field initializers run before the constructor body, so each control resolves its view
        /// model from the container before InitializeComponent and before any Message assignment.
        /// </summary>
        public ChatImageBubble2ControlViewModel VM = IOC.Container.GetInstance<ChatImageBubble2ControlViewModel>();
        public MessageItem Message
        {
            get { return (MessageItem)GetValue(MessageProperty); }
            set
            {
                SetValue(MessageProperty, value);
                // A null message clears the view model's Item and skips the load.
                VM.Item = Message;
                if (VM.Item != null)
                {
                    VM.Item = Message;
                }
                if (VM.Item != null)
                {
                    IOC.RunAtUI(async () =>
                    {
                        await VM.LoadAsync();
                    });
                }
            }
        }
        public ChatImageBubble2Control()
        {
            InitializeComponent();
        }
    }
}
