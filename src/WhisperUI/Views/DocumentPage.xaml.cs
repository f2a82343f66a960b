/*
 * Hosts a DocumentControl on a navigable page. The document comes either as raw bytes or as a
 * string naming a cache key, a local file or a URL. RaiseOnNavigatedTo resolves the content and
 * appends the control to root; OnNavigatedTo forwards only string parameters to it. Exceptions
 * while loading or building the document are caught, leaving the page without that content.
 */
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using MoviesFinder;
using System;
using System.Net;
using Windows.Storage;
using Window = Microsoft.UI.Xaml.Window;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI
{
    public sealed partial class DocumentPage : Page, NativeNavigable, IDismissable
    {
        public DocumentPage()
        {
            this.InitializeComponent();
        }

        public Action? HideSelf { get; set; }

        /// <summary>
        /// 设置成类似sheet的使用方式,有些页面问题需要通过特定的方式打开页面,解决方案并非系统抽屉的打开关闭事件
        /// </summary>
        public static bool TransparentBackground { get; set; }

        public void RaiseOnNavigatedTo(object? e)
        {
            if (TransparentBackground)
            {
                TransparentBackground = false;
                Background = null;
            }
            // Bytes are turned into a string with FromBytes and passed to DocumentControl as HTML
            // or plain text.
            if (e is byte[] data)
            {
                var doc = data.FromBytes();
                if (doc != null)
                {
                    try
                    {
                        if (doc.IsNotEmptyItems())
                        {
                            DocumentControl control = new DocumentControl(doc);
                            root.Children.Add(control);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }



            if (e is string url)
            {
                try
                {
                    // The string is tried first as a cache key, then as a local file path, then as
                    // a download. A relative string makes System.Uri throw, and the catch below
                    // ends the attempt.
                    string? html = null;
                    var cc = ConstantValues.ImagesCachesRead(url);
                    if (cc != null)
                        html = cc;
                    else
                    {
                        var doc = XamarinExtension.ReadFileContent( new System.Uri(url).LocalPath);
                        if (doc.IsNotEmptyItems())
                        {
                            html = doc;
                        }
                        else
                            html = new WebClient().DownloadString(url);
                    }
                    if (html.IsNotEmptyItems())
                    {
                        DocumentControl control = new DocumentControl(html);
                        root.Children.Add(control);
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Only string navigation parameters reach RaiseOnNavigatedTo; any other parameter type is
        /// ignored here.
        /// </summary>
        protected async override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (e.Parameter is string param)
            {
                RaiseOnNavigatedTo(param);
            }
        }
    }
}
