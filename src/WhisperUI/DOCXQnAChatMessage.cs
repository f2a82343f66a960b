/*
 * Empty DOCX subtype of the document chat message base, adding no members.
 */
namespace WhisperUI {
    public class DOCXQnAChatMessage : DocumentChatMessageBase {
    }
}
