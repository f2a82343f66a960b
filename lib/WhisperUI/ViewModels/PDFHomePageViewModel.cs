using System;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;

namespace WhisperUI;

/// <summary>
/// Home page of the PDF apps (PDFHomePage): the page shows its tiles itself; the view model carries the busy state
/// and the XamlRoot callback for dialogs.
/// </summary>
public class PDFHomePageViewModel : ViewModelBase
{
    public PDFHomePageViewModel(ICustomEvent customEvent)
    {
        CustomEvent = customEvent;
    }

    public ICustomEvent CustomEvent { get; }

    public Func<XamlRoot> GetXamlRootCallback;
}
