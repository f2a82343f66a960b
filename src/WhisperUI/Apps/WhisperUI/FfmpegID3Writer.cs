/*
 * Runs ffmpeg to copy an audio file's first stream, optionally adding a cover image as a second
 * input, and to write ID3v2.3 metadata tags. The output goes beside the source, with .flac
 * replaced by .m4a. The process runs through CliWrap with its output captured, and a non-zero exit
 * code becomes an exception carrying ffmpeg's error text.
 */
using dalnefen.Toolkit14;
using CliWrap;
using DORTAREL.Toolkit.Std;
using Windows.Storage;
using System.Text;

namespace WhisperUI.Apps.WhisperUI {
    public class FfmpegID3Writer : ID3Writer {
        public async Task UpdateID3Async(StorageFile file, string artworkUrl, string title, string album, string trackNumber, string year, string[] performers, string[] genres) {

            // FFMPEG

            var stdOutBuffer = new StringBuilder();
            var stdErrBuffer = new StringBuilder();
            List<string> args = new List<string>();


            args.Add("-i");
            args.Add(file.Path);


            if (artworkUrl.IsNotEmptyItems()) {
                args.Add("-i");
                args.Add(artworkUrl);
            }

            // The map 0:0 takes only the first stream of the audio input, and 1:0 adds the first
            // stream of the artwork input; -c copy keeps both without re-encoding.
            args.Add("-map");
            args.Add("0:0");
            if (artworkUrl.IsNotEmptyItems()) {
                args.Add("-map");
                args.Add("1:0");
            }
            args.Add("-c");
            args.Add("copy");

            args.Add("-id3v2_version");
            args.Add("3");

            args.Add("-metadata");
            args.Add("title=" + title);


            if (trackNumber.IsNotEmptyItems()) {
                args.Add("-metadata");
                args.Add("track=" + trackNumber);
            }

            if (album.IsNotEmptyItems()) {
                args.Add("-metadata");
                args.Add("album=" + album);
            }

            if (year.IsNotEmptyItems()) {
                args.Add("-metadata");
                args.Add("date=" + year);
            }

            // Several values are joined with slashes, e.g. performers ["A", "B"] give artist=A/B.
            if (performers != null && performers.Length > 0) {
                args.Add("-metadata");
                args.Add("artist=" + string.Join("/", performers));
            }

            if (genres != null && genres.Length > 0) {
                args.Add("-metadata");
                args.Add("genre=" + string.Join("/", genres));
            }

            // Output path, e.g. C:\m\song.flac becomes C:\m\song.m4a.
            args.Add(file.Path.Replace(".flac", ".m4a"));

            // With validation off, CliWrap returns the result instead of throwing, so the
            // exit-code check below can raise ffmpeg's own stderr text.
            var result = await Cli.Wrap(YtDlpItemViewModel.ffmpeg)
                    .WithArguments(args)
                    .WithStandardOutputPipe(PipeTarget.ToStringBuilder(stdOutBuffer))
                    .WithStandardErrorPipe(PipeTarget.ToStringBuilder(stdErrBuffer))
                    .WithValidation(CommandResultValidation.None)
                    .ExecuteAsync();


            if (result.ExitCode != 0) {
                throw new InvalidOperationException(stdErrBuffer.ToString());
            }


        }

    }

}
