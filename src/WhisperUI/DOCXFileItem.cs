/*
 * Empty DOCX subtype of the document file item base, adding no members.
 */
using Windows.Storage;

namespace WhisperUI {
    public class DOCXFileItem : DocumentFileItemBase {
    }
}
