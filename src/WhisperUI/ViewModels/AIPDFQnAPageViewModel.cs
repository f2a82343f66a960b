/*
 * Adapts the generic document question-and-answer view model to PDF files. The overrides give the
 * base class its accepted extension, display type name, localization key prefix and telemetry
 * prefix. The PDF-named properties pass straight through to the base class's file collection,
 * loaded flag and commands.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using dalnefen.Toolkit14;
using WhisperUI.Services;
using WhisperUICore.Models.UI;

namespace WhisperUI;

public class AIPDFQnAPageViewModel : DocumentQnAViewModelBase<PDFFileItem, PDFQnAChatMessage, IAIPDFQnAService>
{
    public AIPDFQnAPageViewModel(INavigation navigation, ICustomEvent customEvent, IAIPDFQnAService pdfQnAService)
        : base(navigation, customEvent, pdfQnAService)
    {
        // IsPDFLoaded is computed from IsDocumentLoaded and raises no notification of its own, so
        // each base change is relayed under the PDF name to keep bindings current.
        PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(IsDocumentLoaded))
            {
                RaisePropertyChanged(nameof(IsPDFLoaded));
            }
        };
    }

    protected override string[] GetFileExtensions()
    {
        return [".pdf"];
    }

    protected override string GetDocumentTypeName()
    {
        return "PDF";
    }

    protected override string GetLocalizationKeyPrefix()
    {
        return "AIPDFQnA";
    }

    protected override string GetTelemetryPrefix()
    {
        return nameof(AIPDFQnAPageViewModel);
    }

    public ObservableCollection<PDFFileItem> PDFFiles => DocumentFiles;
    public bool IsPDFLoaded => IsDocumentLoaded;
    public SimpleCommand PickPDFCommand => PickDocumentCommand;
    public XamlCommand<PDFFileItem> RemovePDFCommand => RemoveDocumentCommand;

    public async Task LoadAsync()
    {
        await Task.CompletedTask;
    }
}
