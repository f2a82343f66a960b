/*
 * Forwards log lines. Each message, other than one containing "Content root path", is first traced
 * through the injected ICustomEvent and then raised as MessageReceived with its source.
 */
using System;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    public class InAppMessageHub : IMessageHub
    {
        private readonly ICustomEvent customEvent;

        public InAppMessageHub(ICustomEvent customEvent)
        {
            this.customEvent = customEvent;
        }

        public event EventHandler<MessageEventArgs> MessageReceived;

        public void WriteLine(string source, string message)
        {
            // When IsEmptyItems reports the message empty, nothing is traced and no event is
            // raised.
            if (message.IsEmptyItems())
                return;

            #region kestrel events ignore

            if (message.Contains("Content root path")) return;

            #endregion

            customEvent.TrackTrace(message);
            MessageReceived?.Invoke(this, new MessageEventArgs
            {
                Source = source,
                Message = message
            });
        }
    }
}
