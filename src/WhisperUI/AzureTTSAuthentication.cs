/*
 * Wraps the Azure Speech REST service behind one subscription key: it gets a bearer token, turns
 * SSML into audio bytes and fetches the voice list as raw JSON text. SpeakVoicesAsync calls
 * GetAccessTokenAsync, which calls FetchTokenAsync only when the cached token is empty, so the
 * first synthesis makes an extra token request and later ones reuse that token. Each request
 * builds its own HttpClient with its own headers.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Windows.Data.Json;
using dalnefen.Toolkit;

namespace WhisperUI

{
    public class AzureTTSAuthentication
    {
        /// <summary>
        /// Mutable and shared by every instance; only the token endpoint is built from it, while
        /// the synthesis and voice-list addresses below are fixed.
        /// </summary>
        public static string Host = "https://australiaeast.api.cognitive.microsoft.com";
        public static string FetchTokenUri => Host + "/sts/v1.0/issueToken";
        private string subscriptionKey;
        /// <summary>
        /// Cached bearer token, set only by GetAccessTokenAsync and never cleared, so an instance
        /// keeps using the first token it fetched.
        /// </summary>
        private string _token;
        /// <summary>
        /// azurettss token
        /// https://docs.microsoft.com/en-us/azure/cognitive-services/speech-service/rest-text-to-speech
        /// </summary>
        public AzureTTSAuthentication(string subscriptionKey)
        {
            this.subscriptionKey = subscriptionKey;
        }

        public async Task<string> GetAccessTokenAsync()
        {
            if (_token.IsEmptyItems())
            {
                _token = await FetchTokenAsync(FetchTokenUri, subscriptionKey);
            }
            return _token;
        }
        /// <param name="ssml">
        /// "<speak version='1.0' xml:lang='en-US'><voice xml:lang='en-US' xml:gender='Male' name='en-US-ZiraNeural'>" +
        /// "Your text to speech source" +
        /// "</voice></speak>"
        /// </param>
        public async Task<byte[]> SpeakVoicesAsync(string ssml)
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
            // Asks for RIFF 24 kHz 16-bit mono PCM, so the returned bytes are a WAV body rather
            // than a compressed stream.
            client.DefaultRequestHeaders.Add("X-Microsoft-OutputFormat", "riff-24khz-16bit-mono-pcm");
            var token = await GetAccessTokenAsync();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            client.DefaultRequestHeaders.Add("User-Agent", "azuretts");
            var uri = new UriBuilder("https://australiaeast.tts.speech.microsoft.com/cognitiveservices/v1");
          
            // The SSML is posted as UTF-8 with the SSML media type, and the response body is
            // returned as raw bytes.
            var response = await client.PostAsync(uri.Uri.AbsoluteUri, new StringContent(ssml, Encoding.UTF8, "application/ssml+xml"));
             Console.WriteLine("Token Uri: {0}", uri.Uri.AbsoluteUri);
            var buffer = await response.Content.ReadAsByteArrayAsync();
            return buffer;
        }

        public async Task<string> ListVoicesAsync()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
         
            var uri = new UriBuilder("https://australiaeast.tts.speech.microsoft.com/cognitiveservices/voices/list");

            var response = await client.GetAsync(uri.Uri.AbsoluteUri);
            Console.WriteLine("Token Uri: {0}", uri.Uri.AbsoluteUri);
            var buffer = await response.Content.ReadAsStringAsync();
            return buffer;
        }

        private async Task<string> FetchTokenAsync(string fetchUri, string subscriptionKey)
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
            var uri = new UriBuilder(fetchUri);

            // The token request has no body; EnsureSuccessStatusCode turns any non-success reply
            // into an HttpRequestException, and the response text itself is the token.
            var reponse =  await client.PostAsync(uri.Uri.AbsoluteUri, null);
            reponse.EnsureSuccessStatusCode();
            Console.WriteLine("Token Uri: {0}", uri.Uri.AbsoluteUri);
            var myobject = await reponse.Content.ReadAsStringAsync();
             return myobject;
        }
    }

}
