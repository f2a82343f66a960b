/*
 * Presents a message's image paths to an image chat bubble. The owning view sets Item and then
 * calls LoadAsync, which raises change notifications so bindings re-read Images and HasImage.
 */
using dalnefen.Toolkit14;
using System.Threading.Tasks;

namespace WhisperUI
{
    public class ChatImageBubble2ControlViewModel : ViewModelBase
    {
        private MessageItem _item;

        public ChatImageBubble2ControlViewModel(ICustomEvent customEvent)
        {
            this.CustomEvent = customEvent;
        }

        public ICustomEvent CustomEvent { get; }

        public MessageItem Item { get => _item; set => Set(ref _item, value); }

        /// <summary>
        /// Images and HasImage read through Item, so reading them before Item is set throws a
        /// NullReferenceException.
        /// </summary>
        public string[] Images => Item.ImagePath;

        public bool HasImage => Item.ImagePath.IsNotEmptyItems();

        public override async Task LoadAsync()
        {
            RaisePropertyChanged(nameof(Images));
            RaisePropertyChanged(nameof(HasImage));
        }
    }
}
