using dalnefen.Toolkit14;

namespace SCORPIOXINC.Toolkit.Std
{
    /// <summary>Text helpers of the Std toolkit.</summary>
    public static class Extension
    {
        /// <summary>The text for <paramref name="key"/> in the user's language (the key itself when there is no translation).</summary>
        public static string Translate(string key) => key.Translate();
    }
}

namespace SCORPIOXINC.Toolkit.Extensions
{
    /// <summary>JSON helpers.</summary>
    public static class JsonExtensions
    {
        /// <summary>Reads JSON text into a <typeparamref name="T"/>; default when the text is empty.</summary>
        public static T DeserializeFromJson<T>(this string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}
