/*
 * Returns a new GgufRAGService when AppGlobalSettings.IsSkiaMacOSApp is set and a new RAGService
 * otherwise, creating a fresh instance on each call.
 */
using PDFAnalyzer;


namespace WhisperUI
{
    public class RAGServiceFactory : IRAGServiceFactory
    {
        public IRAGService Create()
        {
            if (AppGlobalSettings.IsSkiaMacOSApp)
                return new GgufRAGService();            
            else
                return new RAGService();
        }        
    }
}
