using System.Runtime.CompilerServices;
using Microsoft.ML.OnnxRuntimeGenAI;
using WhisperUI;

namespace DORTAREL.Toolkit.Std;

/// <summary>
/// Runs a small language model (ONNX Runtime GenAI format: a folder with genai_config.json) on the device and
/// streams its answer token by token. The model is the first such folder under <see cref="NativeResource.modelsPath"/>.
/// </summary>
public class SLMRunner : IDisposable
{
    private Model _model;
    private Tokenizer _tokenizer;

    /// <summary>Longest answer + prompt, in tokens.</summary>
    public int MaxLength { get; set; } = 2048;

    public bool IsReady => _model != null && _tokenizer != null;

    /// <summary>Folder of the model that will be loaded, or null when none is installed.</summary>
    public static string FindModelFolder()
    {
        var root = NativeResource.modelsPath;
        if (!Directory.Exists(root))
            return null;
        var config = Directory.GetFiles(root, "genai_config.json", SearchOption.AllDirectories).FirstOrDefault();
        return config == null ? null : Path.GetDirectoryName(config);
    }

    public Task InitializeAsync(CancellationToken cancellationToken) => Task.Run(() =>
    {
        if (IsReady) return;
        var folder = FindModelFolder() ?? throw new DirectoryNotFoundException("No ONNX GenAI model (genai_config.json) under " + NativeResource.modelsPath);
        cancellationToken.ThrowIfCancellationRequested();
        _model = new Model(folder);
        _tokenizer = new Tokenizer(_model);
    }, cancellationToken);

    /// <summary>The model's answer to a single user prompt, piece by piece as it is generated.</summary>
    public async IAsyncEnumerable<string> InferStreamingAsync(string prompt, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        if (!IsReady)
            await InitializeAsync(cancellationToken).ConfigureAwait(false);

        var text = $"<|user|>\n{prompt}<|end|>\n<|assistant|>\n";
        using var sequences = _tokenizer.Encode(text);
        using var generatorParams = new GeneratorParams(_model);
        generatorParams.SetSearchOption("max_length", MaxLength);
        using var generator = new Generator(_model, generatorParams);
        generator.AppendTokenSequences(sequences);
        using var stream = _tokenizer.CreateStream();

        while (!generator.IsDone())
        {
            if (cancellationToken.IsCancellationRequested)
                yield break;
            var piece = await Task.Run(() =>
            {
                generator.GenerateNextToken();
                var sequence = generator.GetSequence(0);
                return stream.Decode(sequence[sequence.Length - 1]);
            }, cancellationToken).ConfigureAwait(false);
            if (piece == "<|end|>" || piece == "<|endoftext|>")
                yield break;
            yield return piece;
        }
    }

    public void Dispose()
    {
        _tokenizer?.Dispose();
        _model?.Dispose();
        _tokenizer = null;
        _model = null;
    }
}
