/*
 * Builds a vertical stack of WinUI elements from an HTML string and adds them to the root panel.
 * Each <p> element becomes either an Image or a TextBlock, in document order. If the string has no
 * <p> elements, it is shown as plain text instead, in wrapped text blocks of at most eleven lines.
 * CSS classes on each paragraph act as small key-value directives: ApplyClassName splits each
 * class on a hyphen and changes font, alignment, size, margin, visibility or text selection, and
 * can insert a settings navigation control. All work happens in the constructor, so the content is
 * fixed once the control is created.
 */
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using CommunityToolkit.WinUI.UI.Controls;
using dalnefen.Toolkit14;
using System.Security.Cryptography;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml.Media.Imaging;
using Visibility = Microsoft.UI.Xaml.Visibility;
using HorizontalAlignment = Microsoft.UI.Xaml.HorizontalAlignment;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI;

public sealed partial class DocumentControl : UserControl
{
    public DocumentControl(string text)
    {
        InitializeComponent();

        // AngleSharp parses the text leniently as a full document. The filter then keeps every
        // paragraph element, at any depth, in document order.
        var parser = new HtmlParser();
        // 解析 HTML 内容
        var document = parser.ParseDocument(text);
        // 查找所有的 <p> 元素
        var paragraphs = document.All.Where(c => c.NodeType == NodeType.Element).OfType<IHtmlParagraphElement>().ToArray();
        // Plain-text fallback. A line is added first and then the count is checked, so each full
        // block holds 11 lines. For example, 25 lines give blocks of 11, 11 and a final block of
        // 3.
        if (paragraphs.Length == 0)
        {
            var list = new List<string>();
            var reader = new StringReader(text);

            bool firstLine = true;
            string? line;
            while ((line = reader.ReadLine()) is not null)
            {
                list.Add(line);
                if (list.Count > 10)
                {
                    TextBlock textBlock = new TextBlock()
                    {
                        Text = string.Join(Environment.NewLine, list),
                        TextWrapping = TextWrapping.Wrap
                    };
                    // Only the first full block gets the 60-unit top margin. Input shorter than 11
                    // lines never reaches this branch, so it has no top margin.
                    if (firstLine)
                    {
                        firstLine = false;
                        textBlock.Margin = new Thickness(0, 60, 0, 0);
                    }
                    list.Clear();
                    root.Children.Add(textBlock);
                    root.Spacing = 0;
                }
            }

            // The final block holds the leftover lines and gets a 30-unit bottom margin. When the
            // line count is a multiple of 11 (for example 22), this block is empty.
            var image = new TextBlock()
            {
                Text = string.Join(Environment.NewLine, list),
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 30)
            };
            list.Clear();
            root.Children.Add(image);
            return;
        }
        foreach (IHtmlParagraphElement c in paragraphs)
        {
            {
                var innerHTML = c.InnerHtml;
                // A paragraph is treated as an image only when one of its classes starts with
                // "img-". Otherwise it falls through to the TextBlock below.
                if (c.ClassList.IsNotEmptyItems())
                {
                    var imgs = c.ClassList.FirstOrDefault(c => c.StartsWith("img-"));
                    if (imgs != null)
                    {
                        // The text left after removing "img-" serves as a cache key first and as
                        // an image URI second. For example, class "img-logo" gives "logo".
                        var img = imgs.Replace("img-", string.Empty);
                        if (img != null)
                        {
                            var image = new Image();
                            bool imageSet = false;
                            // A cached string is converted to bytes with FromBase64ToBytes and
                            // loaded through XamarinExtension.GetBitmapImage. Any null along that
                            // chain leaves imageSet false.
                            var r = ConstantValues.ImagesCachesRead(img);
                            if (r != null)
                            {
                                var data = r.FromBase64ToBytes();
                                if (data != null)
                                {
                                    var bi = XamarinExtension.GetBitmapImage(new MemoryStream(data));
                                    if (bi != null)
                                    {
                                        image.Source = bi;
                                        imageSet = true;
                                    }
                                }
                            }
                            // Without a usable cached image, the string must be an absolute URI.
                            // Otherwise System.Uri throws and the exception leaves the
                            // constructor; DocumentPage catches it.
                            if (!imageSet)
                                image.Source = new BitmapImage(new System.Uri(img));
                            // All classes are applied, including the "img-..." one. That one
                            // splits into key "img", which matches no directive. Width, height,
                            // margin and align still work on an Image.
                            foreach (var className in c.ClassList)
                            {
                                ApplyClassName(className, image);
                            }
                            root.Children.Add(image);
                            // Skips the TextBlock path so each image paragraph yields only one
                            // element.
                            continue;
                        }
                    }
                }
                // TextContent keeps only the text, so inline markup such as <b> or links inside
                // the paragraph is dropped.
                var textBlock = new TextBlock()
                {
                    Text = c.TextContent,
                    TextWrapping = TextWrapping.Wrap
                };
                // Classes are applied before the block is added to root. So a control inserted by
                // a settingsgroup class lands in root ahead of its own hidden paragraph.
                foreach (var className in c.ClassList)
                {
                    ApplyClassName(className, textBlock);
                }
                root.Children.Add(textBlock);
            }
        }
    }

    /// <summary>
    /// Interprets one class name as a "key-value" directive on the element. Keys compare
    /// case-insensitively, but values compare with ==, which is case-sensitive, so "align-Right"
    /// has no effect.
    /// </summary>
    public void ApplyClassName(string className, FrameworkElement textBlock)
    {
        if (!string.IsNullOrWhiteSpace(className))
        {
            // Only names with exactly one hyphen count. For example, "fontsize-18" gives key
            // "fontsize" and value "18". A value that contains a hyphen, such as a URL with one,
            // makes three or more parts and is ignored.
            var values = className.Split('-');
            if (values != null && values.Length == 2)
            {
                var key = values[0];
                if (key != null)
                {
                    var value = values[1];
                    if (value != null)
                    {
                        // Every well-formed class turns selection back on for a TextBlock. So
                        // "selection-none" only holds if no later two-part class follows it in the
                        // class list.
                        if (textBlock is TextBlock selectable)
                            selectable.IsTextSelectionEnabled = true;
                        if (key.Equals("selection", StringComparison.InvariantCultureIgnoreCase) && value == "none")
                        {
                            if (textBlock is TextBlock t1)
                                t1.IsTextSelectionEnabled = false;
                        }
                        // The value is looked up in the cache and otherwise downloaded as JSON.
                        // The JSON becomes a SetttingsGroup, the paragraph is collapsed, and a
                        // settings navigation control is appended to root.
                        if (key.Equals("settingsgroup", StringComparison.InvariantCultureIgnoreCase) && value.IsNotEmptyItems())
                        {
                            // Exceptions from the download, the parsing or the control's
                            // construction are caught and discarded.
                            try
                            {
                                string? json = null;

                                var cj = ConstantValues.ImagesCachesRead(value);
                                if (cj != null)
                                    json = cj;
                                else
                                    json = new WebClient().DownloadString(value);
                                if (json.IsNotEmptyItems())
                                {
                                    var g = json.FromJSONObject<SetttingsGroup>();
                                    textBlock.Visibility = Visibility.Collapsed;
                                    var control = new ParallaxGalleryControl.SettingsUINavigationController(g);
                                    root.Children.Add(control);
                                }
                            }
                            catch (Exception e) { }
                        }
                        // On iOS, only "header-none" has an effect, and it hides the element.
                        // Elsewhere, any header value makes a TextBlock 32-point bold.
                        if (key.Equals("header", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (XamarinExtension.IsIOS)
                            {
                                if (value.Equals("none"))
                                    textBlock.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                if (textBlock is TextBlock t1)
                                {

                                    t1.FontSize = 32;
                                    t1.FontWeight = FontWeights.Bold;
                                }
                            }


                        }
                        if (key.Equals("align", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (value == "right")
                            {
                                textBlock.HorizontalAlignment = HorizontalAlignment.Right;
                            }
                            if (value == "left")
                            {
                                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                            }
                            if (value == "center")
                            {
                                textBlock.HorizontalAlignment = HorizontalAlignment.Center;
                            }
                        }
                        // "style-1" matches a 32-point bold heading and "style-2" a 22-point bold
                        // one. Other values do nothing.
                        if (key.Equals("style", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (value == "1")
                            {
                                if (textBlock is TextBlock t)
                                {
                                    t.FontSize = 32;
                                    t.FontWeight = FontWeights.Bold;
                                }
                            }
                            if (value == "2")
                            {
                                if (textBlock is TextBlock t)
                                {
                                    t.FontSize = 22;
                                    t.FontWeight = FontWeights.Bold;
                                }
                            }
                        }
                        if (key.Equals("fontsize", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // double.TryParse uses the current culture, so the accepted decimal
                            // separator depends on the system locale.
                            if (double.TryParse(value, out double f))
                            {
                                if (textBlock is TextBlock t)
                                {
                                    t.FontSize = f;
                                }
                            }
                        }
                        // Width and height apply to any FrameworkElement, so they also size
                        // images.
                        if (key.Equals("width", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (double.TryParse(value, out double w))
                            {
                                textBlock.Width = w;
                            }
                        }
                        if (key.Equals("height", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (double.TryParse(value, out double h))
                            {
                                textBlock.Height = h;
                            }
                        }
                        // The margin value takes four underscore-separated numbers in Thickness
                        // order: left, top, right, bottom. For example, "margin-0_10_0_20" gives
                        // Thickness(0, 10, 0, 20). If any part fails to parse, the margin is left
                        // unchanged.
                        if (key.Equals("margin", StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrWhiteSpace(value))
                        {
                            var values1 = value.Split('_');
                            if (values1 != null && values1.Length == 4)
                            {
                                if (values1.All(c => double.TryParse(c, out _)))
                                {
                                    textBlock.Margin = new Thickness(
                                        double.Parse(values1[0]),
                                        double.Parse(values1[1]),
                                        double.Parse(values1[2]),
                                        double.Parse(values1[3]));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
