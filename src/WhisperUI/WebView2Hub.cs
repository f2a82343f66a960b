/*
 * Bridges the app and a web view page. It keeps a list of languages and raises
 * CurrentLangugeChanged only for non-null languages. SetLanguage posts a JSON message of type
 * "setlang", carrying the language's id, through PostMessageCallback, which must be set first.
 */
using Microsoft.UI.Xaml;
using Newtonsoft.Json.Linq;
using System;

namespace WhisperUI;

public class WebView2Hub : IWebView2Hub
{
    public JObject[]? Languages { get; set; }

    public event EventHandler<JObject>? CurrentLangugeChanged;

    public void RaiseLanguageChanged(JObject? language)
    {
        if (language is not null)
        {
            CurrentLangugeChanged?.Invoke(this, language);
        }
    }

    public Action<string>? PostMessageCallback { get; set; }

    public void SetLanguage(JObject language)
    {
        PostMessageCallback.Invoke(new
        {
            type = "setlang",
            payload = language.GetStringValue("id")
        }.ToJSONString());
    }
}
