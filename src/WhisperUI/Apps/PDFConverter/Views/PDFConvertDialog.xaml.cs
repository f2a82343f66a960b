/*
 * A content dialog whose body is replaced through SetContent and whose primary button runs an
 * async PrimaryCallback. On click it holds a deferral, starts the progress bar and marks the view
 * model busy while the callback runs. The callback's result decides whether the dialog stays open.
 */
using LLama;
using LLama.Common;
using LLama.Sampling;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.Windows.ApplicationModel.Resources;
using ParallaxGalleryControl;
using System.Reflection.PortableExecutable;
using WhisperUI.Services;
using Windows.ApplicationModel.Core;
using Windows.Data.Pdf;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using WinRT.Interop;
using static System.Net.WebRequestMethods;
using static WhisperUI.Apps.PDFConverter.PDFConvertDialog;

namespace WhisperUI.Apps.PDFConverter
{
    public sealed partial class PDFConvertDialog : ContentDialog
	{
        public IRelativeProgressBar RelativeProgress { get; set; }

        /// <summary>
        /// Resolved from the IOC container when the dialog is constructed, not when it is shown.
        /// </summary>
        public global::WhisperUI.Apps.WhisperUI.PDFConvertDialogViewModel VM = IOC.Container.GetInstance<global::WhisperUI.Apps.WhisperUI.PDFConvertDialogViewModel>();

        public PDFConvertDialog()
        {
            this.InitializeComponent();
            RelativeProgress = rbar;
        }

        public void SetContent(object content)
        {
            root.Content = content;
        }

        public Func<Task<bool>> PrimaryCallback { get; set; }

        private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // The handler is async void, so without the deferral the dialog would close before the
            // awaited callback finished.
            var def = args.GetDeferral();
            RelativeProgress.Start();

            // Using declarations dispose in reverse order: the busy scope ends first, then the
            // deferral completes, then the progress bar stops.
            using var _ = new SafeDisposableAction(() =>
            {
                RelativeProgress.Stop();
            });

            using var __ = new SafeDisposableAction(() =>
            {
                def.Complete();
            });

            using var ___ = VM.MakeBusy();

            var task = PrimaryCallback?.Invoke();
            if (task != null)
            {
                // A true result cancels the close and keeps the dialog open. With no callback,
                // Cancel stays false and the dialog closes.
                args.Cancel = await task;
            }
        }
    }
}
