using Microsoft.UI.Xaml;

namespace Scripture.Extensions;

/// <summary>Small UI conversions.</summary>
public static class VisibilityExtensions
{
    /// <summary>Visible for true, Collapsed for false.</summary>
    public static Visibility AsVisibility(this bool value) => value ? Visibility.Visible : Visibility.Collapsed;
}
