/*
 * Names a PDF-specific chat message type; it adds nothing to its base.
 */
using WhisperUI;

namespace WhisperUICore.Models.UI;

public class PDFQnAChatMessage : DocumentChatMessageBase
{
}
