namespace WhisperUI
{
    /// <summary>A named vocabulary book; stored as a list by WorkBookService (CompressedStorage.Storage.WordBook).</summary>
    public class WorkBook
    {
        public string Name { get; set; }

        /// <summary>Ids of the words (Word.Id) in this book.</summary>
        public List<string> Words { get; set; } = new List<string>();
    }

    /// <summary>A word root entry of WordDetails.WordRoot (as returned by the LLM lookup).</summary>
    public class WordRoot
    {
        public string root { get; set; }
        public string meaning { get; set; }
        public string @class { get; set; }
        public string synonyms { get; set; }
        public string antonyms { get; set; }
        public string origin { get; set; }
        public string[] example { get; set; }
    }

    /// <summary>One result of the translator dictionary-examples lookup: source/target pair and its example sentences.</summary>
    public class EXAMRoot
    {
        public string normalizedSource { get; set; }
        public string normalizedTarget { get; set; }
        public EXAMExample[] examples { get; set; }
    }
}

namespace WhisperUI.TM
{
    /// <summary>Result of the translator dictionary lookup of a word (WordDetails.LoopUp).</summary>
    public class Root
    {
        public string normalizedSource { get; set; }
        public string displaySource { get; set; }
        public Translation[] translations { get; set; }
    }

    public class Translation
    {
        public string normalizedTarget { get; set; }
        public string displayTarget { get; set; }
        public string posTag { get; set; }
        public double confidence { get; set; }
        public string prefixWord { get; set; }
    }
}
