/*
 * Backs a page that converts between text or file bytes and Base64. Input is kept in two forms:
 * _fullInputText holds the complete text that encoding, decoding and swapping read, while
 * InputText shows at most the first 100,000 characters and raises IsContentTrimmed when it is cut.
 * Files loaded through LoadFromFileAsync go through SetBinaryInput, which keeps the raw bytes so
 * EncodeToBase64 encodes them directly. DecodeFromBase64 caches its decoded bytes in
 * _lastDecodedBytes for DownloadBinaryAsync, and setting a different InputText, SetBinaryInput or
 * Clear drops that cache. Encode, decode, load and save failures are reported through OutputText
 * as translated messages instead of being thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using WinRT.Interop;

namespace WhisperUI
{
    public class Base64DecodeEncodePageViewModel : ViewModelBase
    {
        /// <summary>
        /// The limit is checked against the character count of the shown text, and in
        /// SetBinaryInput also against the file's byte count.
        /// </summary>
        private const int MAX_DISPLAY_CHARS = 100000; // عرض أول 100K حرف فقط
        /// <summary>
        /// The untrimmed input that encode, decode, swap and binary download read, since InputText
        /// may hold only a prefix of it.
        /// </summary>
        private string _fullInputText = string.Empty; // النص الكامل
        private string _loadedFileName = string.Empty;
        /// <summary>
        /// Only read by EncodeToBase64, and only while _isBinaryMode is true; SetBinaryInput sets
        /// both, and the InputText setter, SwapInputOutput and Clear reset both.
        /// </summary>
        private byte[]? _binaryInputData; // بيانات ثنائية للملفات الكبيرة
        private bool _isBinaryMode = false; // هل النص المدخل ثنائي؟
        /// <summary>
        /// Filled by DecodeFromBase64 or lazily by DownloadBinaryAsync, and reused by later binary
        /// downloads until the input changes.
        /// </summary>
        private byte[]? _lastDecodedBytes; // آخر بايتات تم فك تشفيرها
        private bool _isContentTrimmed = false; // هل تم تقليل العرض؟

        public string InputText
        {
            get => _inputText;
            // Pasting 150,000 characters keeps all of them in _fullInputText, stores the first
            // 100,000 in _inputText and sets IsContentTrimmed. Binary mode and cached bytes are
            // dropped so encoding uses this text and a binary download cannot save bytes from an
            // earlier decode.
            set
            {
                if (_inputText != value)
                {
                    _fullInputText = value; // حفظ النص الكامل
                    _inputText = value;
                    _isBinaryMode = false; // إعادة تعيين الوضع الثنائي
                    _binaryInputData = null; // مسح البيانات الثنائية
                    _lastDecodedBytes = null;
                    
                    // عرض أول 100K حرف فقط
                    if (!string.IsNullOrEmpty(value) && value.Length > MAX_DISPLAY_CHARS)
                    {
                        _inputText = value.Substring(0, MAX_DISPLAY_CHARS);
                        IsContentTrimmed = true;
                    }
                    else
                    {
                        IsContentTrimmed = false;
                    }
                    
                    // Raised only after both copies are updated, so a bound view reads the trimmed
                    // text.
                    RaisePropertyChanged(nameof(InputText));
                    // Clear green from copy button when user makes changes
                    if (IsCopyButtonGreen)
                    {
                        IsCopyButtonGreen = false;
                    }
                }
            }
        }
        private string _inputText = string.Empty;

        public bool IsContentTrimmed
        {
            get => _isContentTrimmed;
            set
            {
                _isContentTrimmed = value;
                RaisePropertyChanged(nameof(IsContentTrimmed));
                // TrimmedWarningVisibility is computed from this flag, so the flag must change
                // through this setter for the warning to refresh.
                RaisePropertyChanged(nameof(TrimmedWarningVisibility));
            }
        }

        public Visibility TrimmedWarningVisibility => IsContentTrimmed ? Visibility.Visible : Visibility.Collapsed;

        public string OutputText
        {
            get => _outputText;
            set
            {
                if (_outputText != value)
                {
                    _outputText = value;
                    RaisePropertyChanged(nameof(OutputText));
                    // CanCopyToClipboard is derived from OutputText, and the copy command is given
                    // that property name, so both notifications are needed.
                    RaisePropertyChanged(nameof(CanCopyToClipboard));
                }
            }
        }
        private string _outputText = string.Empty;

        private bool _isCopyButtonGreen = false;
        public bool IsCopyButtonGreen
        {
            get => _isCopyButtonGreen;
            set
            {
                _isCopyButtonGreen = value;
                RaisePropertyChanged(nameof(IsCopyButtonGreen));
            }
        }

        /// <summary>
        /// Whitespace-only output counts as nothing to copy, matching the check in
        /// CopyToClipboardAsync.
        /// </summary>
        public bool CanCopyToClipboard => !string.IsNullOrWhiteSpace(OutputText);

        public SimpleCommand EncodeCommand { get; set; }
        public SimpleCommand DecodeCommand { get; set; }
        public SimpleCommand SwapCommand { get; set; }
        public System.Windows.Input.ICommand CopyToClipboardCommand { get; set; }
        public SimpleCommand DownloadCommand { get; set; }
        public SimpleCommand DownloadBinaryCommand { get; set; }
        public SimpleCommand ClearCommand { get; set; }
        public SimpleCommand LoadFromFileCommand { get; set; }

        public Base64DecodeEncodePageViewModel()
        {
            EncodeCommand = new SimpleCommand(_ => EncodeToBase64());
            DecodeCommand = new SimpleCommand(_ => DecodeFromBase64());
            SwapCommand = new SimpleCommand(_ => SwapInputOutput());
            
            // Copy to clipboard with XamlCommand for CanExecute support
            CopyToClipboardCommand = new System.XamlCommand(async () =>
            {
                await CopyToClipboardAsync();
            }, 
            this, 
            new[] { nameof(CanCopyToClipboard) }, 
            new Func<object, bool>[] { obvj => CanCopyToClipboard });
            
            DownloadCommand = new SimpleCommand(async _ => await DownloadAsync());
            DownloadBinaryCommand = new SimpleCommand(async _ => await DownloadBinaryAsync());
            ClearCommand = new SimpleCommand(_ => Clear());
            LoadFromFileCommand = new SimpleCommand(async _ => await LoadFromFileAsync());
        }

        /// <summary>
        /// The raw bytes become the source for encoding, while the shown text is either their UTF-8
        /// decoding or a one-line summary with name and size.
        /// </summary>
        public void SetBinaryInput(byte[] data, string fileName)
        {
            _binaryInputData = data;
            _lastDecodedBytes = null;
            _loadedFileName = fileName;
            _isBinaryMode = true;
            
            string displayText;
            // محاولة تحويل إلى نص إذا كان صغيراً
            try
            {
                var textAttempt = System.Text.Encoding.UTF8.GetString(data);
                // Treated as text when UTF-8 decoding produced no replacement character U+FFFD, or
                // when the decoded text is under 100 characters even if it does contain one.
                if (!textAttempt.Contains('\uFFFD') || textAttempt.Length < 100)
                {
                    // نص صحيح
                    displayText = textAttempt;
                    _fullInputText = textAttempt;
                }
                else
                {
                    // ملف ثنائي حقيقي - عرض ملخص
                    displayText = $"[Binary file: {fileName}, {FormatFileSize(data.Length)}]";
                    _fullInputText = displayText;
                }
            }
            catch
            {
                // في حالة الخطأ - عرض ملخص
                displayText = $"[Binary file: {fileName}, {FormatFileSize(data.Length)}]";
                _fullInputText = displayText;
            }
            
            // عرض أول 100K حرف فقط
            if (displayText.Length > MAX_DISPLAY_CHARS)
            {
                // Writes the backing field directly because the InputText setter would clear the
                // binary data just stored.
                _inputText = displayText.Substring(0, MAX_DISPLAY_CHARS);
                IsContentTrimmed = true;
            }
            else
            {
                _inputText = displayText;
                // Compares the byte count, so a 200,000-byte file shown as a short summary is
                // still flagged as trimmed.
                IsContentTrimmed = data.Length > MAX_DISPLAY_CHARS;
            }
            
            RaisePropertyChanged(nameof(InputText));
            // Clear green from copy button when user makes changes
            if (IsCopyButtonGreen)
            {
                IsCopyButtonGreen = false;
            }
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or GB is reached: 1,572,864 gives 1536 KB,
        /// then 1.5 and "1.5 MB", with at most two decimals in the current culture.
        /// </summary>
        private string FormatFileSize(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB" };
            int order = 0;
            double size = bytes;
            while (size >= 1024 && order < sizes.Length - 1)
            {
                order++;
                size = size / 1024;
            }
            return $"{size:0.##} {sizes[order]}";
        }

        public void EncodeToBase64()
        {
            // In binary mode the raw file bytes are encoded, not the shown text or summary.
            if (_isBinaryMode && _binaryInputData != null)
            {
                try
                {
                    OutputText = Convert.ToBase64String(_binaryInputData);
                }
                catch (Exception ex)
                {
                    OutputText = ("Base64_ErrorLoadFile").Translate() + ": " + ex.Message;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(_fullInputText))
                {
                    OutputText = ("Base64_ErrorEmptyInput").Translate();
                    return;
                }
                try
                {
                    // Uses the full untrimmed text: "Hi" becomes bytes 0x48 0x69 and then "SGk=".
                    var bytes = Encoding.UTF8.GetBytes(_fullInputText);
                    OutputText = Convert.ToBase64String(bytes);
                }
                catch (Exception ex)
                {
                    OutputText = ("Base64_ErrorLoadFile").Translate() + ": " + ex.Message;
                }
            }
        }

        public void DecodeFromBase64()
        {
            if (string.IsNullOrEmpty(_fullInputText))
            {
                OutputText = ("Base64_ErrorEmptyInput").Translate();
                return;
            }

            try
            {
                // Trim removes outer whitespace, and Convert.FromBase64String also skips
                // whitespace inside the string, so wrapped Base64 still decodes; "SGk=" gives
                // "Hi".
                var bytes = Convert.FromBase64String(_fullInputText.Trim());
                // Cached before the UTF-8 check so the bytes can be saved even when only a
                // placeholder is shown.
                _lastDecodedBytes = bytes; // حفظ البايتات لتحميل ثنائي لاحقاً
                var decoded = Encoding.UTF8.GetString(bytes);
                
                // إذا كانت النتيجة تحتوي على أحرف غير صحيحة، قد تكون بيانات ثنائية
                if (decoded.Contains('\uFFFD'))
                {
                    OutputText = $"[Binary data: {FormatFileSize(bytes.Length)}. Use 'Download as Binary' to save.]";
                }
                else
                {
                    OutputText = decoded;
                }
            }
            catch (FormatException)
            {
                // Cleared so a later binary download decodes the input again rather than saving an
                // older result.
                _lastDecodedBytes = null;
                OutputText = ("Base64_ErrorInvalidBase64").Translate();
            }
            catch (Exception ex)
            {
                _lastDecodedBytes = null;
                OutputText = ("Base64_ErrorLoadFile").Translate() + ": " + ex.Message;
            }
        }

        public void SwapInputOutput()
        {
            // Binary state is cleared first; the temp copy is the full input, while the output
            // moves into InputText through its setter, which trims the display and drops cached
            // bytes.
            _isBinaryMode = false; // إعادة تعيين الوضع الثنائي
            _binaryInputData = null;
            var temp = _fullInputText;
            InputText = OutputText;
            OutputText = temp;
        }

        public async Task CopyToClipboardAsync()
        {
            if (string.IsNullOrWhiteSpace(OutputText))
                return;

            var dataPackage = new DataPackage();
            dataPackage.SetText(OutputText);
            // IsCopyButtonGreen set below stays on until the next input change through InputText
            // or SetBinaryInput.
            Clipboard.SetContent(dataPackage);

            // Change button to green after copying
            IsCopyButtonGreen = true;
        }

        public async Task DownloadBinaryAsync()
        {
            try
            {
                // With no cached bytes the full input is decoded here; empty or whitespace input
                // returns without a message.
                if (_lastDecodedBytes == null || _lastDecodedBytes.Length == 0)
                {
                    // إذا لم يكن هناك بايتات حفوظ، حاول فك التشفير من النص المدخل
                    if (string.IsNullOrWhiteSpace(_fullInputText)) return;
                    try
                    {
                        _lastDecodedBytes = Convert.FromBase64String(_fullInputText.Trim());
                    }
                    catch (FormatException)
                    {
                        OutputText = ("Base64_ErrorInvalidBase64").Translate();
                        return;
                    }
                }

                var savePicker = new FileSavePicker();
                var hwnd = WindowNative.GetWindowHandle(GlobalApp.Window);
                // WinUI desktop pickers need the owning window handle before they are shown.
                InitializeWithWindow.Initialize(savePicker, hwnd);

                savePicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
                // The "." extension paired with "All files" lets the user keep any name for the
                // saved file.
                savePicker.FileTypeChoices.Add("All files", new[] { "." });
                savePicker.SuggestedFileName = "decoded-file";

                StorageFile? file = await savePicker.PickSaveFileAsync();
                if (file != null)
                {
                    // A cancelled picker returns null and nothing is written.
                    await File.WriteAllBytesAsync(file.Path, _lastDecodedBytes);
                }
            }
            catch (Exception ex)
            {
                OutputText = ("Base64_ErrorDownload").Translate() + ": " + ex.Message;
            }
        }

        public async Task DownloadAsync()
        {
            // Saves whatever OutputText holds, so after a binary decode that is the placeholder
            // line; DownloadBinaryAsync saves the bytes themselves.
            if (string.IsNullOrWhiteSpace(OutputText))
                return;

            try
            {
                var savePicker = new FileSavePicker();
                var hwnd = WindowNative.GetWindowHandle(GlobalApp.Window);
                InitializeWithWindow.Initialize(savePicker, hwnd);

                savePicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
                savePicker.FileTypeChoices.Add("Text file", new[] { ".txt" });
                savePicker.SuggestedFileName = "base64-output";

                StorageFile? file = await savePicker.PickSaveFileAsync();
                if (file != null)
                {
                    // WriteAllTextAsync without an encoding argument writes UTF-8.
                    await File.WriteAllTextAsync(file.Path, OutputText);
                }
            }
            catch (Exception ex)
            {
                OutputText = ("Base64_ErrorDownload").Translate() + ": " + ex.Message;
            }
        }

        public async Task LoadFromFileAsync()
        {
            try
            {
                var openPicker = new FileOpenPicker();
                var hwnd = WindowNative.GetWindowHandle(GlobalApp.Window);
                InitializeWithWindow.Initialize(openPicker, hwnd);

                openPicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
                // The "*" filter lets the picker offer files of any type.
                openPicker.FileTypeFilter.Add("*");

                StorageFile? file = await openPicker.PickSingleFileAsync();

                if (file != null)
                {
                    // The whole file is read into memory and handed to SetBinaryInput, which
                    // replaces the current input and cached bytes.
                    byte[] fileBytes = await File.ReadAllBytesAsync(file.Path);
                    SetBinaryInput(fileBytes, file.Name);
                }
            }
            catch (Exception ex)
            {
                OutputText = ("Base64_ErrorLoadFile").Translate() + ": " + ex.Message;
            }
        }

        public void Clear()
        {
            // The setter resets state only when the shown text differs, so the fields below are
            // reset explicitly as well.
            InputText = string.Empty;
            OutputText = string.Empty;
            _fullInputText = string.Empty;
            _binaryInputData = null;
            _loadedFileName = string.Empty;
            _isBinaryMode = false;
            _lastDecodedBytes = null;
            IsContentTrimmed = false;
        }
    }
}
