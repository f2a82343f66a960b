/*
 * Supplies data and XAML helpers for a word's detail view: two binding converters, a bilingual
 * example sentence that can speak either half aloud, and a WordDetails container. The container's
 * computed string properties flatten word roots, dictionary lookups and examples into display
 * text. Both converters throw on ConvertBack, so they only work in one-way bindings.
 */
using System.Text;
using Newtonsoft.Json;
namespace WhisperUI
{
    public class OneStringToVisiblityConverter : Microsoft.UI.Xaml.Data.IValueConverter
    {
        /// <summary>
        /// The parameter picks the mode. With "x", only single-line text is shown. With "r", the
        /// value is shown when it is null or an empty string. With anything else, the value is
        /// shown when it is a non-empty string or any other non-null object.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (parameter?.ToString() == "x")
            {
                // Trimming first drops surrounding line breaks, so "apple\r\n" counts as one line
                // and shows, while "a\nb" gives two lines and collapses. Null becomes an empty
                // string and collapses.
                var strs = (value?.ToString() ?? string.Empty).Trim().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (!strs.IsEmptyItems() && strs.Length == 1)
                {
                    return Microsoft.UI.Xaml.Visibility.Visible;
                }
                return Microsoft.UI.Xaml.Visibility.Collapsed;
            }
            else if (parameter?.ToString() == "r")
            {
                if (value is string str)
                {
                    return !string.IsNullOrEmpty(str) ? Microsoft.UI.Xaml.Visibility.Collapsed : Microsoft.UI.Xaml.Visibility.Visible;
                }
                return value is not null ? Microsoft.UI.Xaml.Visibility.Collapsed : Microsoft.UI.Xaml.Visibility.Visible;
            }
            else
            {
                if (value is string str)
                {
                    return !string.IsNullOrEmpty(str) ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;
                }
                return value is not null ? Microsoft.UI.Xaml.Visibility.Visible : Microsoft.UI.Xaml.Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }

    public class ExampleConverter : Microsoft.UI.Xaml.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // With the setting on, a longer array is cut to its first and last examples, so five
            // examples give entries 0 and 4, and a single example is kept alone. Other values, or
            // the setting off, pass through unchanged.
            if (AppGlobalSettings.ShowOneExamples)
            {
                if(value is EXAMExample[] examples && examples.Length > 1)
                {
                    return new EXAMExample[] { examples.FirstOrDefault(), examples.LastOrDefault() };
                }
                else if(value is EXAMExample[] examples2 && examples2.Length > 0)
                {
                    return new EXAMExample[] { examples2.FirstOrDefault() };
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }

    public class EXAMExample
    {
        public EXAMExample()
        {
            // Both commands ignore their parameter and read the text properties when they run, so
            // they use values set after construction, such as by deserialization. The three parts
            // are joined without spaces and trimmed. The source is spoken as "en" and the target
            // as "zh", each after a vibration attempt.
            SpeechSource = new System.XamlCommand<string>(c =>
            {
                AppGlobalSettings.TryVibration();
                var srs = (sourcePrefix + sourceTerm + sourceSuffix).Trim();
                IWMainPage.Instance.SpeechNow(srs, "en");
            });
            SpeechTarget = new System.XamlCommand<string>(c =>
            {
                AppGlobalSettings.TryVibration();
                var tgs = (targetPrefix + targetTerm + targetSuffix).Trim();
                IWMainPage.Instance.SpeechNow(tgs, "zh");
            });
        }
        public string sourcePrefix { get; set; }
        public string sourceTerm { get; set; }
        public string sourceSuffix { get; set; }
        public string targetPrefix { get; set; }
        public string targetTerm { get; set; }
        public string targetSuffix { get; set; }

        /// <summary>
        /// This is the Newtonsoft attribute, so it keeps the commands out of Newtonsoft JSON.
        /// </summary>
        [JsonIgnore]
        public System.Windows.Input.ICommand SpeechTarget { get; set; }


        [JsonIgnore]
        public System.Windows.Input.ICommand SpeechSource { get; set; }
    }

    public class WordDetails
    {
        public string LLM { get; set; }
        public string Phonetic { get; set; }
        public WordRoot[] WordRoot { get; set; }

        public string Lemma { get; set; }
        public TM.Root LoopUp { get; set; }

        public List<EXAMRoot> Examples { get; set; }

        [JsonIgnore]
        public string WordRootStr
        {
            get
            {
                try
                {
                    // Each root produces a line of labelled fields, with labels passed through
                    // Translate. Next comes a line with the translated examples label followed
                    // directly by the root's examples joined by commas, then a blank line.
                    if (this.WordRoot != null && !this.WordRoot.IsEmptyItems())
                    {
                        var items = new StringBuilder();
                        foreach (var item in this.WordRoot)
                        {
                            items.AppendLine($"{"root".Translate()}:{item.root}, {"meaning".Translate()}:{item.meaning}, {"GGclass".Translate()}:{item.@class}, {"synonyms".Translate()}:{item.synonyms}, {"antonyms".Translate()}:{item.antonyms}, {"origin".Translate()}:{item.origin}");
                            items.Append("examples".Translate());
                            items.AppendLine(string.Join(", ", item.example));
                            items.AppendLine();
                        }
                        return items.ToString();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                return string.Empty;
            }
        }

        [JsonIgnore]
        public string PhoneticStr
        {
            get
            {
                if (string.IsNullOrEmpty(Phonetic))
                {
                    return string.Empty;
                }
                // For example, "ap" becomes "[ ap ]", and a missing phonetic gives an empty
                // string.
                return $"[ {Phonetic} ]";
            }
        }

        public string LoopUpStr
        {
            get
            {
                if (LoopUp != null && !LoopUp.translations.IsEmptyItems())
                {
                    var items = new StringBuilder();
                    var list = this.LoopUp.translations;
                    // Translations are grouped by posTag in order of first appearance, one line
                    // per tag. Tag "NOUN" with targets "a" and "b" gives "noun. a, b".
                    var groups = list.GroupBy(c => c.posTag);
                    foreach (var group in groups)
                    {
                        items.AppendLine($"{group.Key.ToLowerInvariant()}. {string.Join(", ", group.Select(c => c.displayTarget))}");
                    }
                    return items.ToString();
                }
                return string.Empty;
            }
        }
        public string ExamplesStr
        {
            get
            {
                if (Examples != null && !this.Examples.IsEmptyItems<EXAMRoot>())
                {
                    var items = new StringBuilder();
                    foreach (var example in this.Examples)
                    {
                        // Each example root writes a header line with its normalized source and
                        // target. Then every example gives a source line and a target line, with
                        // parts separated by spaces, and a blank line follows each root.
                        items.AppendLine($"{example.normalizedSource} {example.normalizedTarget}");
                        foreach (var item in example.examples)
                        {
                            items.AppendLine($"{item.sourcePrefix} {item.sourceTerm} {item.sourceSuffix}");
                            items.AppendLine($"{item.targetPrefix} {item.targetTerm} {item.targetSuffix}");
                        }
                        items.AppendLine();
                    }
                    return items.ToString();
                }
                return string.Empty;
            }
        }
    }
}
