using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace WhisperUI;

/// <summary>
/// Utility class for generating WinUI3 application assets from source PNG images using ImageSharp
/// </summary>
public static class WinUI3IconGenerator
{
    /// <summary>
    /// Icon specifications for WinUI3 applications
    /// </summary>
    public class IconSpec
    {
        /// <summary>
        /// Used as a file name relative to the output directory.
        /// </summary>
        public string Name { get; set; } = string.Empty;
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Applied to every side, so it is subtracted twice from both Width and Height. It must
        /// stay below half of each dimension, or the fit box is zero or negative and resizing
        /// fails.
        /// </summary>
        public int Margin { get; set; } = 0;
        public bool IsSquare { get; set; }
    }

    /// <summary>
    /// Standard WinUI3 icon specifications
    /// </summary>
    public static readonly IconSpec[] StandardIconSpecs = new[]
    {
        new IconSpec { Name = "LockScreenLogo.scale-200.png", Width = 48, Height = 48, Margin = 4, IsSquare = true },
        new IconSpec { Name = "SplashScreen.scale-200.png", Width = 1240, Height = 600, Margin = 0, IsSquare = false },
        new IconSpec { Name = "Square150x150Logo.scale-200.png", Width = 300, Height = 300, Margin = 30, IsSquare = true },
        new IconSpec { Name = "Square44x44Logo.scale-200.png", Width = 88, Height = 88, Margin = 8, IsSquare = true },
        new IconSpec { Name = "Square44x44Logo.targetsize-24_altform-unplated.png", Width = 24, Height = 24, Margin = 2, IsSquare = true },
        new IconSpec { Name = "StoreLogo.png", Width = 50, Height = 50, Margin = 5, IsSquare = true },
        new IconSpec { Name = "Wide310x150Logo.scale-200.png", Width = 620, Height = 300, Margin = 30, IsSquare = false }
    };

    /// <summary>
    /// Generates WinUI3 application icons from source PNG
    /// </summary>
    /// <param name="inputPngPath">Path to the source PNG file</param>
    /// <param name="outputPath">Directory where the generated icons will be saved</param>
    /// <returns>List of generated icon file paths</returns>
    public static List<string> GenerateIcons(string inputPngPath, string outputPath)
    {
        // The standard specs are pixel sizes. The scale-200 entries are twice the size in their
        // names, e.g. Square44x44Logo.scale-200 is 88x88.
        return GenerateIcons(inputPngPath, outputPath, StandardIconSpecs);
    }

    /// <summary>
    /// Generates WinUI3 application icons from a PNG image with custom icon specifications
    /// </summary>
    /// <param name="inputPngPath">Path to the source PNG file</param>
    /// <param name="outputPath">Directory where the generated icons will be saved</param>
    /// <param name="iconSpecs">Array of icon specifications to generate</param>
    /// <returns>List of generated icon file paths</returns>
    public static List<string> GenerateIcons(string inputPngPath, string outputPath, IconSpec[] iconSpecs)
    {
        // There is no try here. Exceptions reach the caller, and files already written for earlier
        // specs stay on disk.
        var generatedFiles = new List<string>();

        if (!File.Exists(inputPngPath))
        {
            throw new FileNotFoundException($"Input PNG file not found: {inputPngPath}");
        }

        // Ensure the output directory exists
        if (!Directory.Exists(outputPath))
        {
            Directory.CreateDirectory(outputPath);
        }

        // Load the original image
        using var originalImage = Image.Load<Rgba32>(inputPngPath);

        foreach (var spec in iconSpecs)
        {
            // Specs that share a Name write to the same file. The later one wins and the path is
            // listed twice.
            string outputFilePath = Path.Combine(outputPath, spec.Name);
            GenerateSingleIcon(originalImage, outputFilePath, spec);
            generatedFiles.Add(outputFilePath);
        }

        return generatedFiles;
    }

