/*
 * Describes one downloadable voice model: its key, name, language details, quality, speaker count
 * and speaker map, with the listing of files kept as a raw JObject.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WhisperUI
{
    public class FastTTSItem
    {
        public class Language
        {
            public string code { get; set; }
            public string family { get; set; }
            public string region { get; set; }
            public string name_native { get; set; }
            public string name_english { get; set; }
            public string country_english { get; set; }
        }

        public string key { get; set; }
        public string name { get; set; }
        public Language language { get; set; }
        public string quality { get; set; }
        public int num_speakers { get; set; }
        public Dictionary<string, string> speaker_id_map { get; set; }
        public JObject files { get; set; }

        /// <summary>
        /// Takes the first property name in files that ends in ".onnx", which is the model file; if
        /// no name matches, the result is null.
        /// </summary>
        public string FileName => files.Properties().Select(c => c.Name).Where(c => c.EndsWith(".onnx")).FirstOrDefault();

    }
}
