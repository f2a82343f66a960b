/*
 * Creates a hidden WebView2 editor page once, serves it from a local folder through a virtual
 * host, and shows it only after navigation to the expected URL completes. Messages from the page
 * go to OnWebMessageReceivedAsync, which stores the language list in the shared hub, raises
 * language changes and, when auto language is on, classifies edited text and posts a command back
 * to the page. The hub is the shared state: LoadAsync sets its PostMessageCallback, and the
 * handler reads its Languages and calls that callback.
 */
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using static System.SystemExtension;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Windows.ApplicationModel;
using Windows.System;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    public class NotepadPageViewModel : ViewModelBase
    {
        public NotepadPageViewModel(ICustomEvent customEvent, IWebView2Hub webView2Hub)
        {
            UseLocalDispather = true;

            this.CustomEvent = customEvent;
            this.webView2Hub = webView2Hub;
        }

        public ICustomEvent CustomEvent { get; }

        public WebView2 WebView2 { get; private set; }

        public Action Callback { get; set; }

        private string lastext;
        private readonly IWebView2Hub webView2Hub;

        public IWebView2Hub WebView2Hub => this.webView2Hub;

        public async override Task LoadAsync()
        {
            // The operation scope stays open until NavigationCompleted sees the page URL; if that
            // never happens it is not disposed.
            IDisposable loader = this.CustomEvent.StartOp(nameof(NotepadPageViewModel) + "_" + nameof(LoadAsync));

            // The null check makes setup run once, so later LoadAsync calls do nothing.
            if (this.WebView2 == null)
            {
                // Opacity 0 keeps the control invisible until the editor page has finished
                // loading.
                this.WebView2 = new Microsoft.UI.Xaml.Controls.WebView2()
                {
                    Opacity = 0,
                    HorizontalAlignment = Microsoft.UI.Xaml.HorizontalAlignment.Stretch,
                    VerticalAlignment = Microsoft.UI.Xaml.VerticalAlignment.Stretch
                };

                var busy = MakeBusy();

                // CoreWebView2 is used by every later step, so it must be initialized first.
                await this.WebView2.EnsureCoreWebView2Async();

                // The theme is dark unless the app theme is Light, so a high-contrast or default
                // theme also gets vs-dark.
                string theme = "vs-dark";

                if (Application.Current.RequestedTheme == ApplicationTheme.Light)
                {
                    theme = "vs-light";
                }

                string pageUrl = $"http://appassets/notepad.html?theme={theme}&wrap={(AppGlobalSettings.NotepadWordWrap ? "on" : "off")}";

                // Browsing data for the profile is cleared before the first navigation, so the
                // page does not load from earlier stored data.
                await this.WebView2.CoreWebView2.Profile.ClearBrowsingDataAsync();

                this.WebView2.NavigationCompleted += (sender, e) =>
                {
                    // The case-insensitive match on the full URL ignores other navigations; the
                    // scopes are disposed each time the page URL completes.
                    if (this.WebView2.Source?.ToString().IsEqualToInsensitive(pageUrl) == true)
                    {
                        loader.Dispose();
                        busy.Dispose();

                        this.WebView2.Opacity = 1;
                    }
                };

                // The page gets a toggle command, not the new value, so each change of
                // NotepadWordWrap flips its current wrap state.
                AppGlobalSettings.PropertyChanged += (a, b) =>
                {
                    if (b.PropertyName == nameof(AppGlobalSettings.NotepadWordWrap))
                    {
                        this.WebView2.CoreWebView2.PostWebMessageAsString("togglewordwrap");
                    }
                };

                // Other code holding the hub sends strings to the page through this callback.
                this.WebView2Hub.PostMessageCallback = (c) =>
                {
                    this.WebView2.CoreWebView2.PostWebMessageAsString(c);
                };

                // The handler receives each message in its JSON form.
                this.WebView2.CoreWebView2.WebMessageReceived += async (sender, args) => await OnWebMessageReceivedAsync(args.WebMessageAsJson);

                var folder = Path.Combine(NativeResource.appxFolder, "monaco");
                // The appassets host maps to the monaco folder in the package, and must be set
                // before Source is assigned so that the page URL resolves to those files.
                this.WebView2.CoreWebView2.SetVirtualHostNameToFolderMapping("appassets", folder, Microsoft.Web.WebView2.Core.CoreWebView2HostResourceAccessKind.Allow);
                this.WebView2.Source = new Uri(pageUrl);
            }
        }

        /// <summary>Handles a message of the editor page: languages, language-changed, content-changed (auto language).</summary>
        public async Task OnWebMessageReceivedAsync(string messageMessageAsJson)
        {
            // Empty messages are skipped, and text that does not parse as a JSON object leaves
            // data null and is ignored.
            if (messageMessageAsJson.IsNotEmptyItems())
            {
                var data = messageMessageAsJson.TryFromJSONObject<JObject>();

                if (data != null)
                {
                    var type = data.GetStringValue("type");

                    // The text holds a JSON array of language objects; the first one is raised as
                    // the current language.
                    if (type == "languages")
                    {
                        var text = data?.GetStringValue("text");

                        WebView2Hub.Languages = text.TryFromJSONObject<JObject[]>();

                        this.WebView2Hub.RaiseLanguageChanged(this.WebView2Hub?.Languages?.FirstOrDefault());
                    }

                    // The text holds a JSON object whose newLanguage is matched against each
                    // language's id; with no match the change is raised with null.
                    if (type == "language-changed")
                    {
                        var text = data?.GetStringValue("text");

                        if (text.IsNotEmptyItems())
                        {
                            JObject o = text.TryFromJSONObject<JObject>();

                            var newLanguage = o?.GetStringValue("newLanguage");

                            this.WebView2Hub.RaiseLanguageChanged(this.WebView2Hub?.Languages?.FirstOrDefault(c => c.GetStringValue("id") == newLanguage));
                        }
                    }

                    // Content changes are classified only while auto language detection is
                    // enabled.
                    if (type == "content-changed" && AppGlobalSettings.NotepadAutoLanguage)
                    {
                        string text = data?.GetStringValue("text");

                        // lastext holds the detector's formatted result, not the raw text, so the
                        // skip applies only when the raw text equals that stored form.
                        if (text.IsNotEmptyItems() && text != this.lastext)
                        {
                            // Checks run in a fixed order: JSON object, JSON array, HTML, XML, C#;
                            // the first match sets flag and the later checks are skipped.
                            var flag = false;

                            if (!flag)
                            {
                                JObject o = text.TryFromJSONObject<JObject>();

                                if (o != null)
                                {
                                    flag = true;
                                    this.lastext = o.ToJSONString();
                                    this.WebView2Hub.PostMessageCallback?.Invoke("tojson");
                                }
                            }

                            if (!flag)
                            {
                                JArray o = text.TryFromJSONObject<JArray>();

                                if (o != null)
                                {
                                    flag = true;
                                    this.lastext = o.ToJSONString();
                                    this.WebView2Hub.PostMessageCallback?.Invoke("tojson");
                                }
                            }

                            if (!flag)
                            {
                                // The HTML check is the only awaited one; a non-empty result
                                // counts as a match and is stored.
                                var html = await StringLanguageDetector.IsHtmlString(text);

                                if (html != null && html.IsNotEmptyItems())
                                {
                                    flag = true;
                                    this.lastext = html;
                                    this.WebView2Hub.PostMessageCallback?.Invoke("tohtml");
                                }
                            }

                            if (!flag)
                            {
                                var xml = StringLanguageDetector.IsXmlString(text);

                                if (xml != null && xml.IsNotEmptyItems())
                                {
                                    flag = true;
                                    this.lastext = xml;
                                    this.WebView2Hub.PostMessageCallback?.Invoke("toxml");
                                }
                            }

                            if (!flag)
                            {
                                var xml = StringLanguageDetector.IsCSharpCode(text);

                                if (xml != null && xml.IsNotEmptyItems())
                                {
                                    flag = true;
                                    this.lastext = xml;
                                    this.WebView2Hub.PostMessageCallback?.Invoke("tocsharp");
                                }
                            }

                            if (!flag)
                            {
                                // When nothing matched, the page is told to use plain text and
                                // lastext is left unchanged.
                                this.WebView2Hub.PostMessageCallback?.Invoke("toplaintext");
                            }
                        }
                    }
                }
            }
        }
    }
}