    /// <summary>
    /// Generates WinUI3 application icons from source PNG with detailed logging
    /// </summary>
    /// <param name="inputPngPath">Path to the source PNG file</param>
    /// <param name="outputPath">Directory where the generated icons will be saved</param>
    /// <param name="log">List to append log messages to</param>
    /// <returns>List of generated icon file paths</returns>
    public static List<string> GenerateIconsWithLogging(string inputPngPath, string outputPath, List<string> log)
    {
        return GenerateIconsWithLogging(inputPngPath, outputPath, StandardIconSpecs, log);
    }

    /// <summary>
    /// Generates WinUI3 application icons from a PNG image with detailed logging and custom icon specifications
    /// </summary>
    /// <param name="inputPngPath">Path to the source PNG file</param>
    /// <param name="outputPath">Directory where the generated icons will be saved</param>
    /// <param name="iconSpecs">Array of icon specifications to generate</param>
    /// <param name="log">List to append log messages to</param>
    /// <returns>List of generated icon file paths</returns>
    public static List<string> GenerateIconsWithLogging(string inputPngPath, string outputPath, IconSpec[] iconSpecs, List<string> log)
    {
        // Errors are only logged. The returned list holds the files finished before a failure, so
        // a short or empty list is the only failure signal.
        var generatedFiles = new List<string>();

        try
        {
            log.Add($"Starting WinUI3 icon generation from: {inputPngPath}");
            log.Add($"Output directory: {outputPath}");

            if (!File.Exists(inputPngPath))
            {
                log.Add($"Error: Input PNG file not found at {inputPngPath}");
                // Returns an empty list instead of throwing, unlike GenerateIcons.
                return generatedFiles;
            }

            // Ensure the output directory exists
            if (!Directory.Exists(outputPath))
            {
                log.Add($"Creating output directory: {outputPath}");
                Directory.CreateDirectory(outputPath);
            }

            // Load the original image
            using var originalImage = Image.Load<Rgba32>(inputPngPath);
            log.Add($"Loaded source image: {originalImage.Width}x{originalImage.Height} pixels");

            // Generate icons for all specifications
            log.Add($"Generating {iconSpecs.Length} icon variants...");
            
            foreach (var spec in iconSpecs)
            {
                string outputFilePath = Path.Combine(outputPath, spec.Name);
                log.Add($"Processing: {spec.Name} ({spec.Width}x{spec.Height})");
                
                // Log scaling calculations
                int targetWidth = spec.Width - (spec.Margin * 2);
                // Recomputed only for the log. It must mirror GenerateSingleIcon, or the logged
                // geometry will differ from the saved file.
                int targetHeight = spec.Height - (spec.Margin * 2);
                int originalWidth = originalImage.Width;
                int originalHeight = originalImage.Height;
                
                float scaleX = (float)targetWidth / originalWidth;
                float scaleY = (float)targetHeight / originalHeight;
                float scale = Math.Min(scaleX, scaleY);
                
                int scaledWidth = (int)(originalWidth * scale);
                int scaledHeight = (int)(originalHeight * scale);
                int x = (spec.Width - scaledWidth) / 2;
                int y = (spec.Height - scaledHeight) / 2;
                
                log.Add($"  - Scaling to {scaledWidth}x{scaledHeight}, positioned at ({x},{y})");
                
                // Any exception here ends the loop. Earlier files remain on disk and in the
                // returned list.
                GenerateSingleIcon(originalImage, outputFilePath, spec);
                generatedFiles.Add(outputFilePath);
                log.Add($"  - Saved: {Path.GetFileName(outputFilePath)}");
            }

            log.Add($"Successfully generated {generatedFiles.Count} WinUI3 icons");
            log.Add($"Generated files:");
            foreach (string file in generatedFiles)
            {
                log.Add($"- {Path.GetFileName(file)}");
            }
        }
        catch (Exception ex)
        {
            log.Add($"Error generating WinUI3 icons: {ex.Message}");
            log.Add($"Stack trace: {ex.StackTrace}");
        }

        return generatedFiles;
    }

