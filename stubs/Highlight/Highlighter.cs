// Stand-in for the "Highlight" syntax highlighting package (Highlighter + HtmlEngine), which NuGet here does not serve.
// Renders code as HTML (<div><pre> with <span style="color: ..."> for keywords, strings and comments), the form
// MarkdownConverter passes on to RenderHtmlToRichTextBlockConverter.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Highlight
{
    public interface IEngine
    {
        string Highlight(string definitionName, string input);
    }

    public class Highlighter
    {
        readonly IEngine _engine;

        public Highlighter(IEngine engine) => _engine = engine;

        /// <summary>Highlights <paramref name="input"/> as the language named by <paramref name="definitionName"/> (e.g. "C#", "JavaScript").</summary>
        public string Highlight(string definitionName, string input) => _engine.Highlight(definitionName, input ?? string.Empty);
    }

    public class HtmlEngine : IEngine
    {
        static readonly string[] CSharpKeywords =
        {
            "abstract", "as", "async", "await", "base", "bool", "break", "case", "catch", "class", "const", "continue", "default",
            "delegate", "do", "double", "else", "enum", "false", "finally", "float", "for", "foreach", "if", "in", "int", "interface",
            "internal", "is", "long", "namespace", "new", "null", "object", "out", "override", "private", "protected", "public",
            "readonly", "ref", "return", "sealed", "static", "string", "struct", "switch", "this", "throw", "true", "try", "typeof",
            "using", "var", "virtual", "void", "while",
        };

        static readonly string[] JavaScriptKeywords =
        {
            "async", "await", "break", "case", "catch", "class", "const", "continue", "default", "delete", "do", "else", "export",
            "false", "finally", "for", "function", "if", "import", "in", "instanceof", "let", "new", "null", "return", "switch",
            "this", "throw", "true", "try", "typeof", "undefined", "var", "void", "while",
        };

        public string Highlight(string definitionName, string input)
        {
            // Only two keyword lists exist here. A name containing "java" or "json" picks the
            // JavaScript list and any other name falls back to C#, whereas the library has its own
            // definition for each language it supports.
            var keywords = definitionName?.IndexOf("java", StringComparison.OrdinalIgnoreCase) >= 0 || definitionName?.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0
                ? JavaScriptKeywords
                : CSharpKeywords;
            var pattern = new Regex(
                @"(?<comment>//[^\n]*|/\*.*?\*/)|(?<string>""(?:\\.|[^""\\])*""|'(?:\\.|[^'\\])*')|(?<number>\b\d+(?:\.\d+)?\b)|(?<word>\b[A-Za-z_]\w*\b)",
                RegexOptions.Singleline);
            var html = new StringBuilder("<div style=\"color: #000000;\"><pre>");
            var last = 0;
            foreach (Match match in pattern.Matches(input))
            {
                html.Append(WebUtility.HtmlEncode(input.Substring(last, match.Index - last)));
                var text = WebUtility.HtmlEncode(match.Value);
                string color = null;
                if (match.Groups["comment"].Success) color = "#008000";
                else if (match.Groups["string"].Success) color = "#A31515";
                else if (match.Groups["number"].Success) color = "#098658";
                else if (Array.IndexOf(keywords, match.Value) >= 0) color = "#0000FF";
                html.Append(color == null ? text : $"<span style=\"color: {color};\">{text}</span>");
                last = match.Index + match.Length;
            }
            html.Append(WebUtility.HtmlEncode(input.Substring(last)));
            html.Append("</pre></div>");
            return html.ToString();
        }
    }
}
