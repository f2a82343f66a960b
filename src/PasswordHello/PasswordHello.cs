/*
 * Supplies XAML binding helpers for a password UI: converters that turn stored ciphertext into
 * displayed text and back, converters that map null or empty values to Visibility or bool, and a
 * state trigger keyed on the device family. PasswordConverter sends both directions through the
 * static PasswordService. PasswordService lazily creates one shared DESEncrypt and returns an
 * empty string for empty input before any cipher work. DESEncrypt derives a TripleDES key from the
 * fixed KEY string on every call and exchanges ciphertext as Base64.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using System;

namespace PasswordHello
{
    public class PasswordConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // A null binding value becomes null here, which GetPassword turns into an empty
            // string; malformed Base64 or ciphertext makes the decrypt throw out of the converter.
            return PasswordService.GetPassword(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return PasswordService.GetEncryptString(value?.ToString());
        }
    }

    public class NullToVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Only a non-null string enters this branch, so a null string falls through to the
            // null test below and yields Collapsed, or Visible with "r".
            if (value is string)
            {
                // A parameter of "r" inverts the mapping, so the element shows only when the
                // string is empty.
                if (parameter?.ToString() == "r")
                {
                    return (value as string) != string.Empty ? Visibility.Collapsed : Visibility.Visible;
                }
                return (value as string) != string.Empty ? Visibility.Visible : Visibility.Collapsed;
            }

            if (parameter?.ToString() == "r")
            {
                return value != null ? Visibility.Collapsed : Visibility.Visible;
            }
            return value != null ? Visibility.Visible : Visibility.Collapsed;

        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }

    public class NullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // "r" inverts the result, so it returns true only for null.
            if (parameter?.ToString() == "r")
            {
                return value == null;
            }

            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }

    public class DeviceFamilyTrigger : StateTriggerBase
    {
        private string _currentDeviceFamily;
        private string _queriedDeviceFamily;

        public string DeviceFamily
        {
            get
            {
                return _queriedDeviceFamily;
            }

            set
            {
                _queriedDeviceFamily = value;
                // The current family is read each time DeviceFamily is set, and the trigger is
                // evaluated only then; the comparison is exact and case-sensitive.
                _currentDeviceFamily = Windows.System.Profile.AnalyticsInfo.VersionInfo.DeviceFamily;
                SetActive(_queriedDeviceFamily == _currentDeviceFamily);
            }
        }
    }

    public class PasswordService
    {
        private const string KEY = "YOUR_ENCRYPTION_KEY";
        private static DESEncrypt? _dESEncrypt;

        public static string GetPassword(string encryptedPassword)
        {
            if (_dESEncrypt == null)
            {
                _dESEncrypt = new DESEncrypt();
            }

            // Empty input returns before any decryption, so an empty stored value yields an empty
            // password.
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return string.Empty;
            }

            return _dESEncrypt.DecryptString(encryptedPassword, KEY);
        }

        public static string GetEncryptString(string password)
        {
            if (_dESEncrypt == null)
            {
                _dESEncrypt = new DESEncrypt();
            }

            if (string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }

            return _dESEncrypt.EncryptString(password, KEY);
        }

        /// <summary>
        /// TripleDES Algorithm
        /// </summary>
        private class DESEncrypt
        {
            private static System.Security.Cryptography.TripleDES CreateDES(string key)
            {
                var md5 = System.Security.Cryptography.MD5.Create();
                var des = System.Security.Cryptography.TripleDES.Create();
                // The UTF-16 bytes of the key string give a 16-byte MD5 digest, which fills the
                // first 16 of the 24 key bytes; the last 8 keep their default value.
                byte[] tmpKey = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                byte[] realKey = new byte[24];
                for (int i = 0; i < tmpKey.Length; i++)
                {
                    realKey[i] = tmpKey[i];
                }
                des.Key = realKey;
                // The IV length follows the block size: a 64-bit TripleDES block gives 8 bytes.
                des.IV = new byte[des.BlockSize / 8];
                return des;
            }


            public string EncryptString(string plainText, string password)
            {
                // Example: "ab" is 4 UTF-16 bytes, padded to one 8-byte block with the default
                // padding, which Base64 writes as 12 characters.
                byte[] plainBytes = System.Text.Encoding.Unicode.GetBytes(plainText);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                var des = CreateDES(password);
                System.Security.Cryptography.CryptoStream encStream = new System.Security.Cryptography.CryptoStream(ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                encStream.Write(plainBytes, 0, plainBytes.Length);
                // FlushFinalBlock writes the padded last block; without it the stream would lack
                // the final bytes.
                encStream.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }

            public string DecryptString(string encryptedText, string password)
            {
                // Input that is not valid Base64 throws FormatException here.
                byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                var des = CreateDES(password);
                System.Security.Cryptography.CryptoStream decStream = new System.Security.Cryptography.CryptoStream(ms, des.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                decStream.Write(encryptedBytes, 0, encryptedBytes.Length);
                // A wrong key or altered input can fail here at the padding check with a
                // CryptographicException.
                decStream.FlushFinalBlock();
                // The plaintext is decoded with the same UTF-16 encoding that EncryptString used.
                return System.Text.Encoding.Unicode.GetString(ms.ToArray());
            }
        }
    }
}
