/*
 * Turns an HTML fragment into one rich-text paragraph of styled runs. RenderHtmlToRichTextBlock
 * parses the markup, takes a base style from the first top-level node, and hands the tree to
 * ProcessHtmlNode, which walks it recursively and appends every run to the same paragraph.
 * ApplyStyleToRun reads each run's inline CSS and resolves colors through ParseColor. Block
 * structure is flattened: divs, headings or line breaks start no new paragraph.
 */
using Microsoft.UI.Text;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Media;
using System.Reflection;
using static System.SystemExtension;
using HtmlAgilityPack;
using System.Linq;
using Windows.UI;

namespace WhisperUI;

public class RenderHtmlToRichTextBlockConverter
{
    public IRichTextContainer RenderHtmlToRichTextBlock(string htmlContent)
    {
        var blocks = RichTextFactory.CreateContainer();
        var doc = new HtmlDocument();
        doc.LoadHtml(htmlContent);
        var paragraph = RichTextFactory.CreateParagraph();
        // The base style comes only from a styled span that is the document's first top-level
        // node; it styles bare text nodes and is passed down into unstyled elements.
        ProcessHtmlNode(doc.DocumentNode, GetFirstStyleHtmlNode(doc.DocumentNode), paragraph);
        blocks.AddParagraph(paragraph);
        return blocks;
    }

    private void ProcessHtmlNode(HtmlNode node, string baseStyle, IRichTextParagraph paragraph)
    {
        foreach (var child in node.ChildNodes)
        {
            var textOnly = child.ChildNodes.All(n => n.Name == "#text");
            // A span holding only text, or nothing at all, becomes one run styled by its own style
            // attribute alone; the inherited base style is not applied.
            if (child.Name == "span" && textOnly)
            {
                var run = new Run { Text = HtmlEntity.DeEntitize(child.InnerText) };
                if (child.Attributes.Contains("style"))
                {
                    var style = child.Attributes["style"].Value;
                    ApplyStyleToRun(run, style);
                }
                paragraph.AddInlineRun(run);
            }
            else if (child.Name == "#text")
            {
                var run = new Run { Text = HtmlEntity.DeEntitize(child.InnerText) };
                ApplyStyleToRun(run, baseStyle);
                paragraph.AddInlineRun(run);
            }
            else if (child.ChildNodes.Any())
            {
                // A styled span with nested elements replaces the inherited style for its subtree
                // rather than merging with it.
                var childStyle = child.Name == "span" && child.Attributes.Contains("style") ? child.Attributes["style"].Value : baseStyle;
                ProcessHtmlNode(child, childStyle, paragraph);
            }
        }
    }

    private string GetFirstStyleHtmlNode(HtmlNode node)
    {
        // Take(1) limits the check to the first child, so a leading text node or unstyled element
        // gives null.
        foreach (var e in node.ChildNodes.Take(1))
        {
            if (e.Name == "span" && e.Attributes.Contains("style"))
            {
                return e.Attributes["style"].Value;
            }
        }

        return null;

    }

    private void ApplyStyleToRun(Run run, string style)
    {
        if (style.IsEmptyItems())
        {
            return;
        }

        // A declaration is kept only if it splits into exactly two pieces on ':', so "color: red"
        // becomes color → red while a value with another colon is dropped; a property repeated in
        // one string makes ToDictionary throw.
        var styleDictionary = style.Split(';')
            .Select(s => s.Split(':'))
            .Where(s => s.Length == 2)
            .ToDictionary(s => s[0].Trim(), s => s[1].Trim());

        foreach (var s in styleDictionary)
        {
            switch (s.Key)
            {
                case "color":
                    run.Foreground = new SolidColorBrush(ParseColor(s.Value));
                    break;
                case "font-family":
                    // Any font-family value, whatever it names, sets the app's symbol font.
                    run.FontFamily = GlobalApp.SymbolFontFamily;
                    break;
                case "font-size":
                    // Only a px unit is stripped, so "14px" gives 14 while "1.2em" fails to parse
                    // and leaves the size unchanged.
                    if (double.TryParse(s.Value.Replace("px", ""), out var size))
                    {
                        run.FontSize = size;
                    }
                    break;
                case "font-weight":
                    // Only the exact value "bold" gives bold; numeric weights such as 700 give
                    // normal.
                    run.FontWeight = s.Value == "bold" ? FontWeights.Bold : FontWeights.Normal;
                    break;
            }
        }
    }

    private Color ParseColor(string color)
    {
        if (color.StartsWith("#"))
        {
            return ColorFromHex(color);
        }
        else
        {
            return ColorFromName(color);
        }
    }

    private Color ColorFromHex(string hex)
    {
        hex = hex.Replace("#", string.Empty);
        if (hex.Length == 3)
        {
            // Shorthand doubles each digit and six digits get an opaque alpha, so "#f80" becomes
            // "ff8800", then "FFff8800", giving A 255, R 255, G 136, B 0.
            hex = string.Concat(hex.Select(c => new string(c, 2)));
        }
        if (hex.Length == 6)
        {
            hex = "FF" + hex;
        }
        // Other lengths, such as 4 or 7 digits, give black; past 8 digits only the first 8 are
        // read.
        if (hex.Length < 8)
        {
            return Microsoft.UI.Colors.Black;
        }
        var a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        var r = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        var g = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        var b = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return Color.FromArgb(a, r, g, b);
    }

    private Color ColorFromName(string name)
    {
        // Use reflection to get the color from the Microsoft.UI.Colors class
        var type = typeof(Microsoft.UI.Colors);
        // The match is case-insensitive, so "red" or "RED" resolves to Colors.Red.
        var property = type.GetTypeInfo().DeclaredProperties.FirstOrDefault(p => p.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase));
        if (property != null)
        {
            return (Color)property.GetValue(null);
        }
        return Microsoft.UI.Colors.Black;// Default to black if color is not found
    }
}
