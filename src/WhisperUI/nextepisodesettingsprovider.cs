/*
 * Maps global continue-playback settings onto auto-play-next options; values are read on each
 * access, so changes apply without rebuilding the provider.
 */
using System;
using dalnefen.Toolkit14;

namespace WhisperUI;


public class nextepisodesettingsprovider : IAutoPlayNextSettings
{
    /// <summary>
    /// Requires both the auto-play flag and continue-playback to be on.
    /// </summary>
    public bool Enabled => ConstantValues.AutoPlayNextEpisode && AppGlobalSettings.ContinuePlaybackEnable;
    public TimeSpan CountdownDuration => TimeSpan.FromSeconds(30);
    public TimeSpan PresentBeforeEndingDuration => TimeSpan.FromMinutes(AppGlobalSettings.ContinuePlaybackFixedMinutes);
    /// <summary>
    /// Turns a stored percentage into a fraction, so 90 becomes 0.9.
    /// </summary>
    public double PresentBeforeEndingPercentage => AppGlobalSettings.ContinuePlaybackPercentage / 100d;
    /// <summary>
    /// The automatic present type also uses the fixed-minutes offset.
    /// </summary>
    public bool UseFixedPresentBefore => AppGlobalSettings.ContinuePlaybackPresentTypeFixed || AppGlobalSettings.ContinuePlaybackPresentTypeAutomatic;
    public bool UsePercentagePresentBefore => AppGlobalSettings.ContinuePlaybackPresentTypePercentage;
    public bool EnableCountingDown => AppGlobalSettings.EnableCountingDown;
    public bool AutomaticPlayNext => AppGlobalSettings.AutomaticPlayNext;
}
