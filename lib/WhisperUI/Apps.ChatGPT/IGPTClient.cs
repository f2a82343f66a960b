using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WhisperUI;

namespace Apps.ChatGPT.Services;

/// <summary>
/// A chat model client (OpenAI/Groq, Azure OpenAI, Ollama, local DirectML SLM), optionally grounded by a RAG index.
/// </summary>
public interface IGPTClient : IDisposable
{
    string ModelName { get; }

    /// <summary>
    /// Document search used to ground the answers; null when no document is loaded.
    /// </summary>
    IRAGService RAGService { get; set; }

    /// <summary>
    /// Starts a new conversation with the given system message; true when the model answered.
    /// </summary>
    Task<bool> CreateNewSession(string systemMessage);

    /// <summary>
    /// Streams the answer to <paramref name="prompt"/> piece by piece.
    /// </summary>
    IAsyncEnumerable<string> InferAsync(string prompt, string[] files, CancellationToken cancellationToken);
}

/// <summary>
/// One message of a chat history sent to an <see cref="IGPTClient"/>.
/// </summary>
public class ChatbotMessageItem
{
    /// <summary>
    /// "system", "user" or "assistant".
    /// </summary>
    public string Role { get; set; }

    public string Message { get; set; }
}
