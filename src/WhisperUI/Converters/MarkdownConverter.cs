/*
 * Turns Markdown text into a WinUI rich text container. ConvertMarkdownToRichTextBlock parses the
 * text with Markdig and walks its top-level blocks. Fenced code goes through DetectLanguage and an
 * HTML syntax highlighter, paragraphs go to CreateParaTag, and lists go to RenderListBlock.
 * RenderListBlock calls CreateParaTag for each item and calls itself for nested lists. Every
 * helper writes into the same container, so the order of their AddParagraph calls is the order the
 * blocks appear on screen.
 */
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Highlight;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using Newtonsoft.Json.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Text;
using System.Text.RegularExpressions;
namespace WhisperUI;

public static class MarkdownConverter
{
    /// <summary>
    /// Looks the name up in the application's resources and returns null when the key is missing or
    /// its value is not a Style.
    /// </summary>
    public static Style GetStyleByName(string name)
    {
        if (App.Current.Resources.TryGetValue(name, out var value))
        {
            if (value is Style style)
            {
                return style;
            }
        }

        return default;
    }

    public static string DetectLanguage(string text)
    {
        // Checks run in order and stop at the first hit: a JSON object or array, then HTML, then
        // XML, then C#. The result starts as "C#" and is only ever replaced by another fixed name,
        // so a language name is always returned even when nothing matches.
        var IsMatched = false;
        var sb = "C#";
        if (!IsMatched)
        {
            if (text.TryFromJSONObject<JObject>() is not null)
            {
                IsMatched = true;
                // Both JSON shapes, object and array, are handed to the JavaScript highlighter.
                sb = "JavaScript";
            }
        }

        if (!IsMatched)
        {
            if (text.TryFromJSONObject<JArray>() is not null)
            {
                IsMatched = true;
                sb = "JavaScript";
            }
        }

        if (!IsMatched)
        {
            // The HTML check is asynchronous and is waited on here, so the caller is blocked until
            // it finishes.
            var sName = StringLanguageDetector.IsHtmlString(text).ConfigureAwait(false).GetAwaiter().GetResult();
            if (sName is not null && SystemExtension.IsNotEmptyItems(sName))
            {
                IsMatched = true;
                sb = "HTML";
            }
        }

        if (!IsMatched)
        {
            var sName = StringLanguageDetector.IsXmlString(text);
            if (sName is not null && SystemExtension.IsNotEmptyItems(sName))
            {
                IsMatched = true;
                sb = "XML";
            }
        }

        if (!IsMatched)
        {
            var sName = StringLanguageDetector.IsCSharpCode(text);
            if (sName is not null && SystemExtension.IsNotEmptyItems(sName))
            {
                IsMatched = true;
                sb = "C#";
            }
        }

        return sb;
    }

