namespace WhisperUI
{
    /// <summary>Window backgrounds selectable in the SystemBackdrops setting (MainWindow.SetupBackground switches on their names).</summary>
    public enum NotepadPageShaders
    {
        None,
        SoundSinusWave,
        Animation,
        Acrylic,
        Transparent,
        Mica,
        MicaAlt,
    }
}
