/*
 * Stores objects in app settings as compressed JSON. TrySet serializes a value with
 * System.Text.Json, compresses it, Base64-encodes the bytes and stores the text. TryGet reverses
 * those steps. Both build the key from the storage kind and the id, so a value written under one
 * kind is never read back under another.
 */
using Windows.Storage;

namespace WhisperUI
{
    public class CompressedStorage
    {
        public enum Storage
        {
            Detail,
            ID,
            WordBook,
            Word,
        }
        private readonly Storage storage;
        private StorageFolder _folder;
        public CompressedStorage(Storage storage)
        {
            this.storage = storage;
        }

        public T TryGet<T>(string id) where T : class
        {
            // The enum name forms the key prefix, so kind Word with id "apple" gives "Word_apple".
            var key = $"{storage}_{id}";
            var value = AppGlobalSettings.CurrentSettingsAccessor.GetValue(key);
            if(value.IsNotEmptyItems())
            {
                return System.Text.Json.JsonSerializer.Deserialize<T>(dalnefen.ScorpioPlayer.Core.Zip.Uncompress(value.FromBase64ToBytes()));
            }
            return null;
        }

        public void TrySet<T>(string id, T value) where T : class
        {
            var key = $"{storage}_{id}";
            if (value is not null)
            {
                var str = dalnefen.ScorpioPlayer.Core.Zip.Compress(System.Text.Json.JsonSerializer.Serialize<T>(value)).ToBase64();
                AppGlobalSettings.CurrentSettingsAccessor.SetValue(key, str);
            }
        }
    }
}
