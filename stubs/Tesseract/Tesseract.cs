// Stand-in for the Tesseract .NET wrapper package (not served by NuGet here): TesseractEngine, EngineMode,
// Pix and Page, only the members the project calls. OCR is done by the `tesseract` command-line program
// (Tesseract 4/5), with the same tessdata folder and language codes.
using System.Globalization;
using System.Text;
using CliWrap;
using CliWrap.Buffered;

namespace Tesseract
{
    public enum EngineMode
    {
        TesseractOnly = 0,
        LstmOnly = 1,
        TesseractAndLstm = 2,
        Default = 3,
    }

    /// <summary>An image to recognise; kept as an image file the tesseract program reads.</summary>
    public sealed class Pix : IDisposable
    {
        private readonly bool ownsFile;

        private Pix(string path, bool ownsFile)
        {
            FilePath = path;
            this.ownsFile = ownsFile;
        }

        internal string FilePath { get; }

        public static Pix LoadFromFile(string filename)
        {
            if (!File.Exists(filename))
                throw new IOException($"Failed to load image '{filename}'.");
            return new Pix(Path.GetFullPath(filename), ownsFile: false);
        }

        public static Pix LoadFromMemory(byte[] bytes)
        {
            ArgumentNullException.ThrowIfNull(bytes);
            var path = Path.Combine(Path.GetTempPath(), "pix-" + Guid.NewGuid().ToString("N") + ".img");
            File.WriteAllBytes(path, bytes);
            return new Pix(path, ownsFile: true);
        }

        public void Dispose()
        {
            if (ownsFile)
            {
                try { File.Delete(FilePath); } catch (IOException) { }
            }
        }
    }

    /// <summary>The recognition result of one image.</summary>
    public sealed class Page : IDisposable
    {
        private readonly TesseractEngine engine;
        private readonly Pix pix;
        private string? text;
        private float? confidence;

        internal Page(TesseractEngine engine, Pix pix)
        {
            this.engine = engine;
            this.pix = pix;
        }

        /// <summary>The recognised text.</summary>
        public string GetText()
        {
            text ??= engine.Run(pix, "txt");
            return text;
        }

        /// <summary>Mean word confidence, 0-1.</summary>
        public float GetMeanConfidence()
        {
            if (confidence is null)
            {
                var tsv = engine.Run(pix, "tsv");
                var values = new List<float>();
                foreach (var line in tsv.Split('\n').Skip(1))
                {
                    var cols = line.Split('\t');
                    // level page_num block_num par_num line_num word_num left top width height conf text
                    if (cols.Length >= 12 && cols[0] == "5"
                        && float.TryParse(cols[10], NumberStyles.Float, CultureInfo.InvariantCulture, out var c) && c >= 0)
                    {
                        values.Add(c);
                    }
                }
                confidence = values.Count == 0 ? 0f : values.Average() / 100f;
            }
            return confidence.Value;
        }

        /// <summary>
        /// Empty in this stub, unlike the Tesseract wrapper, where disposing a page frees the
        /// engine for its next Process call.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>An OCR engine for a tessdata folder and language(s) ("eng", "eng+deu", ...).</summary>
    public sealed class TesseractEngine : IDisposable
    {
        private bool disposed;

        public TesseractEngine(string datapath, string language, EngineMode engineMode)
        {
            ArgumentException.ThrowIfNullOrEmpty(language);
            DataPath = datapath;
            Language = language;
            EngineMode = engineMode;
            foreach (var lang in language.Split('+', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!string.IsNullOrEmpty(datapath) && Directory.Exists(datapath)
                    && !File.Exists(Path.Combine(datapath, lang + ".traineddata")))
                {
                    throw new TesseractException($"Failed to initialise tesseract engine: no {lang}.traineddata in '{datapath}'.");
                }
            }
        }

        public TesseractEngine(string datapath, string language)
            : this(datapath, language, EngineMode.Default)
        {
        }

        /// <summary>Path of the tesseract program; a bare name is looked up on PATH.</summary>
        public static string ExecutablePath { get; set; } = "tesseract";

        public string DataPath { get; }
        public string Language { get; }
        public EngineMode EngineMode { get; }

        public Page Process(Pix image)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            ArgumentNullException.ThrowIfNull(image);
            // This stub returns a new page on every call, unlike the Tesseract wrapper, which
            // throws InvalidOperationException while an earlier page from the same engine is still
            // undisposed.
            return new Page(this, image);
        }

        internal string Run(Pix pix, string outputConfig)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            var args = new List<string> { pix.FilePath, "stdout", "-l", Language, "--oem", ((int)EngineMode).ToString(CultureInfo.InvariantCulture) };
            if (!string.IsNullOrEmpty(DataPath) && Directory.Exists(DataPath))
            {
                args.Add("--tessdata-dir");
                args.Add(DataPath);
            }
            if (outputConfig != "txt")
            {
                args.Add(outputConfig);
            }

            var result = Cli.Wrap(ExecutablePath)
                .WithArguments(args)
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync(Encoding.UTF8)
                .GetAwaiter()
                .GetResult();
            if (result.ExitCode != 0)
            {
                throw new TesseractException($"tesseract exited with code {result.ExitCode}: {result.StandardError.Trim()}");
            }
            return result.StandardOutput;
        }

        public void Dispose() => disposed = true;
    }

    public sealed class TesseractException : Exception
    {
        public TesseractException(string message)
            : base(message)
        {
        }
    }
}
