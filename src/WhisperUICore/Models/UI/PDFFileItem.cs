/*
 * Names a PDF-specific file item type; it adds nothing to its base.
 */
using WhisperUI;

namespace WhisperUICore.Models.UI;

public class PDFFileItem : DocumentFileItemBase
{
}
