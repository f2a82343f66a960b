/*
 * Reads and writes audio tags on a StorageFile through TagLib, which parses a .NET stream wrapped
 * around the WinRT random-access stream. Two checks report whether a file lacks a title, artwork
 * or track number. Two writers then set cover art, text fields, performers, genres or the track
 * number and save the result back through the same read-write stream. Artwork is looked up by URL
 * in a per-instance dictionary before any download happens. A nested converter truncates long
 * strings and also shortens performer names. The file also declares a voice-clone record and a
 * list-item view model whose commands raise events.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using DORTAREL.Toolkit.Std;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;
using System.IO;

namespace WhisperUI;
public class TaglibID3Writer : ID3Writer
{
    /// <summary>
    /// Returns true when the title is null or empty, or when the tag has no pictures. Any exception
    /// while reading is swallowed, so an unreadable file reports false.
    /// </summary>
    public async Task<bool> NeedWriteID3Async(StorageFile file)
    {
        try
        {
            var music = await file.Properties.GetMusicPropertiesAsync();
            if (string.IsNullOrEmpty(music?.Title))
            {
                return true;
            }
            
            // The file name is passed so TagLib can choose the tag format from its extension. The
            // stream is opened read-only because this method only inspects the tag.
            using (IRandomAccessStream backgroundStream = await file.OpenAsync(FileAccessMode.Read))
            using (var inputStream = backgroundStream.AsStream())
            using (var tagFile = TagLib.File.Create(new TagLib.StreamFileAbstraction(file.Name, inputStream, null)))
            {
                if (tagFile.Tag.Pictures.Length == 0)
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {

        }
        return false;
    }

    /// <summary>
    /// Returns false only when the stored track number is 0. If reading the properties throws, the
    /// method falls through and returns true.
    /// </summary>
    public async Task<bool> HasID3TrackNumberAsync(StorageFile file)
    {
        try
        {
            var music = await file.Properties.GetMusicPropertiesAsync();
            if (music.TrackNumber == 0)
            {
                return false;
            }
        }
        catch (Exception ex)
        {

        }
        return true;
    }
    private StringLengthConverter stringLengthConverter = new StringLengthConverter();
    /// <summary>
    /// Only non-empty fields overwrite existing values. Genres are always assigned, even when the
    /// array is empty. Track and year are parsed with AsDouble and cast to uint, which drops any
    /// fraction, so "3.9" is stored as 3.
    /// </summary>
    public async Task UpdateID3Async(StorageFile file, string artworkUrl, string? title, string? album, string? trackNumber, string? year, string[]? performers, string[] genres)
    {
        // A null result means the URL is not cached. If the download fails, stream stays null and
        // the existing pictures are left untouched.
        MemoryStream stream = _cached.TryGetValue(artworkUrl);
        if (stream is null)
        {
            try
            {
                HttpClient client = new HttpClient();
                var stream2 = await client.GetStreamAsync(artworkUrl);
                MemoryStream streamMeo = new MemoryStream();
                await stream2.CopyToAsync(streamMeo);
                stream = streamMeo;
            }
            catch (Exception)
            {
            }
        }
        // CopyToAsync leaves the position at the end, so it is reset here before
        // ByteVector.FromStream reads the data.
        if (stream?.CanSeek == true)
        {
            stream.Position = 0;
        }
       
        using (IRandomAccessStream backgroundStream = await file.OpenAsync(FileAccessMode.ReadWrite))
        using (var inputStream = backgroundStream.AsStream())
        using (var tagFile = TagLib.File.Create(new TagLib.StreamFileAbstraction(file.Name, inputStream, null)))
        {
            if (stream is not null)
            {
                TagLib.Id3v2.AttachedPictureFrame albumCoverFrame = new TagLib.Id3v2.AttachedPictureFrame();
                albumCoverFrame.TextEncoding = TagLib.StringType.Latin1;
                albumCoverFrame.MimeType = "image/jpeg";
                albumCoverFrame.Type = TagLib.PictureType.FrontCover;
                albumCoverFrame.Data = TagLib.ByteVector.FromStream(stream);
                // Replaces every existing picture with this single front cover, which is always
                // labelled JPEG whatever the downloaded bytes are.
                tagFile.Tag.Pictures = [albumCoverFrame];
            }
            if (title.IsNotEmptyItems())
            {
                tagFile.Tag.Title = title;
            }
            if (album.IsNotEmptyItems())
            {
                tagFile.Tag.Album = album;
            }
            if (trackNumber.IsNotEmptyItems() && trackNumber?.AsDouble() is double tn)
            {
                tagFile.Tag.Track = (uint)tn;
            }
            if (year.IsNotEmptyItems() && year?.AsDouble() is double y)
            {
                tagFile.Tag.Year = (uint)y;
            }
            if (performers.IsNotEmptyItems())
            {
                // Each name longer than 50 characters is cut to 50 and gets "..." appended, so a
                // 60-character name becomes 53 characters. The same array is written as both
                // performers and album artists.
                performers = performers.Select(c => stringLengthConverter.Convert(c,null,"50", null).ToString()).ToArray();
                tagFile.Tag.Performers = performers;
                tagFile.Tag.AlbumArtists = performers;
            }
            tagFile.Tag.Genres = genres;
            // Save must run while the read-write stream is still open, because the using blocks
            // dispose it right after.
            tagFile.Save();
        }
    }

    /// <summary>
    /// Sets the track number only when one is given. Save is still called when it is null.
    /// </summary>
    public async Task UpdateID3Async(StorageFile file, uint? trackNumber)
    {
        using (IRandomAccessStream backgroundStream = await file.OpenAsync(FileAccessMode.ReadWrite))
        using (var inputStream = backgroundStream.AsStream())
        using (var tagFile = TagLib.File.Create(new TagLib.StreamFileAbstraction(file.Name, inputStream, null)))
        {
            if (trackNumber is not null)
            {
                tagFile.Tag.Track = trackNumber.Value;
            }
            
            tagFile.Save();
        }
    }
    /// <summary>
    /// Holds downloaded artwork streams keyed by their URL.
    /// </summary>
    Dictionary<string,MemoryStream> _cached = new Dictionary<string,MemoryStream>();
    public class StringLengthConverter : IValueConverter
    {
        /// <summary>
        /// Truncates only when the parameter parses as an int and the value is a string longer than
        /// that limit. Otherwise the value is returned unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (int.TryParse(parameter.ToString(), out int maxLength))
            {
                if (value is string strValue && strValue.Length > maxLength)
                {
                    return strValue.Substring(0, maxLength) + "...";
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }

}
public record VoiceClone(string source, string target, string project, string home, bool force, string sid, string model, string lang, bool forceCpu, string token, bool remote);
/// <summary>
/// Represents one voice entry. ClickCommand, DeleteCommand and RaiseClicked only raise events, and
/// the owner performs the actual work.
/// </summary>
public class TTSVoiceCloneViewModel : dalnefen.Toolkit14.ViewModelBase
{
    public string Name { get; set; }
    public string Path { get; set; }
    public bool HasPath => Path.IsNotEmptyItems();
    public string Folder { get; set; }
    public string Icon { get; set; } = "Sound.png";
    public SimpleCommand ClickCommand;
    public SimpleCommand DeleteCommand;
    public SpeakerWAV SpeakerWAV { get; set; }

    public TTSVoiceCloneViewModel()
    {
        ClickCommand = new SimpleCommand(async _ =>
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        });
        DeleteCommand = new SimpleCommand(async _ =>
        {
            DeleteClicked?.Invoke(this, EventArgs.Empty);
        });
    }
    public event EventHandler? Clicked;
    public event EventHandler? DeleteClicked;
    public void RaiseClicked()
    {
        Clicked?.Invoke(this, EventArgs.Empty);
    }
    
}
