/*
 * Wraps a WinUI RichTextBlock as a container to which paragraphs are appended in call order.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
namespace WhisperUI;

public class UWPRichTextContainer : IRichTextContainer
{
    public RichTextBlock richTextBlock;

    public UWPRichTextContainer(bool selectable)
    {
        richTextBlock = new RichTextBlock();
        if (selectable)
        {
            richTextBlock.IsTextSelectionEnabled = true;
        }
    }

    public void AddParagraph(IRichTextParagraph run)
    {
        // Paragraphs of any other IRichTextParagraph implementation are not added.
        if (run is UWPRichTextParagraph para)
        {
            richTextBlock.Blocks.Add(para.paragraph);
        }
    }

    public UIElement GetUIElement()
    {
        return richTextBlock;
    }
}
