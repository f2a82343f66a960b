// The voice item under the namespaces that the speaker pages' templates name as their x:DataType
// (FasterSpeakerPage: WhisperUI.ViewModels, TTSVoicePage: ScorpioPlayer.ViewModels); their view models create these.
namespace WhisperUI.ViewModels
{
    public class TTSVoiceCloneViewModel : WhisperUI.TTSVoiceCloneViewModel { }
}

namespace ScorpioPlayer.ViewModels
{
    public class TTSVoiceCloneViewModel : WhisperUI.TTSVoiceCloneViewModel { }
}
