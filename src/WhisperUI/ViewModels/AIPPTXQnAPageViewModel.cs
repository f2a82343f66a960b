/*
 * Adapts the shared document question-and-answer view model to PowerPoint files by supplying the
 * accepted extensions, a type name, and localization and telemetry prefixes. It also exposes
 * PPTX-named aliases over the base file collection, loaded flag and commands.
 */
#nullable disable

using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Microsoft.UI.Dispatching;
using dalnefen.Toolkit14;
using WhisperUI.Services;


namespace WhisperUI;

public class AIPPTXQnAPageViewModel : DocumentQnAViewModelBase<PPTXFileItem, PPTXQnAChatMessage, IAIPPTXQnAService>
{
    public AIPPTXQnAPageViewModel(INavigation navigation, ICustomEvent customEvent, IAIPPTXQnAService pptxQnAService) : base(navigation, customEvent, pptxQnAService)
    {
        // Listen for document loaded changes to update PPTX-specific properties
        PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(IsDocumentLoaded))
            {
                // IsPPTXLoaded is computed from IsDocumentLoaded and raises no change itself, so
                // without this relay its bindings would not refresh.
                RaisePropertyChanged(nameof(IsPPTXLoaded));
            }
        };
    }

    // Implementation of abstract properties and methods
    protected override string[] GetFileExtensions() => new[] { ".pptx", ".ppt" };
    protected override string GetDocumentTypeName() => "PPTX";
    protected override string GetLocalizationKeyPrefix() => "AIPPTXQnA";
    protected override string GetTelemetryPrefix() => nameof(AIPPTXQnAPageViewModel);

    // PPTX-specific convenience properties
    public ObservableCollection<PPTXFileItem> PPTXFiles => DocumentFiles;
    public bool IsPPTXLoaded => IsDocumentLoaded;
    
    // Command aliases
    public SimpleCommand PickPPTXCommand => PickDocumentCommand;
    /// <summary>
    /// Aliases return the base command instances, so either name triggers the same handler.
    /// </summary>
    public XamlCommand<PPTXFileItem> RemovePPTXCommand => RemoveDocumentCommand;

    public async Task LoadAsync()
    {
        // Awaits an already-completed task, so loading finishes immediately without doing any
        // work.
        await Task.CompletedTask;
    }
}
