/*
 * Carries every option of a single speech request as one immutable record with value equality.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

using Windows.Data.Json;

namespace WhisperUI

{
    public record Speak(string text, string sid, string id, bool force, string clone, string model, string emotion, double speed, string home, string project, bool check, string lang, bool forceCpu, string token);
}
