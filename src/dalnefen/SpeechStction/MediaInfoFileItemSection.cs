using System.Collections.Generic;

namespace WhisperUI
{
    public class MediaInfoFileItemSection
    {
        public string Name { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public Dictionary<string, string> Tags { get; set; }

        public Dictionary<string, int> Disposition { get; set; }
    }
}
