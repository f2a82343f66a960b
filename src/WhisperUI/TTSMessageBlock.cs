/*
 * Models a generated speech clip placed on a timeline. Dragging the clip moves it by TranslateX,
 * and TranformedStartTime converts that offset back into time.
 */
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.UI.Controls;
using System;
using System.Threading.Tasks;
using Windows.Storage;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using WinUIEx;

namespace WhisperUI
{
    public class HalfTick
    {
        /// <summary>
        /// Timeline units per second, shared by all blocks; TranformedStartTime divides by it.
        /// </summary>
        public static double TimelineScale = 200;
        public TimeSpan Time { get; set; }
        public TimeSpan Duration { get; set; }
    }

    public class TTSMessageBlock:ViewModelBase
    {
        public double ArrangePosition { get; set; }
        public double TranslateX { get; set; }

        public TimeSpan StartTime { get; set; }
        public TimeSpan Duration { get; set; }
        public TimeSpan TranformedStartTime
        {
            get
            {
                if(TranslateX!=0)
                {
                    // For example, a TranslateX of 300 gives 1.5 seconds, which moves a 10 s start
                    // to 11.5 s; a negative value moves it earlier.
                    double seconds = TranslateX / HalfTick.TimelineScale;
                    return StartTime + TimeSpan.FromSeconds(seconds);
                }
                return StartTime;
            }
        }
        public string Message { get; set; }
        public string ActiveFileName { get; set; }

        public bool Selected { get; set; }

        public event EventHandler<MessageEventArgs> MessageReceived;
        public void RaiseMessage(string message)
        {
            // Only Message is filled in; Source stays null.
            MessageReceived?.Invoke(this, new MessageEventArgs { Message = message });
        }
        /// <summary>
        /// Set by the owner so the block can ask for its audio to be generated again.
        /// </summary>
        public Func<Task> RequestGenerateAsync { get; set; }
    }
}
