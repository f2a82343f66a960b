using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// Shown in the local LLM chat when no model is loaded: says so and opens the models page.
/// </summary>
public sealed partial class NoModelLoadedControl : UserControl
{
    public SimpleCommand ModelsCommand;

    public NoModelLoadedControl()
    {
        ModelsCommand = new SimpleCommand(_ =>
        {
            IOC.Container.GetInstance<INavigation>().Navigate(typeof(GPTModelsPage));
        });

        this.InitializeComponent();

        titleText.Text = "NoModelLoadedTitle".Translate();
        descriptionText.Text = "NoModelLoadedDescription".Translate();
        modelsButton.Content = "WhisperUI_Code_Models".Translate();
    }
}
