/*
 * Models a word under spaced review. Each answer raises its Level, lowers it or resets it to zero,
 * and the Level selects from a fixed table how long the word must rest before it is due again.
 * Save writes the word under its Id and adds the Id to a comma-separated index in app settings,
 * which GetAll reads to load every word. Both IsValid overloads copy the stored state into the
 * instance before deciding whether the word is due.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace WhisperUI
{
    public class Word : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public string Id { get; set; }
        public string Name { get; set; }
        public string Elaborate { get; set; }
        public int Level { get; set; }
        public int Order { get; set; }
        public DateTimeOffset HitDate { get; set; }
        public List<DateTimeOffset> HitDates { get; set; }

        public void Raise()
        {
            // The properties raise no events when set, so bindings only refresh through this call,
            // which Save makes. Id and HitDates are never announced.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Name)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Level)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Order)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.HitDate)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Elaborate)));
        }
        public static IEnumerable<Word> GetAll()
        {
            // AppGlobalSettings.ID holds the known ids joined by commas. Ids whose word fails to
            // load are skipped rather than ending the sequence.
            var ids = AppGlobalSettings.ID?.Split(',').ToList();
            if (ids.IsEmptyItems())
            {
                yield break;
            }
            foreach (var id in ids)
            {
                var word = Load(id);
                if (word != null)
                {
                    yield return word;
                }
            }
        }

        public static Word Load(string id)
        {
            try
            {
                // Any failure while reading, decoding or deserializing is swallowed and reported
                // as null, the same as a missing word.
                return new CompressedStorage(CompressedStorage.Storage.Word).TryGet<Word>(id);
            }
            catch (Exception)
            {
            }
            return null;
        }



        public static Word Create(string str)
        {
            // A new word uses its text as both Id and Name, starts at Level 0 and counts as hit
            // now.
            return new Word { Id = str, Level = 0, Order = 20000, Name = str, HitDate = DateTimeOffset.UtcNow };
        }

        /// <summary>
        /// Rest interval for each Level, growing about fivefold per step from 1 second at Level 0
        /// to 730 days at Level 11. Levels outside 0 to 11 have no entry.
        /// </summary>
        [JsonIgnore]
        static Dictionary<int, TimeSpan> Duration = new()
        {
            {0, TimeSpan.FromSeconds(1)},
            {1, TimeSpan.FromSeconds(5)},
            {2, TimeSpan.FromSeconds(25)},
            {3, TimeSpan.FromMinutes(2)},
            {4,TimeSpan.FromMinutes(10)},
            {5, TimeSpan.FromHours(1)},
            {6, TimeSpan.FromHours(5)},
            {7, TimeSpan.FromDays(1)},
            {8, TimeSpan.FromDays(5)},
            {9, TimeSpan.FromDays(25)},
            {10, TimeSpan.FromDays(120)},
            {11, TimeSpan.FromDays(730)}
        };

        [JsonIgnore]
        private TimeSpan Elasped => DateTimeOffset.UtcNow - HitDate;
        public void Save()
        {
            var list = AppGlobalSettings.ID?.Split(',').ToList() ?? new List<string>();
            list.Add(this.Id);
            // The index is de-duplicated, so saving an existing word rewrites it without growing
            // the index.
            list = list.Distinct().ToList();
            AppGlobalSettings.ID = string.Join(",", list);
            new CompressedStorage(CompressedStorage.Storage.Word).TrySet<Word>(this.Id, this);
            Raise();
        }

        public void Yes()
        {
            // The Level rises only if the word rested longer than the interval for its current
            // Level. At Level 2 (25 s), a hit after 30 s gives Level 3, while a hit after 10 s
            // keeps Level 2.
            var timeSpan = Duration[Level];
            if (this.Elasped > timeSpan)
            {
                this.Level++;
            }
            this.HitDate = DateTimeOffset.UtcNow;
            AddHit();
            this.Save();
        }

        private void AddHit()
        {
            if (this.HitDates == null)
            {
                this.HitDates = new List<DateTimeOffset>();
            }
            this.HitDates.Add(this.HitDate);
        }

        public void Blur()
        {
            var timeSpan = Duration[Level];
            if (this.Level != 0)
            {
                this.Level--;
            }
            this.HitDate = DateTimeOffset.UtcNow;
            AddHit();
            this.Save();

        }

        public void No()
        {
            this.Level = 0;
            this.HitDate = DateTimeOffset.UtcNow;
            AddHit();
            this.Save();
        }

        public bool IsValid()
        {
            // This call also overwrites this instance's Level, HitDate and HitDates with the
            // stored values. The word is due only if it is stored, its Level is at most 11 and its
            // interval has passed, so a completed word at Level 100 is never due.
            var myWord = Load(this.Id);
            if (myWord != null)
            {
                this.Level = myWord.Level;
                this.HitDate = myWord.HitDate;
                this.HitDates = myWord.HitDates;
                if (myWord.Level > 11)
                {
                    return false;
                }
                var timeSpan = Duration[myWord.Level];
                if (this.Elasped > timeSpan)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsValid(Word other)
        {
            // A word with the same Name as other is never due. Unlike the overload without
            // arguments, a word that is not stored is judged by its own Level and HitDate, so a
            // fresh Level 0 word becomes due after 1 second.
            if (other is not null && other.Name == this.Name)
            {
                return false;
            }
            var myWord = Load(this.Id);
            if (myWord != null)
            {
                this.Level = myWord.Level;
                this.HitDate = myWord.HitDate;
                this.HitDates = myWord.HitDates;
                if (myWord.Level > 11)
                {
                    return false;
                }
                var timeSpan = Duration[myWord.Level];
                if (this.Elasped > timeSpan)
                {
                    return true;
                }
                return false;

            }
            else
            {
                if (this.Level > 11)
                {
                    return false;
                }
                var timeSpan = Duration[this.Level];
                if (this.Elasped > timeSpan)
                {
                    return true;
                }
            }

            return false;
        }

        public void Complete()
        {
            // Level 100 lies beyond the interval table, which IsValid treats as not due and
            // IsConsiderCompleted as completed.
            this.Level = 100;
            this.HitDate = DateTimeOffset.UtcNow;
            AddHit();
            this.Save();
        }

        public bool IsConsiderCompleted()
        {
            // Returns false only when the Level has an interval and that interval has passed. For
            // example, Level 3 hit 1 minute ago (interval 2 minutes) counts as completed, and so
            // does any Level with no entry.
            if (Duration.TryGetValue(Level, out var duration) && this.Elasped > duration)
            {
                return false;
            }
            return true;
        }
    }
}
