/*
 * Shows a modal dialog with translated title and button texts and routes the user's choice to
 * per-button callbacks. In the PDF converter app a PDFConvertDialog replaces the plain
 * ContentDialog and gets its content through SetContent, along with the primary button's async
 * callback. Any exception, including a failing ShowAsync, is reported to the ICustomEvent service
 * and not rethrown.
 */
using dalnefen.Toolkit14;

using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.Windows.ApplicationModel.DynamicDependency;
using Microsoft.Windows.ApplicationModel.Resources;
using Microsoft.Windows.AppNotifications;
using System;
using System.Threading.Tasks;

namespace WhisperUI;

public static class WinUI3Helper
{
    public static async Task DisplayDialogAsync(this XamlRoot? root, object title, object content = null,
          DialogButtonAction? primary = null, DialogButtonAction? secondary = null, DialogButtonAction? cancel = null)
    {
        try
        {
            ContentDialog? dialog = null;
            if (AppGlobalSettings.IsPDFConverterApp)
            {
                dialog = new WhisperUI.Apps.PDFConverter.PDFConvertDialog();
            }
            else
            {
                dialog = new ContentDialog();
            }
            dialog.XamlRoot = root;
            dialog.Style = Microsoft.UI.Xaml.Application.Current.Resources["DefaultContentDialogStyle"] as Microsoft.UI.Xaml.Style;
            // Only string titles are translated; other objects, such as UI elements, are shown as
            // given.
            if (title is string str)
            {
                dialog.Title = str.Translate();
            }
            else
            {
                dialog.Title = title;
            }

            // A button whose text stays unset is not shown, so passing null for primary or
            // secondary hides that button.
            if (primary != null)
            {
                dialog.PrimaryButtonText = primary.Text.Translate();
            }
            if (secondary != null)
            {
                dialog.SecondaryButtonText = secondary.Text.Translate();
            }
            if (dialog is WhisperUI.Apps.PDFConverter.PDFConvertDialog pdfConvertDialog)
            {
                // The async primary callback is wired only when content is given.
                if (content != null)
                {
                    pdfConvertDialog.SetContent(content);
                    pdfConvertDialog.PrimaryCallback = primary?.TaskCallback;
                }
            }
            else
            {
                if (content != null)
                {
                    dialog.Content = content;
                }
            }

            // The close button always appears, labelled "Cancel" unless cancel supplies text.
            dialog.CloseButtonText = (cancel?.Text).IfEmptyUse("Cancel").Translate();
            dialog.DefaultButton = ContentDialogButton.Primary;
            var result = await dialog.ShowAsync();

            switch (result)
            {
                // None covers the close button and any dismissal without a choice, so cancel's
                // callback runs in those cases too.
                case ContentDialogResult.None:
                    cancel?.Callback?.Invoke();
                    break;
                case ContentDialogResult.Primary:
                    primary?.Callback?.Invoke();
                    break;
                case ContentDialogResult.Secondary:
                    secondary?.Callback?.Invoke();
                    break;
            }
        }
        catch (Exception ex)
        {
            IOC.Container.GetInstance<ICustomEvent>().TrackError(ex);
        }
    }

    /// <summary>
    /// Only PDFConvertDialog uses TaskCallback; plain dialogs call Callback.
    /// </summary>
    public record DialogButtonAction(string Text, Action Callback, Func<Task<bool>>? TaskCallback = null) { }
}
