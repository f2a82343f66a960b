// Stand-in for CommunityToolkit.WinUI.Animations (CommunityToolkit.WinUI packages, not served by NuGet here):
// the EasingType enum and its ToEasingFunction extension, the only members the project calls.
using Microsoft.UI.Xaml.Media.Animation;

namespace CommunityToolkit.WinUI.Animations
{
    /// <summary>Named easing curves.</summary>
    public enum EasingType
    {
        Default,
        Linear,
        Cubic,
        Back,
        Bounce,
        Elastic,
        Circle,
        Quadratic,
        Quartic,
        Quintic,
        Sine,
    }

    public static class EasingTypeExtensions
    {
        /// <summary>
        /// The XAML easing function for <paramref name="easingType"/> and <paramref name="easingMode"/>;
        /// null for <see cref="EasingType.Linear"/> (no easing). <see cref="EasingType.Default"/> is a cubic ease.
        /// </summary>
        public static EasingFunctionBase? ToEasingFunction(this EasingType easingType, EasingMode easingMode = EasingMode.EaseOut)
        {
            EasingFunctionBase? function = easingType switch
            {
                EasingType.Linear => null,
                EasingType.Default or EasingType.Cubic => new CubicEase(),
                EasingType.Back => new BackEase(),
                EasingType.Bounce => new BounceEase(),
                EasingType.Elastic => new ElasticEase(),
                EasingType.Circle => new CircleEase(),
                EasingType.Quadratic => new QuadraticEase(),
                EasingType.Quartic => new QuarticEase(),
                EasingType.Quintic => new QuinticEase(),
                EasingType.Sine => new SineEase(),
                _ => throw new ArgumentOutOfRangeException(nameof(easingType)),
            };
            if (function is not null)
            {
                function.EasingMode = easingMode;
            }
            return function;
        }
    }
}
