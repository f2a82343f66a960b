/*
 * Runs an external podcast downloader executable through CliWrap for one YtDlpParam.
 * CheckDownloadAsync runs it with "--list json --url" and, when standard output holds a non-empty
 * JSON array, stores the parsed episodes on the parameter. NewDownloadAsync always runs that check
 * first. When console display is off, it then builds an argument list from AppGlobalSettings and
 * streams standard output line by line into a YtDlpItemViewModel, turning progress messages into
 * property-change notifications. Standard error from either run goes to DisplayErrorMessageAsync,
 * which drops warning-only text and otherwise shows the error with the command arguments in a
 * dialog.
 */
using CliWrap;
using CliWrap.EventStream;
using Microsoft.Windows.AppLifecycle;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using WinRT;

namespace WhisperUI
{
    public class PodcastDlDownloader : IYtDlpDownloader
    {
        /// <summary>
        /// Lists the episodes behind parameter.Url without downloading them. Every exception is
        /// swallowed, so on failure, empty output or non-array JSON, parameter.Episodes keeps its
        /// previous value.
        /// </summary>
        public async Task CheckDownloadAsync(YtDlpParam parameter)
        {
            var log = IOC.Container.GetInstance<dalnefen.Toolkit14.ICustomEvent>();
            var dics = new Dictionary<string, string>();
            try
            {
                var DownloadLocation = await AppGlobalSettings.GetDownloadLocationAsync();

                StringBuilder stdOutBuffer = new StringBuilder();
                StringBuilder stdErrBuffer = new StringBuilder();
                var taskID = Guid.NewGuid().ToString().GetStringStableHashCode();
                var argumentsBuilder = new List<string>();
                argumentsBuilder.Add("--list");
                argumentsBuilder.Add("json");
                argumentsBuilder.Add("--url");
                argumentsBuilder.Add(parameter.Url);

                try
                {
                    // With validation set to None, a non-zero exit code does not throw.
                    // Cancellation exceptions are caught so that whatever output was buffered is
                    // still inspected below. Both pipes decode with parameter.Encoding, or
                    // Console.OutputEncoding when that is null.
                    await Cli.Wrap(NativeResource.PodcastDlExe)
                  .WithArguments(argumentsBuilder)
                  .WithWorkingDirectory(DownloadLocation)
                  .WithStandardOutputPipe(PipeTarget.ToStringBuilder(stdOutBuffer, parameter.Encoding ?? Console.OutputEncoding))
                  .WithStandardErrorPipe(PipeTarget.ToStringBuilder(stdErrBuffer, parameter.Encoding ?? Console.OutputEncoding))
                  .WithValidation(CommandResultValidation.None)
                  .ExecuteAsync();
                }
                catch (TaskCanceledException)
                { }
                catch (OperationCanceledException)
                { }



                var outputString = stdOutBuffer.ToString();
                string errorString = stdErrBuffer.ToString();

                //获取视频信息
                if (outputString.IsNotEmptyItems())
                {
                    // The loose JArray parse acts as a gate: null output, non-array JSON or an
                    // empty array skips the typed deserialization and leaves Episodes unchanged.
                    var peis = outputString.TryFromJSONObject<JArray>();
                    if (peis != null && peis.Count > 0)
                    {
                        var filterChannel = outputString.FromJSONObject<PodcastEpisodeListItem[]>();
                        parameter.Episodes = filterChannel;
                    }
                }
                // Any standard error text is passed on; the helper decides whether warning-only
                // output is worth a dialog.
                if (errorString.IsNotEmptyItems() && errorString.IsNotEmptyItems())
                {
                    await DisplayErrorMessageAsync(parameter, errorString, argumentsBuilder);
                }


            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs whether or not the listing succeeded.
                log.TrackEvent("CheckDownload", dics);
            }
        }

