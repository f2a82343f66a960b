namespace WhisperUI;

// Names of string resources, used as nameof(R.Key) / nameof(Strings.Key) and looked up with Translate().

public static class R
{
    public const string PhotoColorizer_DragDropPhotosHere = nameof(PhotoColorizer_DragDropPhotosHere);
}

public static class Strings
{
    public const string MegaZoom_OutputFolderPathNotSet = nameof(MegaZoom_OutputFolderPathNotSet);
}
