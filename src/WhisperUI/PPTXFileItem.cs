using PDFAnalyzer.VectorDB;

namespace WhisperUI
{
    /// <summary>
    /// Declares no members of its own; everything comes from DocumentFileItemBase.
    /// </summary>
    public class PPTXFileItem : DocumentFileItemBase
    {
    }

    /// <summary>
    /// 必须继承，否则 json 反序列化的时候，会出错！！！
    /// </summary>
    public class PPTXQnAChatMessage : DocumentChatMessageBase
    {
       
    }
}
