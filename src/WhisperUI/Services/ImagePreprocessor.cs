using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Formats.Png;

namespace WhisperUI.Services;

/// <summary>
/// Image preprocessing utility to improve OCR quality
/// Applies enhancements like contrast adjustment, sharpening, and grayscale conversion
/// </summary>
public static class ImagePreprocessor
{
    /// <summary>
    /// Preprocesses an image to improve OCR accuracy
    /// </summary>
    /// <param name="imageBytes">Original image bytes</param>
    /// <param name="options">Preprocessing options</param>
    /// <returns>Enhanced image bytes</returns>
    public static async Task<byte[]> PreprocessImageAsync(
        byte[] imageBytes, 
        ImagePreprocessingOptions? options = null)
    {
        options ??= new ImagePreprocessingOptions();
        
        using var inputStream = new MemoryStream(imageBytes);
        using var image = await Image.LoadAsync<Rgba32>(inputStream);
        
        // Apply preprocessing enhancements
        image.Mutate(x =>
        {
            // 1. Resize if needed (larger images generally OCR better but cost more)
            if (options.MaxWidth > 0 || options.MaxHeight > 0)
            {
                // A zero limit falls back to the current size, so that axis gives a ratio of 1 and
                // never constrains.
                int targetWidth = options.MaxWidth > 0 ? options.MaxWidth : image.Width;
                int targetHeight = options.MaxHeight > 0 ? options.MaxHeight : image.Height;
                
                double widthRatio = (double)targetWidth / image.Width;
                double heightRatio = (double)targetHeight / image.Height;
                // Taking the smaller ratio keeps the aspect ratio and fits both limits. For
                // example, a 4000x3000 image with MaxWidth 2000 and MaxHeight 0 gives ratios 0.5
                // and 1.0, so it becomes 2000x1500.
                double ratio = Math.Min(widthRatio, heightRatio);
                
                // Images are never enlarged; a ratio of 1 or more leaves the size unchanged.
                if (ratio < 1.0) // Only downscale
                {
                    // The cast truncates, so a width of 1001 at ratio 0.5 becomes 500.
                    int newWidth = (int)(image.Width * ratio);
                    int newHeight = (int)(image.Height * ratio);
                    x.Resize(newWidth, newHeight);
                }
            }
            
            // 2. Enhance contrast (helps with faded text)
            if (options.EnhanceContrast)
            {
                // The steps run in the order queued, so the contrast change acts on the already
                // resized image.
                x.Contrast(1.2f); // Moderate contrast boost
            }
            
            // 3. Convert to grayscale (removes color noise)
            if (options.ConvertToGrayscale)
            {
                x.Grayscale();
            }
            
            // 4. Apply sharpening (makes text edges crisper)
            if (options.Sharpen)
            {
                x.GaussianSharpen();
            }
            
            // 5. Adjust brightness
            if (Math.Abs(options.BrightnessAdjustment) > 0.01f)
            {
                x.Brightness(options.BrightnessAdjustment);
            }
            
            // 6. Denoise (optional, can blur text if overdone)
            if (options.DenoiseLevel > 0)
            {
                // The blur sigma is half the level, so a DenoiseLevel of 2 blurs with sigma 1.
                x.GaussianBlur(options.DenoiseLevel * 0.5f);
            }
            
            // 7. Auto-orient based on EXIF (fixes rotated images)
            if (options.AutoOrient)
            {
                x.AutoOrient();
            }
        });
        
        // Save to PNG (lossless format best for OCR)
        using var outputStream = new MemoryStream();
        // The output is always PNG, whatever format the input was.
        await image.SaveAsync(outputStream, new PngEncoder());
        
        return outputStream.ToArray();
    }
    
    /// <summary>
    /// Crops image to specified region
    /// </summary>
    public static async Task<byte[]> CropImageAsync(
        byte[] imageBytes, 
        int x, int y, 
        int width, int height)
    {
        using var inputStream = new MemoryStream(imageBytes);
        using var image = await Image.LoadAsync<Rgba32>(inputStream);
        
        // Validate crop bounds
        x = Math.Max(0, Math.Min(x, image.Width - 1));
        y = Math.Max(0, Math.Min(y, image.Height - 1));
        // The size is shrunk so the rectangle ends at the image edge. For example, x 700 and width
        // 300 on an 800-wide image gives width 100.
        width = Math.Min(width, image.Width - x);
        height = Math.Min(height, image.Height - y);
        
        image.Mutate(ctx => ctx.Crop(new SixLabors.ImageSharp.Rectangle(x, y, width, height)));
        
        using var outputStream = new MemoryStream();
        await image.SaveAsync(outputStream, new PngEncoder());
        
        return outputStream.ToArray();
    }
}

/// <summary>
/// Options for image preprocessing
/// </summary>
public class ImagePreprocessingOptions
{
    /// <summary>
    /// Maximum width for resized images (0 = no limit)
    /// </summary>
    public int MaxWidth { get; set; } = 0;
    
    /// <summary>
    /// Maximum height for resized images (0 = no limit)
    /// </summary>
    public int MaxHeight { get; set; } = 0;
    
    /// <summary>
    /// Enhance contrast (recommended for faded/light text)
    /// </summary>
    public bool EnhanceContrast { get; set; } = true;
    
    /// <summary>
    /// Convert to grayscale (removes color, often improves OCR)
    /// </summary>
    public bool ConvertToGrayscale { get; set; } = false;
    
    /// <summary>
    /// Apply sharpening (makes text edges crisper)
    /// </summary>
    public bool Sharpen { get; set; } = true;
    
    /// <summary>
    /// Brightness factor (1.0 = no change)
    /// </summary>
    public float BrightnessAdjustment { get; set; } = 1f;
    
    /// <summary>
    /// Denoise level (0 = no denoising, higher = more blur)
    /// </summary>
    public float DenoiseLevel { get; set; } = 0f;
    
    /// <summary>
    /// Auto-orient based on EXIF metadata
    /// </summary>
    public bool AutoOrient { get; set; } = true;
}
