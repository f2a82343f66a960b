using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace dalnefen.ScorpioPlayer.Core.Email
{
    /// <summary>Sends short text reports (error messages) to the app's mail relay as JSON.</summary>
    public static class MailingService
    {
        /// <summary>Mail relay endpoint; when empty the report goes to the debug log only.</summary>
        public static string RelayUrl { get; set; } = "https://service.example/api/Mail/SendText";

        /// <summary>Sends <paramref name="text"/>; true when the relay accepted it.</summary>
        public static async Task<bool> SendMailTextAsync(string text, string subject = null)
        {
            if (string.IsNullOrWhiteSpace(text)) return false;
            System.Diagnostics.Debug.WriteLine($"[MailingService] {subject} {text}");
            if (string.IsNullOrWhiteSpace(RelayUrl)) return false;
            var body = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["subject"] = subject ?? "ScorpioPlayer report",
                ["text"] = text,
                ["time"] = DateTime.UtcNow.ToString("o"),
            });
            return await Extension.PostUrlStringAsync(RelayUrl, body).ConfigureAwait(false) != null;
        }
    }
}
