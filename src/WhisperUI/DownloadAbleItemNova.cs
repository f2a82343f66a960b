/*
 * Copies a stream of known length to a target stream in the background while publishing progress,
 * status, speed and time-left text for binding. The constructor takes factories for both streams
 * plus the expected byte count. Start or Retry runs CopyStream on the thread pool, which opens the
 * streams and copies 32 KiB chunks while honouring IsPaused and Cancel. It limits UI refreshes to
 * about once a second. Each run ends with the streams disposed, Downloading false and IsCompleted
 * true, and any failure is left in Error.
 */
using Humanizer.Bytes;
using Humanizer;
using Humanizer.Localisation;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.Serialization;

namespace WhisperUI;

    public class DownloadAbleItemNova : INotifyPropertyChanged,IDownloadAbleItemNova
    {
        /// <summary>
        /// This is the fraction from 0 to 1 of the expected bytes written so far; Progress shows it
        /// times 100.
        /// </summary>
        double currentPercent;
        double lastPercent;
        public string DisplayName 
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                GenericRaisePropertyChanged(nameof(DisplayName));
            }
        }
        public int ID { get; set; }
        public string FilePath { get; set; }
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                GenericRaisePropertyChanged(nameof(Status));
            }
        }
        public Exception Error { get; set; }
        /// <summary>
        /// Returns the expected byte count given to the constructor. CopyStream requires the source
        /// to deliver exactly this many bytes.
        /// </summary>
        public ulong Size { get
        {
            return _size;
        }
        }


        string _title;
        string _status;
        /// <summary>
        /// Both factories are invoked again on each run, so a retry reopens the streams and copies
        /// from the first byte.
        /// </summary>
        Func<Task<Stream>> _source;
        Func<Task<(Stream, Action)>> _target;
       
        ulong _size;
        bool _Downloading;
        bool _isCompleted;
        double _progress;

        /// <summary>
        /// The cleanup action comes from the target factory. It stays null until the first run has
        /// opened its output, so TryCancel does nothing before then.
        /// </summary>
        Action _delete;
        /// <summary>
        /// Holds the time of the last progress refresh. CopyStream compares against it so that the
        /// UI is updated only after more than one second has passed.
        /// </summary>
        DateTime _lastUpdate;

        public DownloadAbleItemNova(Func<Task<Stream>> input, Func<Task<(Stream, Action)>> output, ulong size)
        {
            _source = input;
            _target = output;
            _size = size;
        }
        /// <summary>
        /// 开始下载
        /// </summary>
        public void Start()
        {
            Downloading = true;
            // CopyStream is async void and catches its own failures. The started task finishes at
            // CopyStream's first await, not when copying ends.
            Task.Run(() => { CopyStream(); });

        }
        /// <summary>
        /// Does nothing unless the previous run stored an Error. Otherwise it clears the error and
        /// completion flags and starts a fresh copy.
        /// </summary>
        public void Retry()
        {
            if (Error == null)
            {
                return;
            }
            Error = null;
            Downloading = true;
            IsCompleted = false;
            Task.Run(() => { CopyStream(); });
        }

        /// <summary>
        /// Only runs the target's cleanup action, ignoring any exception; it does not set Cancel,
        /// so a running loop is not stopped by this call.
        /// </summary>
        public void TryCancel()
        {
            try
            {
                _delete?.Invoke();
            }
            catch (Exception)
            {
            }
        }
        public bool Downloading
        {
            get
            {
                return _Downloading;
            }
            set
            {
                _Downloading = value;
                GenericRaisePropertyChanged(nameof(Downloading));
            }
        }

        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
            set
            {
                _isCompleted = value;
                GenericRaisePropertyChanged(nameof(IsCompleted));
            }
        }

        public double Progress
        {
            get
            {
                // For example, with an expected size of 0 and an empty source, currentPercent is
                // 0/0, which is NaN, and this getter reports 0.
                if ((double.IsNaN(_progress) || double.IsInfinity(_progress)))
                {
                    return 0;
                }
                else
                {
                    return _progress;
                }
            }
            set
            {
                _progress = value;
                GenericRaisePropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// The copy loop checks this at the top of each pass. When it is true, the next pass throws
        /// an exception carrying the translated "WM_Canceled" text, which ends up in Error and
        /// Status.
        /// </summary>
        public bool Cancel { get; set; }
        bool _isPaused;
        public bool IsPaused 
        { get
            {
                return _isPaused;
            }
            // Pausing clears Downloading and shows the translated paused text. Resuming sets
            // Downloading again, and the status text is replaced at the next progress refresh.
            set
            {
                _isPaused = value;
                if (value)
                {
                Downloading = false;
                    Status = Extension.Translate("WM_Paused");
                }
                else
                {
                    Downloading = true;
                }
                GenericRaisePropertyChanged(nameof(IsPaused));
            }
        }
        public async void CopyStream()
        {
            _lastUpdate = DateTime.Now;
            // Each read takes at most 0x8000 = 32768 bytes.
            var buffer = new byte[0x8000];
            // remainSize counts the bytes still allowed to be written. size is a local copy that
            // the UI lambdas capture for their totals.
            var remainSize = _size;
            var size = _size;
            lastPercent = -0.02;
            Stream output = null;
            Stream input = null;
            try
            {
                input = await _source?.Invoke();
                var result = await _target?.Invoke();
                output = result.Item1;
                _delete = result.Item2;
                // The initial status uses MB when the total exceeds 1024 KiB, or 1048576 bytes, so
                // 5242880 bytes shows "5.0 MB" and 524288 bytes shows "512.0 kB".
                IOC.RunAtUI(() =>
                {
                    Progress = currentPercent * 100;
                    double sizeNow = size - remainSize;
                    double sizeAll = size;
                    Status = $"{sizeNow} / {sizeAll}";

                    if (sizeAll / 1024.0 > 1024)
                    {
                        Status = $"{Extension.Translate("Downloading")} {(sizeAll / 1024.0 / 1024.0).ToString("0.0")} MB";
                    }
                    else
                    {
                        Status = $"{Extension.Translate("Downloading")} {(sizeAll / 1024.0).ToString("0.0")} kB";
                    }

                });
                // readed counts the bytes read since the last refresh and serves as the rate,
                // while readedTotal counts every byte read, including any beyond the expected
                // size.
                long readed = 0;
                ulong readedTotal = 0;
                int read;
                while (true)
                {
                    // While paused, the loop waits in one-second steps without reading, so the
                    // streams stay open.
                    if (_isPaused)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(1));
                        continue;
                    }
                    if (Cancel)
                    {
                        throw new DownloadAbleItemNova.DownloadAbleItemException(Extension.Translate("WM_Canceled"));
                    }
                    read = input.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        break;
                    }
                    readedTotal += (ulong)read;
                    readed += read;
                    // Writes stop at the expected size. For 100000 bytes, three full chunks leave
                    // 1696. A final read of 1696 is written and ends the loop, while a larger read
                    // writes only 1696 bytes and then fails the size check below.
                    if (remainSize > (ulong)read)
                    {
                        output.Write(buffer, 0, read);
                        remainSize -= (ulong)read;
                    }
                    else
                    {
                        output.Write(buffer, 0, (int)remainSize);
                        remainSize = 0;
                        break;
                    }
                    currentPercent = (double)(size - remainSize) / size;
                    if ((DateTime.Now - _lastUpdate).TotalSeconds > 1)
                    {
                        // This estimates the seconds left as the remaining bytes divided by the
                        // bytes read in the last interval of about a second, so 10 MB remaining at
                        // 2 MB gives 5 seconds.
                        var secToDone = remainSize / (double)readed;
                        var speed = readed;
                        readed = 0;
                        _lastUpdate = DateTime.Now;
                        IOC.RunAtUI(() =>
                        {
                            try
                            {
                                // A refresh queued just before a pause is dropped, so the paused
                                // text stays visible.
                                if (IsPaused)
                                {
                                    return;
                                }
                                Progress = currentPercent * 100;
                                var percent = Progress.ToString("0.00")+" %";
                                // The status line shows bytes done out of the total, the
                                // percentage, the rate per second, and the time left, humanized in
                                // up to five units from weeks down to seconds.
                                Status = $"{Extension.Translate("Downloading")}...          {ByteSize.FromBytes(size - remainSize).Humanize("#.##")} / {ByteSize.FromBytes(size).Humanize("#.##")}     {percent}    {ByteSize.FromBytes(speed).Per(TimeSpan.FromSeconds(1)).Humanize("#.##")}         {Extension.Translate("WM_ExpectedCompletion")}: {TimeSpan.FromSeconds(secToDone).Humanize(5, true, CultureInfo.CurrentUICulture, TimeUnit.Week, TimeUnit.Second)}";
                            }
                            catch (Exception)
                            {
                            }
                        });
                        lastPercent = currentPercent;
                    }

                }
                // Fails when the source ended short, or when a read went past the expected size.
                if (readedTotal != _size)
                {
                    throw new DownloadAbleItemNova.DownloadAbleItemException(Extension.Translate("WM_DownloadSizeInvalid"));
                }
                currentPercent = (double)(_size - remainSize) / _size;
                IOC.RunAtUI(() =>
                {
                    try
                    {

                        Progress = currentPercent * 100;
                        double sizeNow = size - remainSize;
                        double sizeAll = size;
                        Status = $"{sizeNow} / {sizeAll}";

                        if (sizeAll / 1024.0 > 1024)
                        {
                            Status = $"{Extension.Translate("WM_DownloadCompleted")} {(sizeAll / 1024.0 / 1024.0).ToString("0.0")} MB";
                        }
                        else
                        {
                            Status = $"{Extension.Translate("WM_DownloadCompleted")} {(sizeAll / 1024.0).ToString("0.0")} kB";
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
            }
            catch (Exception ex)
            {
                // Cancel, size mismatch and stream failures all land here, and the exception
                // message becomes the visible status.
                Error = ex;
                Status = ex.Message;
            }
            finally
            {

                // Completion is flagged even after an error or a cancel, so callers must also
                // check Error to tell success from failure.
                output?.Flush();
                output?.Dispose();
                input?.Dispose();
                Downloading = false;
                IsCompleted = true;
            }
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each notification is handed to IOC.RunAtUI, so setters may be called from the copy's
        /// background thread.
        /// </summary>
        public async void GenericRaisePropertyChanged(string propertyName)
        {
            IOC.RunAtUI(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
        }
        #endregion

        /// <summary>
        /// This exception is thrown for a cancel and for a size mismatch, and its message is
        /// already translated.
        /// </summary>
        public class DownloadAbleItemException : Exception
        {
            public DownloadAbleItemException()
            {
            }

            public DownloadAbleItemException(string? message) : base(message)
            {
            }

            public DownloadAbleItemException(string? message, Exception? innerException) : base(message, innerException)
            {
            }

            protected DownloadAbleItemException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
        }
    }
