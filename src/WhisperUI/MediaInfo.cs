/*
 * Builds a sectioned, display-ready summary of a media file from two sources: a probe result held
 * in Info as JSON, and the Windows storage property groups read from Path. When a PropertyChanged
 * event names Info, the handler reads the storage groups into _metadata and then raises a change
 * for Sections. Each read of Sections rebuilds the list. The "format" object comes first, followed
 * by each stream object. Each one is flattened into translated key/value pairs after RemoveKeys
 * filters placeholder values and reformats sizes, rates and durations. Reading Sections also
 * refills AudioTracks and SubtitleTracks and may set Duration, which GetDuration relies on.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Humanizer;
using Humanizer.Bytes;
using Humanizer.Localisation;
using Newtonsoft.Json.Linq;
using Windows.Storage;

namespace WhisperUI;

public class MediaInfoFileItem : ViewModelBase
{
    /// <summary>
    /// Sections built from Windows storage properties. This stays null until the Info change
    /// handler's await completes, and Sections appends it after the probe sections.
    /// </summary>
    private MediaInfoFileItemSection[] _metadata;

    public List<string> Logs { get; } = [];
    /// <summary>
    /// Filled only as a side effect of reading Sections and cleared at the start of every read, so
    /// it reflects the most recent read.
    /// </summary>
    public List<JObject> SubtitleTracks { get; } = [];
    public List<JObject> AudioTracks { get; } = [];

    public MediaInfoFileItem()
    {
        // The storage read runs again on every Info change. Sections is raised only after the
        // await, so a binding that rereads it gets both the probe and storage sections.
        PropertyChanged += async (a, b) =>
        {
            if (b.PropertyName == nameof(Info))
            {
                _metadata = await GetMetadataAsync();
                RaisePropertyChanged(nameof(Sections));
            }
        };
    }

    /// <summary>
    /// Needs Path to name an existing file. Basic properties are always read, music properties only
    /// for audio extensions and video properties only for video extensions. Image and document
    /// properties are tried for any file. Any failure outside GetData leaves whatever sections were
    /// already collected.
    /// </summary>
    public async Task<MediaInfoFileItemSection[]> GetMetadataAsync()
    {
        List<MediaInfoFileItemSection> items = [];
        // Each group goes through its own try/catch, so one failing property group does not stop
        // the others. The result is serialized to JSON and parsed back, so its public properties
        // become first-layer keys.
        async Task GetData(string name, Func<Task<object>> callback)
        {
            try
            {
                var item = new MediaInfoFileItemSection();
                // Builds the resource key from the method name, e.g. "GetMusicPropertiesAsync"
                // becomes "MediaInfoProbe_MusicProperties".
                item.Name = Extension.Translate("MediaInfoProbe_" + name.Replace("Get", string.Empty).Replace("Async", string.Empty));
                // A null result leaves data2 null, AssignFirstLayerProps then throws, and the
                // catch drops the section.
                var data = await callback();
                var data2 = data?.ToJSONString(true, true).FromJObject();
                AssignFirstLayerProps(data2, item);
                if (item.Properties.IsNotEmptyItems())
                {
                    // A section is dropped when every value is empty or "[]". It is also dropped
                    // when every value other than DateTaken is empty, "[]" or "0", e.g. image
                    // properties with only DateTaken set and zero Width and Height.
                    if (item.Properties.All(c => c.Value.IsEmptyItems() || c.Value == "[]"))
                    {
                    }
                    else if (item.Properties.Where(c => c.Key != "DateTaken").All(c => c.Value.IsEmptyItems() || c.Value == "[]" || c.Value == "0"))
                    {
                    }
                    else
                    {
                        items.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        try
        {
            if (Path.IsNotEmptyItems() && File.Exists(Path) )
            {
                var file = await StorageFile.GetFileFromPathAsync(Path);
                if (file != null && GlobalApp.IsAvailable(file))
                {
                    await GetData("GetBasicPropertiesAsync", async () => await file.GetBasicPropertiesAsync());
                    if (file.Properties != null)
                    {
                        // The extension is lowercased before the type checks, e.g. ".MP4" becomes
                        // ".mp4". A file gets both music and video groups if both checks pass.
                        var ss = System.IO.Path.GetExtension(Path)?.ToLower();
                        if (ss.IsAudioType())
                        {
                            await GetData("GetMusicPropertiesAsync", async () => await file.Properties.GetMusicPropertiesAsync());
                        }

                        if (ss.IsVideoType())
                        {
                            await GetData("GetVideoPropertiesAsync", async () => await file.Properties.GetVideoPropertiesAsync());
                        }

                        await GetData("GetImagePropertiesAsync", async () => await file.Properties.GetImagePropertiesAsync());
                        await GetData("GetDocumentPropertiesAsync", async () => await file.Properties.GetDocumentPropertiesAsync());
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return items.ToArray();
    }


    internal class KeyValueItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }


    public JObject Info { get; set; }
    public string Path { get; set; }
    public TimeSpan? Duration { get; set; }

    /// <summary>
    /// Sections is read before Duration is checked. That read runs RemoveKeys, which can fill
    /// Duration from the probe data first.
    /// </summary>
    public TimeSpan GetDuration()
    {
        if (Sections.IsNotEmptyItems())
        {
            if (Duration is null)
            {
                return TimeSpan.Zero;
            }

            return Duration.GetValueOrDefault();
        }

        return TimeSpan.Zero;
    }

    /// <summary>
    /// Takes the first "Width" and "Height" keys across all sections in order, matching the
    /// translated keys case-sensitively. A missing key or unparsable value ends in the catch and
    /// returns (0, 0).
    /// </summary>
    public (int width, int height) GetWidthHeight()
    {
        var s = Sections;
        if (s.IsNotEmptyItems())
        {
            try
            {
                var width = s.SelectMany(c => c.Properties).FirstOrDefault(c => c.Key == "Width").Value.AsDouble();
                var height = s.SelectMany(c => c.Properties).FirstOrDefault(c => c.Key == "Height").Value.AsDouble();
                return ((int)width.Value, (int)height.Value);
            }
            catch (Exception)
            {
            }
        }

        return (0, 0);
    }

    /// <summary>
    /// Looks up the lowercased key, e.g. "bit_rate" uses "MediaInfoProbe_bit_rate". If Translate
    /// returns the lookup string itself, the original key is kept unchanged.
    /// </summary>
    private string TryTranslate(string key)
    {
        var prefix = "MediaInfoProbe_" + key?.ToLowerInvariant();
        var result = prefix.Translate();
        if (result == prefix) return key;
        return result;
    }

    /// <summary>
    /// Keys never shown as plain rows. Tags and disposition are displayed separately by
    /// AssignTagsArray and AssignDispositionArray.
    /// </summary>
    private static readonly string[] removeKeys = "tags,disposition,start_pts,r_frame_rate,codec_tag_string,coded_width,coded_height,refs,nal_length_size,nb_programs,nb_stream_groups,duration_ts,codec_tag,film_grain,has_b_frames".Split(',');


    private void RemoveKeys(List<KeyValueItem> dics)
    {
        if (dics.IsNotEmptyItems())
        {
            foreach (var item in removeKeys)
            {
                var s = dics.FirstOrDefault(c => c.Key == item);
                if (s != null)
                {
                    dics.Remove(s);
                }
            }

            // Removes placeholder values one at a time until none remain, since FirstOrDefault
            // finds only one per pass.
            while (true)
            {
                var s = dics.FirstOrDefault(c => c.Value == "[0][0][0][0]" || c.Value == "0x1" || c.Value == "[]");
                if (s != null)
                {
                    dics.Remove(s);
                }
                else
                {
                    break;
                }
            }

            var number_of_bytes = dics.FirstOrDefault(c => c.Key == "NUMBER_OF_BYTES");
            if (number_of_bytes != null)
            {
                // A value AsDouble cannot read becomes 0, and the original text is left as is.
                var size = number_of_bytes?.Value.AsDouble() ?? 0;
                if (size > 0)
                {
                    // Humanizer uses 1024-based units, e.g. 1536 becomes "1.5 KB".
                    number_of_bytes.Value = ByteSize.FromBytes(size).Humanize("#.##");
                }
            }

            var size2 = dics.FirstOrDefault(c => c.Key == "size");
            if (size2 != null)
            {
                var size = size2?.Value.AsDouble() ?? 0;
                if (size > 0)
                {
                    size2.Value = ByteSize.FromBytes(size).Humanize("#.##");
                }
            }

            var bit_rate = dics.FirstOrDefault(c => c.Key == "bit_rate");
            if (bit_rate != null)
            {
                var size = bit_rate?.Value.AsDouble() ?? 0;
                if (size > 0)
                {
                    // The rate is in bits per second, so it is divided by 8 to get bytes. For
                    // example, 128000 becomes 16000 bytes/s, shown as "15.63 KB/s".
                    bit_rate.Value = ByteSize.FromBytes(size / 8).Per(TimeSpan.FromSeconds(1)).Humanize("#.##", TimeUnit.Second);
                }
            }

            var avg_frame_rate = dics.FirstOrDefault(c => c.Key == "avg_frame_rate");
            if (avg_frame_rate != null)
            {
                // "0/0" carries no rate and is removed. The block below then skips it because of
                // its value check.
                if (avg_frame_rate?.Value == "0/0")
                {
                    dics.Remove(avg_frame_rate);
                }
            }

            try
            {
                if (avg_frame_rate != null)
                {
                    if (avg_frame_rate?.Value != "0/0")
                    {
                        if (avg_frame_rate.Value.IsNotEmptyItems())
                        {
                            var arr = avg_frame_rate.Value.Split('/');
                            if (arr != null && arr.Length == 2)
                            {
                                var a = arr[0].AsDouble();
                                if (a != null)
                                {
                                    var b = arr[1].AsDouble();
                                    if (b != null)
                                    {
                                        if (a > 0 && b > 0)
                                        {
                                            // Turns a fraction into frames per second, e.g.
                                            // "30000/1001" becomes "29.97 FPS". If either part is
                                            // zero or negative, the text is left unchanged.
                                            avg_frame_rate.Value = (a / b).Value.ToString("0.00") + " FPS";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


            var start_time = dics.FirstOrDefault(c => c.Key == "start_time");
            if (start_time != null)
            {
                // A zero or unreadable start time is removed, because the null result falls back
                // to 0.
                var value = start_time?.Value.AsDouble() ?? 0;
                if (value == 0)
                {
                    dics.Remove(start_time);
                }
            }


            var duration_ts = dics.FirstOrDefault(c => c.Key == "duration_ts");
            if (duration_ts != null)
            {
                var value = duration_ts?.Value.AsDouble() ?? 0;
                if (value > 0)
                {
                    // Only the first positive duration seen is kept. In Sections the format object
                    // comes first, so its duration wins over stream durations.
                    if (Duration == null || Duration == TimeSpan.Zero)
                    {
                        Duration = TimeSpan.FromMilliseconds(value);
                    }

                    duration_ts.Value = TimeSpan.FromMilliseconds(value).Humanize(2, maxUnit: TimeUnit.Hour, minUnit: TimeUnit.Second);
                }
            }

            var duration = dics.FirstOrDefault(c => c.Key == "duration");
            if (duration != null)
            {
                var value = duration?.Value.AsDouble() ?? 0;
                if (value > 0)
                {
                    if (Duration == null || Duration == TimeSpan.Zero)
                    {
                        Duration = TimeSpan.FromSeconds(value);
                    }

                    // Treats the value as seconds and keeps two units, e.g. 3725.5 becomes "1
                    // hour, 2 minutes".
                    duration.Value = TimeSpan.FromSeconds(value).Humanize(2, maxUnit: TimeUnit.Hour, minUnit: TimeUnit.Second);
                }
            }
        }
    }

    /// <summary>
    /// Recomputed on every get with no caching. Each read clears and refills the track lists and
    /// may set Duration.
    /// </summary>
    public MediaInfoFileItemSection[] Sections
    {
        get
        {
            if (Info != null)
            {
                List<MediaInfoFileItemSection> items = [];
                List<JObject> dics = [];
                SubtitleTracks.Clear();
                AudioTracks.Clear();

                if (Info.TryGetValue("format") is JObject f)
                {
                    dics.Add(f);
                }

                if (Info.TryGetValue("streams") is JArray s && s.Count > 0)
                {
                    var ss = s.OfType<JObject>();
                    if (ss.IsNotEmptyItems())
                    {
                        dics.AddRangeEX(ss);
                    }
                }

                for (int i = 0; i < dics.Count; i++)
                {
                    var d = dics[i];

                    var item = new MediaInfoFileItemSection();

                    AssignFirstLayerProps(d, item);
                    AssignTagsArray(d, item);
                    AssignDispositionArray(d, item);

                    // The first entry is labelled General. That is the format object when present,
                    // otherwise the first stream.
                    if (i == 0)
                    {
                        item.Name = Extension.Translate("General");
                    }
                    else
                    {
                        var index = d.GetStringValue("index");
                        var codec_type = d.GetStringValue("codec_type");
                        item.Name = index;
                        // Naming falls back in steps: the bare index, then "CODEC_TYPE - index"
                        // (e.g. "DATA - 3"). Video, audio and subtitle streams are then renamed
                        // with translated labels.
                        if (codec_type.IsNotEmptyItems() && index.IsNotEmptyItems())
                        {
                            item.Name = codec_type.ToUpperInvariant() + " - " + index;
                        }

                        var codec_typeValue = d.GetStringValue("codec_type");
                        if (codec_typeValue == "video")
                        {
                            item.Name = Extension.Translate("MediaInfoProbe_VideoStream") + " - " + d.GetStringValue("index");
                        }
                        else if (codec_typeValue == "audio")
                        {
                            item.Name = Extension.Translate("MediaInfoProbe_AudioStream") + " - " + d.GetStringValue("index");
                            AudioTracks.Add(d);
                        }
                        else if (codec_typeValue == "subtitle")
                        {
                            item.Name = Extension.Translate("MediaInfoProbe_SubtitleStream") + " - " + d.GetStringValue("index");
                            SubtitleTracks.Add(d);
                        }
                    }

                    items.Add(item);
                }

                // Storage-property sections always come after the probe sections.
                if (_metadata.IsNotEmptyItems())
                {
                    items.AddRange(_metadata);
                }

                return items.ToArray();
            }

            return [];
        }
    }

    /// <summary>
    /// Every top-level property is turned into a string, so nested objects become JSON text. When
    /// two keys translate to the same label, the later one overwrites the earlier.
    /// </summary>
    private void AssignFirstLayerProps(JObject format, MediaInfoFileItemSection section)
    {
        var dics = format.Properties().Select(c => new KeyValueItem
        {
            Key = c.Name, Value = c.Value?.ToString(),
        }).ToList();
        RemoveKeys(dics);
        Dictionary<string, string> dic = [];
        foreach (var item in dics)
        {
            dic[TryTranslate(item.Key)] = item.Value;
        }

        section.Properties = dic;
    }

    internal class TagExtraItem
    {
        public string ID3Xml { get; set; }
    }

    /// <summary>
    /// Reads "tags" as a string-to-string dictionary. The ID3 XMP entry goes into the returned
    /// object instead of the displayed tags. Tags stays null when the object has no tags.
    /// </summary>
    private TagExtraItem AssignTagsArray(JObject format, MediaInfoFileItemSection section)
    {
        TagExtraItem extra = new();
        var tagsStr = format.GetStringValue("tags");
        if (tagsStr.IsNotEmptyItems())
        {
            var dics = tagsStr.FromJSONObject<Dictionary<string, string>>().Select(c => new KeyValueItem
            {
                Key = c.Key, Value = c.Value?.ToString(),
            }).ToList();
            RemoveKeys(dics);
            Dictionary<string, string> dic = [];
            foreach (var item in dics)
            {
                if (item.Key == "id3v2_priv.XMP")
                {
                    extra.ID3Xml = item.Value;
                }
                else
                {
                    dic[TryTranslate(item.Key)] = item.Value;
                }
            }

            section.Tags = dic;
        }

        return extra;
    }


    /// <summary>
    /// Keeps only flags greater than zero and drops "default" set to 1. For example,
    /// {"default":1,"forced":1,"comment":0} keeps only forced.
    /// </summary>
    private void AssignDispositionArray(JObject format, MediaInfoFileItemSection section)
    {
        var dispositionStr = format.GetStringValue("disposition");
        if (dispositionStr.IsNotEmptyItems())
        {
            var dic1 = dispositionStr.FromJSONObject<Dictionary<string, int>>();
            Dictionary<string, int> dic = [];
            foreach (var item in dic1)
            {
                if (item.Value > 0)
                {
                    if (item.Key == "default" && item.Value == 1) continue;
                    dic[TryTranslate(item.Key)] = item.Value;
                }
            }

            section.Disposition = dic;
        }
    }
}

/// <summary>
/// A display group holding a name, plain properties and optional tags and disposition flags. Tags
/// and Disposition stay null unless the source had them.
/// </summary>
public class MediaInfoFileItemSection
{
    public string Name { get; set; }

    public Dictionary<string, string> Properties { get; set; }

    public Dictionary<string, string> Tags { get; set; }

    public Dictionary<string, int> Disposition { get; set; }
}
