/*
 * Checks whether text is XML, HTML or C#. Each method returns a reformatted copy of the input when
 * it qualifies, and null when it does not, so a caller can test the result for null and show the
 * formatted text in a single step.
 */
using AngleSharp;
using AngleSharp.Html;
using AngleSharp.Html.Parser;
using dalnefen.Toolkit;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Formatting;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace WhisperUI
{
    public static class StringLanguageDetector
    {
        public static string IsXmlString(string input)
        {
            try
            {
                // XDocument.Parse throws XmlException on malformed input, and ToString writes the
                // tree back out indented, without the XML declaration.
                XDocument doc = XDocument.Parse(input);
                return doc.ToString();
            }
            catch (XmlException)
            {
                return null; // Invalid XML string
            }
        }

        public static async Task<string> IsHtmlString(string input)
        {
            var parser = new HtmlParser();
            var document = await parser.ParseDocumentAsync(input);
            // The HTML parser accepts any text, so only a document that declares an html doctype
            // counts as HTML; plain markup without one returns null.
            if (document.Doctype?.Name.Equals("html", StringComparison.OrdinalIgnoreCase) == true)
            {
               
                return document.ToHtml(new PrettyMarkupFormatter { Indentation = "\t", NewLine = "\n" });
            }
            return null;
        }
        public static string IsCSharpCode(string code)
        {
            try
            {
                var syntaxTree = CSharpSyntaxTree.ParseText(code);
                if (syntaxTree.GetDiagnostics().Any(d => d.Severity == DiagnosticSeverity.Error))
                {
                    return null; // the parser takes any text: only text that parses cleanly is C#
                }
                // NormalizeWhitespace resets all spacing, and Formatter.Format then lays out the
                // tree with default options from a throwaway AdhocWorkspace.
                var root = syntaxTree.GetRoot().NormalizeWhitespace();


                var workspace = new AdhocWorkspace();


                var solution = Formatter.Format(root, workspace);

                return solution.ToFullString();
            }
            catch (Exception)
            {

            }
            // Any exception thrown while parsing or formatting ends up here as null.
            return null; // Invalid C# code

        }
    }
}
