/*
 * A view model that holds a list of text chunks and opens the PDF page behind a chosen chunk as an
 * image. RevealCommand loads the chunk's source file, renders one page into memory, writes the
 * bytes to a temporary PNG file and opens that file. The string properties raise change
 * notifications through Set. InitCommands runs in the constructor, so RevealCommand exists as soon
 * as the instance does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Data.Pdf;
using Windows.Storage;
using dalnefen.Toolkit14;
using PDFAnalyzer.VectorDB;

namespace WhisperUI;

public class RAGReferencesControlViewModel : ViewModelBase, IHasReferences
{
    public RAGReferencesControlViewModel(INavigation navigation,
        ICustomEvent customEvent)
    {
        this.InitCommands();
        this.Navigation = navigation;
        this.customEvent = customEvent;
    }


    private string _ConnectionState;


    private string _ConnectionUpload;


    private string _ConnectionDownload;


    private string _Message;


    private readonly ICustomEvent customEvent;

    void InitCommands()
    {
        RevealCommand = new XamlCommand<TextChunk>(async item =>
        {
            // Both scopes are disposed when the lambda ends, whether it ends normally or after a
            // caught exception.
            using var _ = customEvent.StartOp(nameof(RAGReferencesControlViewModel) + "_" + nameof(RevealCommand));
            using var __ = MakeBusy();

            try
            {
                if (item != null)
                {
                    StorageFile file = await StorageFile.GetFileFromPathAsync(item.Source.File);
                    var doc = await PdfDocument.LoadFromFileAsync(file);
                    // Page is taken as 1-based and GetPage is zero-based, so page 3 renders index
                    // 2.
                    var page = doc.GetPage((uint)item.Page - 1);

                    using (var ms = new MemoryStream())
                    {
                        // The page is rendered into the memory stream, and ToArray then copies the
                        // whole PNG to a temporary file.
                        await page.RenderToStreamAsync(ms.AsRandomAccessStream());
                        var img = SystemExtension.GetTmpFileWithExtension("png");
                        File.WriteAllBytes(img, ms.ToArray());
                        await GlobalApp.OpenFileAsync(img);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while loading, rendering, writing or opening is passed to TrackError
                // and is not rethrown.
                customEvent.TrackError(e);
            }
        });
    }

    public string ConnectionState
    {
        get => _ConnectionState;
        set => Set(nameof(ConnectionState), ref _ConnectionState, value);
    }

    public string ConnectionUpload
    {
        get => _ConnectionUpload;
        set => Set(nameof(ConnectionUpload), ref _ConnectionUpload, value);
    }

    public string ConnectionDownload
    {
        get => _ConnectionDownload;
        set => Set(nameof(ConnectionDownload), ref _ConnectionDownload, value);
    }

    public string Message
    {
        get => _Message;
        set => Set(nameof(Message), ref _Message, value);
    }

    public INavigation Navigation { get; }


    /// <summary>
    /// There is no loading work here; the finally block only resets IsBusy.
    /// </summary>
    public override async Task LoadAsync()
    {
        try
        {
        }
        finally
        {
            base.IsBusy = false;
        }
    }

    /// <summary>
    /// Set through the control's References property.
    /// </summary>
    public List<TextChunk> References { get; set; }
    public XamlCommand<TextChunk> RevealCommand;
}