    public static IRichTextContainer ConvertMarkdownToRichTextBlock(string markdownText)
    {
        var markdownDocument = Markdig.Markdown.Parse(markdownText);
        // The container is created with text selection on. Only fenced code, paragraph and list
        // blocks produce output; any other top-level block adds nothing.
        var richTextBlock = RichTextFactory.CreateContainer(true);
        foreach (var item in markdownDocument.ToList())
        {
            if (item is FencedCodeBlock fencedCodeBlock)
            {
                var str = fencedCodeBlock.ToString();
                var codeBlockText = string.Join(Environment.NewLine, fencedCodeBlock.Lines);
                var code = RichTextFactory.CreateParagraph();
                var isCodeSucceed = false;
                // The highlighter emits HTML, and RenderHtmlToRichTextBlock turns that into a
                // nested rich text block placed inline in this paragraph.
                var codeLanguage = DetectLanguage(codeBlockText);
                if (SystemExtension.IsNotEmptyItems(codeLanguage))
                {
                    try
                    {
                        var highlighter = new Highlighter(new HtmlEngine());
                        var highlightedCode = highlighter.Highlight(codeLanguage, codeBlockText);
                        var renderer = new RenderHtmlToRichTextBlockConverter();
                        var innerrichTextBlock = renderer.RenderHtmlToRichTextBlock(highlightedCode);
                        code.AddInlineRun(innerrichTextBlock);
                        isCodeSucceed = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                // If the language is empty or any highlighting step throws, the raw code is shown
                // instead as a selectable bold TextBlock.
                if (isCodeSucceed.IsFalse())
                {
                    code.AddInlineRun(new TextBlock
                    {
                        IsTextSelectionEnabled = true,
                        Text = codeBlockText,
                        FontWeight = FontWeights.Bold,
                    });
                }

                // The trailing break separates the code from the next block.
                code.AddInlineRun(new LineBreak());
                richTextBlock.AddParagraph(code);
                continue;
            }

            if (item is ParagraphBlock paragraphBlock)
            {
                // CreateParaTag has already added the paragraph to the container. The break is
                // appended to that same paragraph object, so it still shows.
                var para = CreateParaTag(richTextBlock, paragraphBlock);
                para.AddInlineRun(new LineBreak());
                continue;
            }

            if (item is ListBlock listBlack)
            {
                // RenderListBlock adds each item's paragraph itself and returns one more
                // paragraph, which is added here after all the items.
                var para = RenderListBlock(richTextBlock, listBlack);
                richTextBlock.AddParagraph(para);
                continue;
            }
        }

        return richTextBlock;
    }

    /// <summary>
    /// Each item paragraph becomes its own paragraph, indented 12, with a marker, and nested lists
    /// recurse. The paragraph returned here is indented 20 and only collects text for child blocks
    /// that are neither paragraphs nor lists.
    /// </summary>
    private static IRichTextParagraph RenderListBlock(IRichTextContainer richTextBlock, ListBlock black)
    {
        var pare = RichTextFactory.CreateParagraph();
        pare.TextIndent = 20;
        foreach (var item in black)
        {
            var listItemBlock = (ListItemBlock)item;
            var s = listItemBlock.ToString();
            foreach (var p in listItemBlock)
            {
                // CreateParaTag turns order 0 into a bullet and a positive order into a number;
                // for example, order 3 yields "3. ".
                var sorder = listItemBlock.Order;
                if (p is ParagraphBlock paragraph)
                {
                    CreateParaTag(richTextBlock, paragraph, 12, sorder);
                }
                else if (p is ListBlock childBlack)
                {
                    var para = RenderListBlock(richTextBlock, childBlack);
                    richTextBlock.AddParagraph(para);
                }
                else
                {
                    var type = p.GetType().FullName;
                    // The run holds the whole list item's text, not just this child block's text.
                    pare.AddInlineRun(new Run { Text = s });
                }
            }
        }

        return pare;
    }

    /// <summary>
    /// Builds one paragraph from the block's inlines, adds it to the container and returns it, so
    /// callers must not add it again. Indent and order are optional: a null order adds no marker.
    /// </summary>
    private static IRichTextParagraph CreateParaTag(IRichTextContainer richTextBlock, ParagraphBlock black,
        double? indent = null, int? order = null)
    {
        var para = RichTextFactory.CreateParagraph();
        if (indent is not null)
        {
            para.TextIndent = indent.Value;
        }

        if (order is not null)
        {
            if (order is 0)
            {
                para.AddInlineRun(new Run() { Text = $"• " });
            }

            if (order > 0)
            {
                para.AddInlineRun(new Run() { Text = $"{order}. " });
            }
        }

        foreach (var inline in black.Inline)
        {
            var s = inline.ToString();
            // Before the inline's type is checked, its text is tested for a bold marker with inner
            // spaces; for example, "** note **" yields a bold "note".
            var pattern = @"\*\* (.*?) \*\*";
            var matches = Regex.Match(s, pattern);
            if (matches.Success)
            {
                var cleanedText = matches.Groups[1].Value;
                Console.WriteLine("Extracted text: " + cleanedText);
                var bo = new Bold();
                bo.Inlines.Add(new Run() { Text = cleanedText });
                para.AddInlineRun(bo);
            }
            else if (inline is EmphasisInline emphasis)
            {
                // Each child of an emphasis renders as bold whatever the emphasis level, except
                // code spans, which render as italic.
                foreach (var item in emphasis)
                {
                    var textvalue = item.ToString();

                    if (item is CodeInline codeInline2)
                    {
                        textvalue = codeInline2.Content.ToString();
                        var it = new Italic();
                        it.Inlines.Add(new Run() { Text = textvalue });
                        para.AddInlineRun(it);
                        continue;
                    }

                    var run1 = new Bold();
                    run1.Inlines.Add(new Run() { Text = textvalue });
                    para.AddInlineRun(run1);
                }

                continue;
            }
            else if (inline is CodeInline codeInline)
            {
                // Code spans outside emphasis render as bold italic.
                var textvalue = codeInline.Content.ToString();
                var it = new Italic();
                it.Inlines.Add(new Run() { Text = textvalue, FontWeight = FontWeights.Bold });
                para.AddInlineRun(it);
            }
            else if (inline is LineBreakInline lineBreakInline)
            {
                para.AddInlineRun(new LineBreak());
            }
            else if (inline is LinkInline linkInline)
            {
                // Image links add nothing.
                if (linkInline.IsImage is false)
                {
                    var run1 = new Hyperlink();
                    if (linkInline.Url is not null)
                    {
                        // NavigateUri is set only when the URL parses. Otherwise the link still
                        // shows its text but has no target.
                        if (Uri.TryCreate(linkInline.Url, UriKind.RelativeOrAbsolute, out var whiskyUri))
                        {
                            run1.NavigateUri = whiskyUri;
                        }
                    }

                    // The link text is the title when there is one, else the URL with any
                    // "mailto:" prefix removed.
                    run1.Inlines.Add(new Run()
                    {
                        Text = string.IsNullOrWhiteSpace(linkInline.Title)
                            ? linkInline.Url?.Replace("mailto:", string.Empty)
                            : linkInline.Title
                    });
                    para.AddInlineRun(run1);
                }
            }
            else
            {
                // Any other inline kind falls back to its own text in semibold.
                para.AddInlineRun(new Run { Text = s, FontWeight = FontWeights.SemiBold, });
            }
        }

        richTextBlock.AddParagraph(para);

        return para;
    }
}
