/*
 * Translates strings or ITranslatable values through the toolkit's Translate extensions, returning
 * null for null input instead of calling them.
 */
using dalnefen.Toolkit14;
using Microsoft.Extensions.DependencyInjection;

namespace WhisperUI;

public class localtranslator : ILocalTranslator
{
    public string Translate(string textToTranslate)
    {
        if (textToTranslate == null)
        {
            return null;
        }
        return textToTranslate.Translate();
    }
    public string Translate(ITranslatable textToTranslate)
    {
        if (textToTranslate == null)
        {
            return null;
        }
        return textToTranslate.Translate();
    }
}
