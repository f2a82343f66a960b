/*
 * Maps a TimeSpan position to a 0–1000 slider scale and back, relative to the Duration of the
 * shared StableDiffusionPageViewModel.Instance, alongside two records that bundle an executable, a
 * model path and parameter strings.
 */
using Microsoft.UI.Xaml.Data;
using Windows.Storage.Streams;
using System.Text.Json;
using System.Reflection.Metadata.Ecma335;
using System.Numerics;
namespace WhisperUI;
#pragma warning disable CMI0000
public record StableDiffusionBody(string Executable,
    string ModelPath,
    string PromptText,
    string NegativePromptText,
    string InferenceParams);
public record UpscalerBody(string Executable,
    string ModelPath,
    string InferenceParams);
public class TimeSpanTimeSpanDoubleValueConverter : IValueConverter
{
    public object Convert(object value, Type targetType,
        object parameter, string language)
    {
        // Returns 0 when there is no instance, Duration is not positive (which avoids dividing by
        // zero) or the value is not a TimeSpan.
        if (StableDiffusionPageViewModel.Instance != null &&
           StableDiffusionPageViewModel.Instance.Duration > TimeSpan.Zero &&
           value is TimeSpan ts)
        {
            var duration = StableDiffusionPageViewModel.Instance.Duration;
            var totalMilliseconds = ts.TotalMilliseconds;
            // For example, a position of 30 s in a 2 min duration gives 30000 / 120000 * 1000 =
            // 250.
            var ans =
                totalMilliseconds / duration.TotalMilliseconds * 1000;


            return ans;
        }

        return 0d;
    }

    public object ConvertBack(object value, Type targetType,
        object parameter, string language)
    {
        if (StableDiffusionPageViewModel.Instance != null &&
            StableDiffusionPageViewModel.Instance.Duration > TimeSpan.Zero &&
            value is double sliderValue)
        {
            var duration = StableDiffusionPageViewModel.Instance.Duration;
            var slide = sliderValue;
            // For example, a slider value of 250 gives a scale of 0.25, which is 30 s of a 2 min
            // duration.
            var scale = slide / 1000;
            // "Start" and "End" map the same way; any other parameter falls through to
            // TimeSpan.Zero.
            if (parameter?.ToString() == "Start")
            {
                var value2 = TimeSpan.FromMilliseconds(duration.TotalMilliseconds * scale);

                return value2;
            }
            if (parameter?.ToString() == "End")
            {
                return TimeSpan.FromMilliseconds(duration.TotalMilliseconds * scale);
            }
        }

        return TimeSpan.Zero;
    }
}
#pragma warning restore CMI0000
