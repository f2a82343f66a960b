using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace WhisperUI;

/// <summary>
/// Utility class for generating ICO files from PNG images using ImageSharp
/// </summary>
public static class IcoGenerator
{
    /// <summary>
    /// Standard icon sizes for Windows ICO files
    /// </summary>
    public static readonly int[] StandardIconSizes = { 16, 32, 48, 64, 128, 256 };

    /// <summary>
    /// Generates an ICO file from a PNG image with multiple sizes
    /// </summary>
    /// <param name="inputPngPath">Path to the source PNG file</param>
    /// <param name="outputIcoPath">Path where the ICO file will be saved</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool GenerateIco(string inputPngPath, string outputIcoPath)
    {
        // Delegates with the six StandardIconSizes, 16 through 256.
        return GenerateIco(inputPngPath, outputIcoPath, StandardIconSizes);
    }

    /// <summary>
    /// Generates an ICO file from a PNG image with custom icon sizes
    /// </summary>
    /// <param name="inputPngPath">Path to the source PNG file</param>
    /// <param name="outputIcoPath">Path where the ICO file will be saved</param>
    /// <param name="iconSizes">Array of icon sizes to include</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool GenerateIco(string inputPngPath, string outputIcoPath, int[] iconSizes)
    {
        // Every failure becomes false: missing input, a decode error or an IO error alike. The
        // caller gets no reason; GenerateIcoWithLogging records one.
        try
        {
            if (!File.Exists(inputPngPath))
            {
                // Thrown only to be caught below and turned into false.
                throw new FileNotFoundException($"Input PNG file not found: {inputPngPath}");
            }

            // Ensure the output directory exists
            string? outputDirectory = Path.GetDirectoryName(outputIcoPath);
            // GetDirectoryName gives an empty string for a bare file name and null for a root
            // path. Creation is skipped then and the file lands relative to the current directory.
            if (!string.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // Load the original image
            using var originalImage = Image.Load<Rgba32>(inputPngPath);

            // Generate PNG data for each icon size
            var pngDataList = GeneratePngData(originalImage, iconSizes);

            // Create ICO file
            WriteIcoFile(outputIcoPath, iconSizes, pngDataList);

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Generates an ICO file with detailed logging
    /// </summary>
    /// <param name="inputPngPath">Path to the source PNG file</param>
    /// <param name="outputIcoPath">Path where the ICO file will be saved</param>
    /// <param name="iconSizes">Array of icon sizes to include</param>
    /// <param name="log">List to append log messages to</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool GenerateIcoWithLogging(string inputPngPath, string outputIcoPath, int[] iconSizes, List<string> log)
    {
        // Unlike GenerateIco, failures are recorded in log before returning false. Entries are
        // appended, never cleared.
        try
        {
            log.Add($"Starting ICO icon generation from: {inputPngPath}");
            log.Add($"Output path: {outputIcoPath}");

            if (!File.Exists(inputPngPath))
            {
                log.Add($"Error: Input PNG file not found at {inputPngPath}");
                // Returns directly instead of throwing, so the catch block's stack-trace entries
                // are not added for this case.
                return false;
            }

            // Ensure the output directory exists
            string? outputDirectory = Path.GetDirectoryName(outputIcoPath);
            if (!string.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
            {
                log.Add($"Creating output directory: {outputDirectory}");
                Directory.CreateDirectory(outputDirectory);
            }

            // Load the original image
            log.Add($"Loading source image: {inputPngPath}");
            using var originalImage = Image.Load<Rgba32>(inputPngPath);
            log.Add($"Loaded source image: {originalImage.Width}x{originalImage.Height} pixels");

            // Generate PNG data for each icon size
            log.Add($"Generating {iconSizes.Length} icon sizes for ICO file...");
            var pngDataList = GeneratePngDataWithLogging(originalImage, iconSizes, log);

            // Create ICO file
            log.Add($"Creating ICO file with {pngDataList.Count} embedded PNG images...");
            WriteIcoFile(outputIcoPath, iconSizes, pngDataList);

            // Read after WriteIcoFile has returned and disposed its writer, so the length is the
            // final size on disk.
            var fileInfo = new FileInfo(outputIcoPath);
            log.Add($"Successfully generated ICO file: {Path.GetFileName(outputIcoPath)}");
            log.Add($"File size: {fileInfo.Length} bytes");
            log.Add($"Contains {iconSizes.Length} icon sizes: {string.Join(", ", iconSizes.Select(s => $"{s}x{s}"))}");

            return true;
        }
        catch (Exception ex)
        {
            log.Add($"Error generating ICO icon: {ex.Message}");
            log.Add($"Stack trace: {ex.StackTrace}");
            return false;
        }
    }

    /// <summary>
    /// Generates an ICO file from an already loaded ImageSharp image
    /// </summary>
    /// <param name="image">The source image</param>
    /// <param name="outputIcoPath">Path where the ICO file will be saved</param>
    /// <param name="iconSizes">Array of icon sizes to include</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool GenerateIcoFromImage(Image<Rgba32> image, string outputIcoPath, int[] iconSizes)
    {
        // The image belongs to the caller and is not disposed here.
        try
        {
            // Ensure the output directory exists
            string? outputDirectory = Path.GetDirectoryName(outputIcoPath);
            if (!string.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // Generate PNG data for each icon size
            var pngDataList = GeneratePngData(image, iconSizes);

            // Create ICO file
            WriteIcoFile(outputIcoPath, iconSizes, pngDataList);

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Generates PNG data for each icon size
    /// </summary>
    private static List<byte[]> GeneratePngData(Image<Rgba32> originalImage, int[] iconSizes)
    {
        var pngDataList = new List<byte[]>();

        // The output list follows iconSizes index for index, because WriteIcoFile pairs each size
        // with the PNG at the same position. An empty iconSizes gives an empty list.
        foreach (int iconSize in iconSizes)
        {
            // Starts fully transparent, so the strips left around a non-square source stay
            // transparent.
            using var scaledImage = new Image<Rgba32>(iconSize, iconSize, Color.Transparent);
            
            // Calculate scaling to fit the image in the target size while maintaining aspect ratio
            int originalWidth = originalImage.Width;
            int originalHeight = originalImage.Height;
            
            // Calculate scale to fit within the target size
            float scaleX = (float)iconSize / originalWidth;
            float scaleY = (float)iconSize / originalHeight;
            // The smaller factor makes the whole source fit. For a 512x256 source at 32: scaleX
            // 0.0625, scaleY 0.125, scale 0.0625, giving 32x16.
            float scale = Math.Min(scaleX, scaleY);
            
            // The cast truncates, so a side may come out a pixel short of the target.
            int scaledWidth = (int)(originalWidth * scale);
            int scaledHeight = (int)(originalHeight * scale);
            
            // Center the scaled image
            int x = (iconSize - scaledWidth) / 2;
            int y = (iconSize - scaledHeight) / 2;

            // Scale the original image
            using var imageToScale = originalImage.Clone(ctx => ctx.Resize(scaledWidth, scaledHeight, KnownResamplers.Lanczos3));
            
            // Composite the scaled image onto the transparent background
            scaledImage.Mutate(ctx => ctx.DrawImage(imageToScale, new Point(x, y), 1f));

            // Convert to PNG with transparency preservation
            using var memoryStream = new MemoryStream();
            // 8-bit RGBA gives every entry 32 bits per pixel, matching the 32 written into each
            // ICO directory entry.
            var pngEncoder = new PngEncoder
            {
                CompressionLevel = PngCompressionLevel.BestCompression,
                ColorType = PngColorType.RgbWithAlpha,
                BitDepth = PngBitDepth.Bit8,
                TransparentColorMode = PngTransparentColorMode.Preserve
            };
            
            scaledImage.Save(memoryStream, pngEncoder);
            // The stream is disposed at the end of each iteration, so the bytes are copied out
            // first.
            pngDataList.Add(memoryStream.ToArray());
        }

        return pngDataList;
    }

    /// <summary>
    /// Generates PNG data for each icon size with detailed logging
    /// </summary>
    private static List<byte[]> GeneratePngDataWithLogging(Image<Rgba32> originalImage, int[] iconSizes, List<string> log)
    {
        var pngDataList = new List<byte[]>();

        // Same geometry as GeneratePngData. Keep the two in step, or the logged sizes will not
        // match what gets encoded.
        foreach (int iconSize in iconSizes)
        {
            log.Add($"Processing size: {iconSize}x{iconSize}");
            
            using var scaledImage = new Image<Rgba32>(iconSize, iconSize, Color.Transparent);
            
            // Calculate scaling to fit the image in the target size while maintaining aspect ratio
            int originalWidth = originalImage.Width;
            int originalHeight = originalImage.Height;
            
            // Calculate scale to fit within the target size
            float scaleX = (float)iconSize / originalWidth;
            float scaleY = (float)iconSize / originalHeight;
            float scale = Math.Min(scaleX, scaleY);
            
            int scaledWidth = (int)(originalWidth * scale);
            int scaledHeight = (int)(originalHeight * scale);
            
            // Center the scaled image
            int x = (iconSize - scaledWidth) / 2;
            int y = (iconSize - scaledHeight) / 2;

            log.Add($"  - Scaling to {scaledWidth}x{scaledHeight}, positioned at ({x},{y})");

            // Scale the original image
            using var imageToScale = originalImage.Clone(ctx => ctx.Resize(scaledWidth, scaledHeight, KnownResamplers.Lanczos3));
            
            // Composite the scaled image onto the transparent background
            scaledImage.Mutate(ctx => ctx.DrawImage(imageToScale, new Point(x, y), 1f));

            // Convert to PNG with transparency preservation
            using var memoryStream = new MemoryStream();
            var pngEncoder = new PngEncoder
            {
                CompressionLevel = PngCompressionLevel.BestCompression,
                ColorType = PngColorType.RgbWithAlpha,
                BitDepth = PngBitDepth.Bit8,
                TransparentColorMode = PngTransparentColorMode.Preserve
            };
            
            scaledImage.Save(memoryStream, pngEncoder);
            var pngBytes = memoryStream.ToArray();
            // This is the exact payload size that WriteIcoFile stores in the directory entry.
            log.Add($"  - Generated {pngBytes.Length} bytes PNG data for {iconSize}x{iconSize}");
            
            pngDataList.Add(pngBytes);
        }

        return pngDataList;
    }

    /// <summary>
    /// Writes the ICO file with proper header and PNG data
    /// </summary>
    private static void WriteIcoFile(string filePath, int[] iconSizes, List<byte[]> pngDataList)
    {
        // Overwrites any existing file at filePath.
        using var fileStream = File.Create(filePath);
        // BinaryWriter is always little-endian, the byte order the ICO format uses.
        using var writer = new BinaryWriter(fileStream);

        // ICO file header
        writer.Write((ushort)0);        // Reserved, must be 0
        writer.Write((ushort)1);        // Image type, 1 = ICO
        // The count is stored as 16 bits, so it must match the number of directory entries and PNG
        // blobs written below.
        writer.Write((ushort)iconSizes.Length); // Number of images

        // Calculate offset for first image data
        int dataOffset = 6 + (iconSizes.Length * 16); // Header (6) + directory entries (16 each)

        // Write directory entries
        for (int i = 0; i < iconSizes.Length; i++)
        {
            // pngDataList needs an entry for every size, or indexing throws after the header has
            // already been written.
            int iconSize = iconSizes[i];
            byte[] pngData = pngDataList[i];

            // One byte is stored, with 0 meaning 256. Only sizes from 1 to 256 encode as intended;
            // the cast keeps just the low 8 bits of anything larger.
            writer.Write((byte)(iconSize == 256 ? 0 : iconSize)); // Width (0 = 256)
            writer.Write((byte)(iconSize == 256 ? 0 : iconSize)); // Height (0 = 256)
            writer.Write((byte)0);        // Color count (0 = True Color)
            writer.Write((byte)0);        // Reserved, must be 0
            writer.Write((ushort)1);      // Color planes, should be 1
            writer.Write((ushort)32);     // Bits per pixel
            writer.Write((uint)pngData.Length); // Size of image data
            // Offsets are absolute from the start of the file. With the six standard sizes the
            // first PNG starts at 6 + 6*16 = 102.
            writer.Write((uint)dataOffset);       // Offset of image data
            
            // Each image starts where the previous one ended, so the PNG blobs must be written
            // back to back in this same order.
            dataOffset += pngData.Length;
        }

        // Write the actual PNG data
        foreach (byte[] pngData in pngDataList)
        {
            // Written straight after the directory, in list order, which is what the offsets above
            // assume.
            writer.Write(pngData);
        }
    }
}
