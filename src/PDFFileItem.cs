namespace WhisperUI;

public class PDFFileItem : DocumentFileItemBase
{
}
