/*
 * Creates the WinUI-backed paragraph and container behind the shared interfaces, with selection on
 * by default.
 */
namespace WhisperUI;

public static class RichTextFactory
{
    public static IRichTextParagraph CreateParagraph()
    {
        return new UWPRichTextParagraph();
    }

    public static IRichTextContainer CreateContainer(bool select = true)
    {
        return new UWPRichTextContainer(select);
    }
}
