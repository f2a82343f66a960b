/*
 * Builds the URL for a TTS request to a local HTTP server on the given port. Each optional
 * parameter goes into the query string only when it has a value, while speed is always added.
 */
using System.Collections.Specialized;


namespace WhisperUI
{
    public class QueryStringBuilder
    {
        public static string GetTtsJsonUrl(int port, string fileName, string language, bool forceCpu, string clonefileName, string modelName, string text, string emotion, double speed, string tts_home, string inputFile, string token)
        {
            // The collection from ParseQueryString URL-encodes keys and values when it is turned
            // into a string, so text with spaces or ampersands is escaped in the final URL.
            NameValueCollection queryString = System.Web.HttpUtility.ParseQueryString(string.Empty);

            if (fileName.IsNotEmptyItems())
            {
                queryString["fileName"] = fileName;
            }
            if (language.IsNotEmptyItems())
            {
                queryString["language"] = language;
            }
          
            // forceCpu is sent only when true, and then as "True" from bool.ToString.
            if (forceCpu)
            {
                queryString["forceCpu"] = forceCpu.ToString();
            }
            if (!string.IsNullOrEmpty(clonefileName))
            {
                queryString["clonefileName"] = clonefileName;
            }
            if (modelName.IsNotEmptyItems())
            {
                queryString["modelName"] = modelName;
            }
            if (emotion.IsNotEmptyItems())
            {
                queryString["emotion"] = emotion;
            }
            if (text.IsNotEmptyItems())
            {
                queryString["text"] = text;
            }
            // A zero or negative speed falls back to 1. The invariant culture keeps a dot as the
            // decimal separator, so 1.5 becomes "1.5" even under a comma-decimal locale.
            if (speed <= 0)
            {
                speed = 1;
            }
            queryString["speed"] = speed.ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(tts_home))
            {
                queryString["tts_home"] = tts_home;
            }

            if (!string.IsNullOrEmpty(inputFile))
            {
                queryString["inputFile"] = inputFile;
            }
            if (token.IsNotEmptyItems())
            {
                queryString["token"] = token;
            }
            string url = $"http://localhost:{port}/tts";
            return $"{url}?{queryString}";
        }
    }
}
