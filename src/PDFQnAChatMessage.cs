namespace WhisperUI;

public class PDFQnAChatMessage : DocumentChatMessageBase
{
}
