/*
 * Drives the DOCX question-and-answer page by binding the generic document Q&A base view model to
 * DOCX file items, chat messages and the DOCX service. Its DOCX-named properties pass through to
 * base members, and its overrides supply the base with file extensions and name prefixes.
 */
using dalnefen.Toolkit14;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WhisperUI.Services;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace WhisperUI {
    public class AIDOCXQnAPageViewModel : DocumentQnAViewModelBase<DOCXFileItem, DOCXQnAChatMessage, IAIDOCXQnAService> {
        /// <summary>
        /// Each alias reads the base member on every get, so bindings see whatever the base
        /// currently exposes.
        /// </summary>
        public ObservableCollection<DOCXFileItem> DOCXFiles => DocumentFiles;
        public bool IsDOCXLoaded => IsDocumentLoaded;
        public SimpleCommand PickDOCXCommand => PickDocumentCommand;
        public XamlCommand<DOCXFileItem> RemoveDOCXCommand => RemoveDocumentCommand;

        public AIDOCXQnAPageViewModel(INavigation navigation, ICustomEvent customEvent, IAIDOCXQnAService docxQnAService)
            : base(navigation, customEvent, docxQnAService) {
            // 将基类的 IsDocumentLoaded 变化转发为 IsDOCXLoaded 变化
            PropertyChanged += (s, e) => {
                // IsDOCXLoaded raises no change notification of its own, so this relay is what
                // refreshes its bindings.
                if (e.PropertyName == nameof(IsDocumentLoaded)) {
                    RaisePropertyChanged(nameof(IsDOCXLoaded));
                }
            };
        }

        protected override string[] GetFileExtensions() {
            // The legacy .doc extension is listed alongside .docx.
            return new[] { ".docx", ".doc" };
        }

        protected override string GetDocumentTypeName() => "DOCX";
        protected override string GetLocalizationKeyPrefix() => "AIDOCXQnA";
        protected override string GetTelemetryPrefix() => "AIDOCXQnAPageViewModel";

        public async Task LoadAsync() {
            // Returns an already completed task, so no loading happens here.
            await Task.CompletedTask;
        }
    }
}