        /// <summary>
        /// The listing runs to completion first, so Episodes may be filled and an error dialog
        /// shown before any download starts. Only the DisplayConsole == false branch runs the
        /// download; otherwise only the check and the logging happen. Only cancellation exceptions
        /// are caught here, so other exceptions propagate after the finally block logs.
        /// </summary>
        public async Task NewDownloadAsync(YtDlpParam parameter)
        {
            await CheckDownloadAsync(parameter);
            var log = IOC.Container.GetInstance<dalnefen.Toolkit14.ICustomEvent>();
            var dics = new Dictionary<string, string>();

            try
            {
                var DownloadLocation = await AppGlobalSettings.GetDownloadLocationAsync();

                if (parameter.DisplayConsole == false)
                {
                    StringBuilder stdOutBuffer = new StringBuilder();
                    StringBuilder stdErrBuffer = new StringBuilder();
                    // A stable hash of a fresh Guid gives the item its session id.
                    var taskID = Guid.NewGuid().ToString().GetStringStableHashCode().ToString();

                    // The item owns its own CancellationTokenSource; cancelling it is how a caller
                    // stops this download.
                    var item = new YtDlpItemViewModel()
                    {
                        SessionID = taskID,
                        Folder = DownloadLocation,
                        CancellationToken = new CancellationTokenSource(),
                        Source = parameter.Source
                    };

                    // Options are added only when the matching setting is non-empty or above its
                    // threshold. For example, Threads = 4 and Attempts = 3 add "--threads 4
                    // --attempts 3", while Threads = 1 adds nothing.
                    var argumentsBuilder = new List<string>();
                    if (parameter.WriteInfoJSON == true)
                    {
                        argumentsBuilder.Add("--include-meta");
                        argumentsBuilder.Add("--include-episode-meta");
                    }
                    if (AppGlobalSettings.PodcastDlEpisodeTemplate.IsNotEmptyItems())
                    {
                        argumentsBuilder.Add("--episode-template");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlEpisodeTemplate);
                    }
                    if (AppGlobalSettings.PodcastDlArchive.IsNotEmptyItems())
                    {
                        argumentsBuilder.Add("--archive");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlArchive);
                    }
                    if (AppGlobalSettings.PodcastDlReverse)
                    {
                        argumentsBuilder.Add("--reverse");
                    }
                    if (AppGlobalSettings.PodcastDlOverride)
                    {
                        argumentsBuilder.Add("--override");
                    }
                    if (AppGlobalSettings.PodcastDlThreads > 1)
                    {
                        argumentsBuilder.Add("--threads");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlThreads.ToString());
                    }
                    if (AppGlobalSettings.PodcastDlAttempts > 0)
                    {
                        argumentsBuilder.Add("--attempts");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlAttempts.ToString());
                    }
                    if (AppGlobalSettings.PodcastDlOffset > 0)
                    {
                        argumentsBuilder.Add("--offset");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlOffset.ToString());
                    }
                    // While a debugger is attached, the run is capped at 10 episodes and
                    // PodcastDlLimit is ignored.
                    if (Debugger.IsAttached)
                    {
                        argumentsBuilder.Add("--limit");
                        argumentsBuilder.Add("10");
                    }
                    else
                    {
                        if (AppGlobalSettings.PodcastDlLimit > 0)
                        {
                            argumentsBuilder.Add("--limit");
                            argumentsBuilder.Add(AppGlobalSettings.PodcastDlLimit.ToString());
                        }
                    }
                    if (AppGlobalSettings.PodcastDlAfter.IsNotEmptyItems())
                    {
                        argumentsBuilder.Add("--after");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlAfter);
                    }
                    if (AppGlobalSettings.PodcastDlBefore.IsNotEmptyItems())
                    {
                        argumentsBuilder.Add("--before");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlBefore);
                    }
                    if (AppGlobalSettings.PodcastDlEpisodeRegex.IsNotEmptyItems())
                    {
                        argumentsBuilder.Add("--episode-regex");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlEpisodeRegex);
                    }
                    if (AppGlobalSettings.PodcastDlEpisodeSourceOrder.IsNotEmptyItems())
                    {
                        argumentsBuilder.Add("--episode-source-order");
                        argumentsBuilder.Add(AppGlobalSettings.PodcastDlEpisodeSourceOrder);
                    }
                    // The URL is always appended last, after all optional flags.
                    argumentsBuilder.Add("--url");
                    argumentsBuilder.Add(parameter.Url);


                    try
                    {
                        // ExecuteAsync takes a forceful token and a graceful token. Cancelling the
                        // item's token interrupts the process gracefully, and this registration
                        // then triggers a forced kill 1000 ms later in case the process is still
                        // running.
                        var forceToken = new CancellationTokenSource();
                        item.CancellationToken.Token.Register(() =>
                        {
                            //Force
                            forceToken.CancelAfter(1000);
                        });
                        await Cli.Wrap(NativeResource.PodcastDlExe)
                      .WithArguments(argumentsBuilder)
                      .WithWorkingDirectory(DownloadLocation)
                      .WithStandardOutputPipe(PipeTarget.ToDelegate(async (input, _) =>
                      {
                          // Runs once per output line. Any exception is swallowed so that one bad
                          // line does not stop the pipe.
                          try
                          {
                              stdOutBuffer.AppendLine(input);
                              if (input.IsNotEmptyItems())
                              {
                                  // The first non-empty line becomes FileName, ID and PlaylistID.
                                  // Once PlaylistID is set, Callback fires only for this first
                                  // line.
                                  if (item.PlaylistID.IsEmptyItems())
                                  {
                                      item.FileName = input;
                                      item.ID = input;
                                      item.PlaylistID = input;
                                      item.RaisePropertyChanged("PlaylistID");
                                      parameter.Callback?.Invoke(item);
                                  }
                                  // Every non-empty line replaces Status, so the UI always shows
                                  // the latest message.
                                  item.Status = input;
                                  item.RaisePropertyChanged("Status");
                                  // Starts a background poller without awaiting it, so the output
                                  // reader is not blocked. The poller checks once a second for 30
                                  // seconds. Once item.FullPath is non-empty, it scans *.meta.json
                                  // files, shortest path first, and takes the first one whose
                                  // "feedUrl" is non-empty as InfoFile.
                                  if (input.StartsWith("Saving podcast metadata") && item.InfoFile.IsEmptyItems())
                                  {

                                      Task.Run(async () =>
                                      {
                                          for (var i = 0; i < 30; i++)
                                          {
                                              await Task.Delay(1000);
                                              if (item.FullPath.IsNotEmptyItems())
                                              {
                                                  var jsonFiles = Directory.GetFiles(item.FullPath, "*.meta.json").OrderBy(q => q.Length);
                                                  foreach (var jsonFile in jsonFiles)
                                                  {
                                                      var jsonContent = File.ReadAllText(jsonFile);
                                                      var jsonObj = jsonContent.FromJObject();
                                                      var feedUrl = jsonObj.GetStringValue("feedUrl");
                                                      if (feedUrl.IsNotEmptyItems())
                                                      {
                                                          item.InfoFile = jsonFile;
                                                          item.RaisePropertyChanged("InfoFile");
                                                          break;
                                                      }
                                                  }
                                              }
                                          }
                                      });

                                  }
                                  {
                                      // For "Starting download of 12 episodes", group 2 is "12",
                                      // so PlaylistTotalCount becomes 12 and the tag reads "0/12"
                                      // while the index is still 0. A value that AsDouble returns
                                      // as null becomes 0.
                                      var pattern = "(Starting download of )(\\d+)( episodes)";
                                      Match match = Regex.Match(input, pattern);
                                      if (match.Success)
                                      {

                                          var value = match.Groups[2].Value;
                                          item.PlaylistTotalCount = (int)(value.AsDouble() ?? 0);
                                          item.RaisePropertyChanged("PlaylistTotalCount");
                                          item.Tags["PlaylistStatus"] = $"{item.PlaylistCurrentIndex}/{item.PlaylistTotalCount}";
                                          item.RaisePropertyChanged("TagValues");
                                      }

                                      //Successfully downloaded 6 episodes

                                      {
                                          // For "Successfully downloaded 6 episodes", the index is
                                          // set to 6 and the item is marked finished at 100%
                                          // progress, whatever the earlier per-episode count was.
                                          var pattern2 = "(Successfully downloaded )(\\d+)( episodes)";
                                          Match match2 = Regex.Match(input, pattern2);
                                          if (match2.Success)
                                          {

                                              var value = match2.Groups[2].Value;
                                              item.PlaylistCurrentIndex = (int)(value.AsDouble() ?? 0);
                                              item.RaisePropertyChanged("PlaylistCurrentIndex");
                                              item.Tags["PlaylistStatus"] = $"{item.PlaylistCurrentIndex}/{item.PlaylistTotalCount}";
                                              item.RaisePropertyChanged("TagValues");
                                              item.ProgressValue = 100;
                                              item.BytesPerSeconds = 0;
                                              item.Finished = true;
                                              item.Status = input;
                                              item.RaisePropertyChanged("Finished");
                                              item.RaisePropertyChanged("ProgressValue");
                                              item.RaisePropertyChanged("Status");
                                          }
                                      }
                                  }


                                  {
                                      {
                                          // Episodes are counted only after the total is known,
                                          // which also keeps the division below from using zero.
                                          // Each line ending in "Skipping..." or "Download
                                          // complete!" adds one; with a total of 12, three such
                                          // lines give 3 / 12 * 100 = 25% progress.
                                          if (item.PlaylistTotalCount > 0)
                                          {
                                              if (input.EndsWith("Download exists locally. Skipping...") || input.EndsWith("Download complete!"))
                                              {
                                                  item.PlaylistCurrentIndex++;
                                                  item.RaisePropertyChanged("PlaylistTotalCount");
                                                  var perValue = (double)item.PlaylistCurrentIndex / item.PlaylistTotalCount;
                                                  item.ProgressValue = perValue * 100;
                                                  item.RaisePropertyChanged("ProgressValue");
                                                  item.Tags["PlaylistStatus"] = $"{item.PlaylistCurrentIndex}/{item.PlaylistTotalCount}";
                                                  item.RaisePropertyChanged("TagValues");
                                              }
                                          }
                                      }
                                  }

                              }
                          }
                          catch (Exception)
                          {
                          }
                      }, parameter.Encoding ?? Console.OutputEncoding))
                      .WithStandardErrorPipe(PipeTarget.ToDelegate(async (input, _) =>
                      {
                          // Standard error is only collected here; it is shown once after the
                          // process exits.
                          stdErrBuffer.AppendLine(input);
                          await Task.CompletedTask;
                      }, parameter.Encoding ?? Console.OutputEncoding))
                      .WithValidation(CommandResultValidation.None)
                      .ExecuteAsync(forceToken.Token, item.CancellationToken.Token);

                        // This is reached after any exit code, so Finished is set even when an
                        // error dialog was shown.
                        item.Message = stdOutBuffer.ToString();
                        item.Error = stdErrBuffer.ToString();
                        if (item.Error.IsNotEmptyItems())
                        {
                            await PodcastDlDownloader.DisplayErrorMessageAsync(parameter ,item.Error, argumentsBuilder);
                        }
                        item.BytesPerSeconds = 0;
                        item.Finished = true;
                        item.RaisePropertyChanged("Finished");
                        item.RaisePropertyChanged("HasFile");
                        item.RaisePropertyChanged("DisplayMessage");
                    }
                    catch (TaskCanceledException)
                    {
                        // On cancellation the item is marked Cancelled rather than Finished, and
                        // Message and Error stay unfilled.
                        item.Cancelled = true;
                        item.RaisePropertyChanged("Cancelled");
                    }
                    catch (OperationCanceledException)
                    {
                        item.Cancelled = true;
                        item.RaisePropertyChanged("Cancelled");
                    }
                }



            }
            finally
            {
                // Logged on success, cancellation or an exception that propagates.
                log.TrackEvent("NewDownload", dics);
            }
        }

        /// <summary>
        /// Text that starts with "WARNING" is stripped of warnings first, and if nothing remains no
        /// dialog appears. Error text that starts with anything else is shown as is, with any
        /// warnings still in it. The dialog body is the error, a blank line, then the arguments
        /// joined by single spaces without quoting.
        /// </summary>
        public static async Task DisplayErrorMessageAsync(YtDlpParam parameter, string error, List<string> arguments)
        {
            if (error.IsNotEmptyItems() && error.StartsWith("WARNING"))
            {
                error = YtDlpDownloader.WithoutWarnings(error);
                if (error.IsEmptyItems())
                {
                    return;
                }
            }
            var sb = new StringBuilder();
            sb.AppendLine(error);
            sb.AppendLine();
            sb.AppendLine(string.Join(' ', arguments));
            await parameter.Source.DisplayDialogAsync(Extension.Translate("Error_Title"), sb.ToString());

        }


    }
}
