using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The learning page of the vocabulary app (ShellIWPage's "Learning", <see cref="LearningPageViewModel"/>): one due word
/// at a time, its meaning on demand, and know / vague / don't know / mastered.
/// </summary>
public sealed partial class LearningPage : Page
{
    public LearningPageViewModel VM = IOC.Container.GetInstance<LearningPageViewModel>();

    public LearningPage()
    {
        this.InitializeComponent();

        noWordText.Text = "No words to review now".Translate();
        revealButton.Content = "Show meaning".Translate();
        yesButton.Content = "I know it".Translate();
        blurButton.Content = "Vague".Translate();
        noButton.Content = "I don't know".Translate();
        completeButton.Content = "Mastered".Translate();

        Loaded += LearningPage_Loaded;
    }

    private async void LearningPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }
}
