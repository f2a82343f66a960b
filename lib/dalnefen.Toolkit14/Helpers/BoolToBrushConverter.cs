namespace dalnefen.Toolkit14.Helpers;

/// <summary>The toolkit's bool-to-brush converter (TranslateGPTPage declares it): the app's WhisperUI.BoolToBrushConverter.</summary>
public class BoolToBrushConverter : WhisperUI.BoolToBrushConverter
{
}