    /// <summary>
    /// Generates WinUI3 application icons from an already loaded ImageSharp image
    /// </summary>
    /// <param name="image">The source image</param>
    /// <param name="outputPath">Directory where the generated icons will be saved</param>
    /// <param name="iconSpecs">Array of icon specifications to generate</param>
    /// <returns>List of generated icon file paths</returns>
    public static List<string> GenerateIconsFromImage(Image<Rgba32> image, string outputPath, IconSpec[] iconSpecs)
    {
        // The image belongs to the caller and is not disposed here. Exceptions are not caught.
        var generatedFiles = new List<string>();

        // Ensure the output directory exists
        if (!Directory.Exists(outputPath))
        {
            Directory.CreateDirectory(outputPath);
        }

        foreach (var spec in iconSpecs)
        {
            string outputFilePath = Path.Combine(outputPath, spec.Name);
            GenerateSingleIcon(image, outputFilePath, spec);
            generatedFiles.Add(outputFilePath);
        }

        return generatedFiles;
    }

    /// <summary>
    /// Generates a single icon with the specified dimensions and margins
    /// </summary>
    private static void GenerateSingleIcon(Image<Rgba32> originalImage, string outputFilePath, IconSpec spec)
    {
        // The canvas is the full spec size and starts transparent, so the margin and any letterbox
        // area stay transparent.
        using var scaledImage = new Image<Rgba32>(spec.Width, spec.Height, Color.Transparent);
        
        // Calculate scaling to fit the image in the target size while maintaining aspect ratio and respecting margins
        int targetWidth = spec.Width - (spec.Margin * 2);
        // The margin shrinks only the fit box. Wide310x150Logo (620x300, margin 30) gives a
        // 560x240 box.
        int targetHeight = spec.Height - (spec.Margin * 2);
        int originalWidth = originalImage.Width;
        int originalHeight = originalImage.Height;
        
        // Calculate scale to fit within the target size
        float scaleX = (float)targetWidth / originalWidth;
        float scaleY = (float)targetHeight / originalHeight;
        // With a 1024x1024 source and that box, scale = min(0.547, 0.234) = 0.234, giving 240x240.
        float scale = Math.Min(scaleX, scaleY);
        
        int scaledWidth = (int)(originalWidth * scale);
        int scaledHeight = (int)(originalHeight * scale);
        
        // Center the scaled image
        int x = (spec.Width - scaledWidth) / 2;
        // Centered on the whole canvas, not the margin box, so the spare space splits evenly. In
        // that example x = (620 - 240) / 2 = 190 and y = 30.
        int y = (spec.Height - scaledHeight) / 2;

        // Scale the original image
        using var imageToScale = originalImage.Clone(ctx => ctx.Resize(scaledWidth, scaledHeight, KnownResamplers.Lanczos3));
        
        // Composite the scaled image onto the transparent background
        scaledImage.Mutate(ctx => ctx.DrawImage(imageToScale, new Point(x, y), 1f));

        // Save as PNG with transparency preservation
        var pngEncoder = new PngEncoder
        {
            CompressionLevel = PngCompressionLevel.BestCompression,
            ColorType = PngColorType.RgbWithAlpha,
            BitDepth = PngBitDepth.Bit8,
            TransparentColorMode = PngTransparentColorMode.Preserve
        };
        
        // Overwrites any existing file at the path.
        scaledImage.Save(outputFilePath, pngEncoder);
    }

    /// <summary>
    /// Gets a standard icon specification by its file name
    /// </summary>
    public static IconSpec GetIconSpecByName(string name)
    {
        // Matching ignores case. Returns null when no standard spec has the name, despite the
        // non-nullable return type.
        return StandardIconSpecs.FirstOrDefault(spec => spec.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Creates a custom icon specification
    /// </summary>
    public static IconSpec CreateIconSpec(string name, int width, int height, int margin = 0, bool isSquare = true)
    {
        // Values are stored as given with no checks. isSquare defaults to true even when width and
        // height differ.
        return new IconSpec
        {
            Name = name,
            Width = width,
            Height = height,
            Margin = margin,
            IsSquare = isSquare
        };
    }
}
