/*
 * Exposes the built-in media encoding profiles and quality levels as string-keyed lookup tables
 * for choosing a transcoding target by name. Profile keys come from the factory method names
 * through ProfileEx.Create, and each value is a factory that takes a quality and returns a
 * MediaEncodingProfile, or null when creation throws. The quality tables map enum member names to
 * their values, so a caller picks a format key and a quality key and then invokes the factory.
 * Every property getter builds a new dictionary on each access.
 */
using System;
using System.Collections.Generic;
using Windows.Media.MediaProperties;
using Windows.Media.Transcoding;

namespace dalnefen.Toolkit.Uwp.Transcoder
{
    public class Profile
    {
        public Dictionary<string, Func<AudioEncodingQuality, MediaEncodingProfile>> InBuiltAudioProfiles
        {
            get
            {
                var item = new Dictionary<string, Func<AudioEncodingQuality, MediaEncodingProfile>>();
                // "CreateAlac" becomes "alac"; the six audio keys are alac, flac, m4a, mp3, wav
                // and wma.
                var key1 = nameof(MediaEncodingProfile.CreateAlac).Create();
                // Each factory catches every exception and returns null instead, so callers must
                // check the result for null.
                item[key1] = (AudioEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateAlac(q);
                    }
                    catch(Exception ev)
                    {
                        return null;
                    }
                };

                var key2 = nameof(MediaEncodingProfile.CreateFlac).Create();
                item[key2] = (AudioEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateFlac(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };

                var key3 = nameof(MediaEncodingProfile.CreateM4a).Create();
                item[key3] = (AudioEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateM4a(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };

                var key4 = nameof(MediaEncodingProfile.CreateMp3).Create();
                item[key4] = (AudioEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateMp3(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };

                var key5 = nameof(MediaEncodingProfile.CreateWav).Create();
                item[key5] = (AudioEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateWav(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };

                var key6 = nameof(MediaEncodingProfile.CreateWma).Create();
                item[key6] = (AudioEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateWma(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };
                // A new dictionary is built per access, so changes to a returned copy don't
                // persist and caching it avoids repeated allocation.
                return item;
            }
        }

        public Dictionary<string, Func<VideoEncodingQuality, MediaEncodingProfile>> InBuiltVideoProfiles
        {
            get
            {
                var item = new Dictionary<string, Func<VideoEncodingQuality, MediaEncodingProfile>>();
                // The four video keys are avi, hevc, mp4 and wmv, derived the same way as the
                // audio keys.
                var key1 = nameof(MediaEncodingProfile.CreateAvi).Create();
                item[key1] = (VideoEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateAvi(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };

                var key2 = nameof(MediaEncodingProfile.CreateHevc).Create();
                item[key2] = (VideoEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateHevc(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };

                var key3 = nameof(MediaEncodingProfile.CreateMp4).Create();
                item[key3] = (VideoEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateMp4(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };

                var key4 = nameof(MediaEncodingProfile.CreateWmv).Create();
                item[key4] = (VideoEncodingQuality q) =>
                {
                    try
                    {
                        return MediaEncodingProfile.CreateWmv(q);
                    }
                    catch (Exception ev)
                    {
                        return null;
                    }
                };
                return item;
            }
        }

        public Dictionary<string, AudioEncodingQuality> InBuiltAudioEncodingQualities
        {
            get
            {
                // Keys are the exact enum names such as "High", and the default comparer is
                // case-sensitive, so "high" finds nothing.
                return new Dictionary<string, AudioEncodingQuality>()
                {
                    [nameof(AudioEncodingQuality.Auto)] = AudioEncodingQuality.Auto,
                    [nameof(AudioEncodingQuality.High)] = AudioEncodingQuality.High,
                    [nameof(AudioEncodingQuality.Medium)] = AudioEncodingQuality.Medium,
                    [nameof(AudioEncodingQuality.Low)] = AudioEncodingQuality.Low,
                };
            }
        }

        public Dictionary<string, VideoEncodingQuality> InBuiltVideoEncodingQualities
        {
            get
            {
                // Ten video qualities keyed by name, for example "HD1080p" or "Uhd2160p", matched
                // case-sensitively.
                return new Dictionary<string, VideoEncodingQuality>()
                {
                    [nameof(VideoEncodingQuality.Auto)] = VideoEncodingQuality.Auto,
                    [nameof(VideoEncodingQuality.HD1080p)] =VideoEncodingQuality.HD1080p,
                    [nameof(VideoEncodingQuality.HD720p)] = VideoEncodingQuality.HD720p,
                    [nameof(VideoEncodingQuality.Ntsc)] = VideoEncodingQuality.Ntsc,
                    [nameof(VideoEncodingQuality.Pal)] = VideoEncodingQuality.Pal,
                    [nameof(VideoEncodingQuality.Qvga)] = VideoEncodingQuality.Qvga,
                    [nameof(VideoEncodingQuality.Uhd2160p)] = VideoEncodingQuality.Uhd2160p,
                    [nameof(VideoEncodingQuality.Uhd4320p)] = VideoEncodingQuality.Uhd4320p,
                    [nameof(VideoEncodingQuality.Vga)] = VideoEncodingQuality.Vga,
                    [nameof(VideoEncodingQuality.Wvga)] = VideoEncodingQuality.Wvga, 
                };
            }
        }
    }

    public static class ProfileEx
    {
        /// <summary>
        /// Removes every case-sensitive occurrence of "Create", then lowercases with the current
        /// culture: "CreateMp4" gives "mp4".
        /// </summary>
        public static string Create(this string str)
        {
            return str.Replace("Create", string.Empty).ToLower();
        }
    }
}
