/*
 * AskBody bundles a model path, prompt texts, parameter strings and optional documents; SearchHit
 * pairs a total hit count, text and tags.
 */
using System.Collections.Generic;

namespace WhisperUI
{
    public record AskBody(string ModelPath, string PromptText, string Message, string InferenceParams, string PromptTemplate, string AntiPromptsTrim, string AntiPrompts, string ModelParams, string[] Documents = null, bool forgetHistory = false);
    public record SearchHit(int TotalHits, string Text, Dictionary<string, string> Tags);
}
