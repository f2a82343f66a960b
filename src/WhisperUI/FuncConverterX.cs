/*
 * Builds the table of named value converters that XAML bindings look up by key. InitConverter
 * first passes the two visibility factories and Extension.Translate to the toolkit's own
 * InitConverter, then adds each converter to FuncConverter.Converters as a SimpleConverter that
 * wraps a (value, parameter) lambda. Many lambdas follow shared conventions: a parameter of "r"
 * inverts the result, and a "first-last" parameter split on '-' supplies the first part for true
 * and the last part for false. The IsScorpioPlayerApp block adds extra converters only for that
 * app. Every key is added with TryAdd, so for a key that is registered twice, the order of the
 * calls decides which lambda the table keeps.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Newtonsoft.Json.Linq;
using ParallaxGalleryControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Windows.ApplicationModel;
using Windows.Storage.Streams;
using Humanizer;
using Humanizer.Bytes;
using Humanizer.Localisation;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;


#nullable disable 
namespace WhisperUI
{
  /// <summary>
  /// Keeps no state of its own. Everything it registers goes into the shared
  /// FuncConverter.Converters table, so any binding that names one of these keys depends on
  /// InitConverter having run first.
  /// </summary>
  public static class FuncConverterX
  {
    /// <summary>
    /// The two factory delegates are called on each conversion, not once at startup, so a converter
    /// returns whatever values they produce at that moment. Converters that return the Visibility
    /// enum directly do not use the factories.
    /// </summary>
    public static void InitConverter(Func<object> visibilityCollapsed, Func<object> visibilityVisible)
    {
      // Hands the visibility factories and a translation function to the toolkit's base setup
      // before any local key is added.
      dalnefen.Toolkit14.FuncConverterX.InitConverter(visibilityCollapsed, visibilityVisible, c => Extension.Translate(c));
      // Returns null for every value and parameter.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("NullConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (object) null)));
      // Convert.ToBoolean accepts bools, strings such as "True", and numbers, where non-zero
      // counts as true. Without a parameter, true gives visible. With "r" the flag is negated
      // before the choice, so true with "r" gives collapsed.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool flag = Convert.ToBoolean(v);
        object obj1 = visibilityCollapsed();
        object obj2 = visibilityVisible();
        // Small selector that returns yes for true and no for false. Both branches below use it.
        Func<bool, object, object, object> func = (Func<bool, object, object, object>) ((bool x, object yes, object no) => !x ? no : yes);
        // obj1 and obj2 are used only on the plain path. The "r" path calls the factories again,
        // with the negated flag.
        return !((p?.ToString() ?? "") == "r") ? func(flag, obj2, obj1) : func(!flag, visibilityVisible(), visibilityCollapsed());
      })));
      // Fixed inverse: false gives visible and true gives collapsed. The parameter is ignored.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("InvertedBoolVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool flag = Convert.ToBoolean(v);
        return !flag ? visibilityVisible() : visibilityCollapsed();
      })));
      // Returns the flag unchanged, or negated when the parameter is "r".
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ToggleBoolConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool flag = Convert.ToBoolean(v);
        return !((p?.ToString() ?? "") == "r") ? (object) flag : (object) !flag;
      })));
      // Reads the "aliases" array from a JSON object and returns its first entry. A value that is
      // not a JObject, or an empty alias array, gives an empty string.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MonacoLangugeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        JObject jobject = v as JObject;
        if (jobject != null)
        {
          string[] arrayValue = jobject.GetArrayValue<string>("aliases");
          if (((IEnumerable<string>) arrayValue).IsNotEmptyItems<string>())
            return (object) ((IEnumerable<string>) arrayValue).FirstOrDefault<string>();
        }
        return (object) string.Empty;
      })));
      // Shows an item only while it has no message generator. Null or any other type collapses.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MessageItemVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        MessageItem messageItem = v as MessageItem;
        return messageItem != null ? (messageItem.HasMessageGenerator ? visibilityCollapsed() : visibilityVisible()) : (object) visibilityCollapsed();
      })));
      // True gives a light blue brush. False gives white on a dark theme and black otherwise. The
      // value is cast directly to bool, so it must be a boxed bool.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("IsCastingBrushConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        Func<bool, object, object, object> func = (Func<bool, object, object, object>) ((bool x, object bgColor, object changedColor) => !x ? bgColor : changedColor);
        bool x1 = XamarinExtension.IsDarkTheme();
        SolidColorBrush solidColorBrush = x1 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black);
        SolidColorBrush changedColor1 = new SolidColorBrush(Colors.LightBlue);
        return func((bool) v, (object) solidColorBrush, (object) changedColor1);
      })));
      // Exposes the item's References, or null when the value is not a MessageItem.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MessageReferencesConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        MessageItem messageItem = v as MessageItem;
        return messageItem != null ? (object) messageItem.References : (object) null;
      })));
      // Builds the element for a message body. An item with a generator, or with an empty message,
      // gives null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MessageItemMarkdownConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        MessageItem messageItem = v as MessageItem;
        if (messageItem != null && !messageItem.HasMessageGenerator && ((IEnumerable<char>) messageItem.Message).IsNotEmptyItems<char>())
        {
          // When RenderAsMarkdown is on and IsUno5App is false, the message is converted to a rich
          // text element. Otherwise it is shown as selectable plain text styled with
          // BodyStrongTextBlockStyle.
          if (AppGlobalSettings.RenderAsMarkdown && !AppGlobalSettings.IsUno5App)
            return MarkdownConverter.ConvertMarkdownToRichTextBlock(messageItem.Message).GetUIElement();
          return new TextBlock()
          {
            Style = MarkdownConverter.GetStyleByName("BodyStrongTextBlockStyle"),
            Text = messageItem.Message,
            IsTextSelectionEnabled = true
          };
        }
        return (object) null;
      })));
      // Formats with milliseconds: 1 h 2 min 3.456 s gives "01:02:03.456". The hh specifier is the
      // hours component only, so days are dropped and 25 hours prints as "01". A value that is not
      // a TimeSpan gives an empty string.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("TSfffConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        return v is TimeSpan ? (object) ((TimeSpan) v).ToString("hh\\:mm\\:ss\\.fff") : (object) string.Empty;
      })));
      // Returns only the name part of an existing file path, so "dir\a.wav" gives "a.wav". A
      // missing file or a null value gives an empty string.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("FileNameConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string path = v?.ToString();
        return path != null && File.Exists(path) ? (object) new FileInfo(path).Name : (object) string.Empty;
      })));
      // Resolves the package name through the IOC container on every call and shows the element
      // when that name contains the parameter text. A null parameter becomes "", which every
      // string contains, so the element shows.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("IsAppVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string packageName = IOC.Container.GetInstance<dalnefen.Toolkit14.IDeviceInfoProvider>().PackageName;
        string str = p?.ToString() ?? "";
        return packageName.Contains(str) ? visibilityVisible() : visibilityCollapsed();
      })));
      // Maps a binary identifier to a display label. The exact id "whisper-bin-x64" is tested
      // first, then the substrings in order, so "x-cublas-12-y" gives "NVIDIA CUDA 12". Empty,
      // null and unmatched ids are returned unchanged.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("WhisperCppBinConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string whisperCppBinID = v?.ToString();
        if (((IEnumerable<char>) whisperCppBinID).IsNotEmptyItems<char>())
        {
          if (whisperCppBinID == "whisper-bin-x64")
            return (object) "CPU";
          if (whisperCppBinID.Contains("clblast"))
            return (object) "OpenCL";
          if (whisperCppBinID.Contains("cublas-11"))
            return (object) "NVIDIA CUDA 11";
          if (whisperCppBinID.Contains("cublas-12"))
            return (object) "NVIDIA CUDA 12";
        }
        return (object) whisperCppBinID;
      })));
      // Without "r", returns the translation of the value's text, or null for null. With "r",
      // shows the source and the translation together, for example "Settings - Einstellungen".
      // When IsEqualToInsensitive reports the two texts equal, only the source is returned.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("TranslateConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if ((p?.ToString() ?? "") != "r")
          return v == null ? (object) null : (object) Extension.Translate(v.ToString());
        string rawText = v?.ToString();
        string translate = v != null ? Extension.Translate(v.ToString()) : (string) null;
        return System.SystemExtension.IsEqualToInsensitive(rawText, translate) ? (object) rawText : (object) (rawText + " - " + (string) translate);
      })));
      // Reads the string property named by the parameter from a JSON object. A missing parameter,
      // or a value that is not a JObject, gives null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("JsonValue", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        JObject jobject = v as JObject;
        if (jobject != null)
        {
          string str = p?.ToString();
          if (str != null && ((IEnumerable<char>) str).IsNotEmptyItems<char>())
          {
            string stringValue = jobject.GetStringValue(str);
            // Applies only to keys ending in "Time" whose value parses as a TimeSpan. These are
            // reformatted to hh:mm:ss, which drops fractions: "00:01:02.500" becomes "00:01:02".
            // TryParse guards the Parse call that follows. Other values are returned trimmed.
            if (((IEnumerable<char>) stringValue).IsNotEmptyItems<char>() && str.EndsWith("Time") && TimeSpan.TryParse(stringValue, out TimeSpan _))
              return (object) TimeSpan.Parse(stringValue).ToString("hh\\:mm\\:ss");
            return (object) stringValue?.Trim();
          }
        }
        return (object) null;
      })));
      // Swaps Visible and Collapsed. A value that is not a Visibility gives Visible.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ToggleVisibility", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((x, p) =>
      {
        if (!(x is Visibility))
          return (object) Visibility.Visible;
        Visibility visibility = (Visibility) x;
        return (object) (visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed);
      })));
      // Shows progress only strictly between 0 and 100, so both 0 and 100 collapse. Only a boxed
      // double matches; an int value collapses.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ProgressValueVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (v is double num && (double) num > 0.0 && (double) num < 100.0)
          return visibilityVisible();
        return visibilityCollapsed();
      })));
      // bool.Parse runs on the value's text, so both true and "True" work. True gives a uniform
      // thickness of 3 and false gives 0; "r" swaps them.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToThickness3Converter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool x = bool.Parse(v.ToString());
        if ((p?.ToString() ?? "") == "r")
          x = !x;
        return x ? new Thickness(3.0) : new Thickness(0.0);
      })));
      // Prefixes a string with the translated "MegaZoom_OutputFolderPath" label and ": ". Values
      // that are not strings pass through unchanged.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("OutputFolderPathConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        return v is string str ? (object) (Extension.Translate("MegaZoom_OutputFolderPath") + ": " + str) : v;
      })));
      // Picks NewPath, with Path as the IfEmptyUse alternative, and loads an image only when that
      // file exists. Otherwise returns null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("HeicFileItemImage", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        HeicFileItem heicFileItem = v as HeicFileItem;
        if (heicFileItem != null)
        {
          string path = ((string) heicFileItem.NewPath).IfEmptyUse((string) heicFileItem.Path);
          if (((IEnumerable<char>) path).IsNotEmptyItems<char>() && File.Exists(path))
            return (object) new BitmapImage(new Uri(path));
        }
        return (object) null;
      })));
      // Visible when IsEqualToInsensitive reports the value text and the parameter text equal.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StringEqualsVisibility", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string rawText = v?.ToString();
        string str = p?.ToString();
        return System.SystemExtension.IsEqualToInsensitive(rawText, str) ? visibilityVisible() : visibilityCollapsed();
      })));
      // Collapses for a null value or empty text, and shows otherwise.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StringVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v?.ToString().IsEmptyItems<char>() ?? true ? visibilityCollapsed() : visibilityVisible())));
      // Uses the same NewPath/Path choice as HeicFileItemImage. An existing file gives Visible and
      // anything else gives Collapsed, with both swapped by "r".
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("HeicFileItemVisibility", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        HeicFileItem heicFileItem = v as HeicFileItem;
        if (heicFileItem != null)
        {
          string path = ((string) heicFileItem.NewPath).IfEmptyUse((string) heicFileItem.Path);
          if (((IEnumerable<char>) path).IsNotEmptyItems<char>() && File.Exists(path))
            return (object) ((p?.ToString() ?? "") == "r" ? Visibility.Collapsed : Visibility.Visible);
        }
        return (p?.ToString() ?? "") == "r" ? (object) Visibility.Visible : (object) Visibility.Collapsed;
      })));
      // Visible when the item's Info is set and Collapsed otherwise, with both swapped by "r".
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MediaFileItemVisibility", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        MediaInfoFileItem mediaInfoFileItem = v as MediaInfoFileItem;
        if (mediaInfoFileItem != null && mediaInfoFileItem.Info != null)
          return (object) ((p?.ToString() ?? "") == "r" ? Visibility.Collapsed : Visibility.Visible);
        return (p?.ToString() ?? "") == "r" ? (object) Visibility.Visible : (object) Visibility.Collapsed;
      })));
      // Builds an image only for an existing file that IsPictureType accepts; anything else gives
      // null. IgnoreImageCache makes a file that changed on disk load again instead of coming from
      // the cache.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("FileImageSourceConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string input = v?.ToString();
        Uri result;
        if (input != null && Uri.TryCreate(input, UriKind.RelativeOrAbsolute, out result))
        {
          FileInfo fileInfo = new FileInfo(input);
          if (fileInfo != null && fileInfo.Exists && dalnefen.ScorpioPlayer.Core.Extension.IsPictureType(fileInfo.FullName))
          {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmapImage.UriSource = result;
            // UriSource is already set before this check. On the SkiaMacOS build, the file bytes
            // are also passed to SetSourceAsync through an in-memory stream.
            if (AppGlobalSettings.IsSkiaMacOSApp)
            {
              if (File.Exists(input))
                bitmapImage.SetSourceAsync((IRandomAccessStream) new MemoryStream(File.ReadAllBytes(input)).AsRandomAccessStream());
            }
            else
              bitmapImage.UriSource = result;
            return (object) bitmapImage;
          }
        }
        return (object) null;
      })));
      // Works like FileImageSourceConverter but checks neither existence nor picture type, so any
      // text that forms a URI gives an image.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ImageSourceConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string input = v?.ToString();
        Uri result;
        if (input != null && Uri.TryCreate(input, UriKind.RelativeOrAbsolute, out result))
        {
          BitmapImage bitmapImage = new BitmapImage();
          bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
          // On the SkiaMacOS build, an existing file is loaded from its bytes and anything else by
          // URI. Other builds always use the URI.
          if (AppGlobalSettings.IsSkiaMacOSApp)
          {
            if (File.Exists(input))
              bitmapImage.SetSourceAsync((IRandomAccessStream) new MemoryStream(File.ReadAllBytes(input)).AsRandomAccessStream());
            else
              bitmapImage.UriSource = result;
          }
          else
            bitmapImage.UriSource = result;
          return (object) bitmapImage;
        }
        return (object) null;
      })));
      // Chooses a uniform thickness from a "true-false" parameter: "8-0" gives 8 for true and 0
      // for false. A single number such as "4" is both the first and the last part, so both states
      // give 4. A value that is not a bool gives null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToThicknessConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (!(v is bool x))
          return (object) null;
        string[] strArray = p?.ToString()?.Split('-');
        int num1 = int.Parse(((IEnumerable<string>) strArray).First<string>());
        int num2 = int.Parse(((IEnumerable<string>) strArray).Last<string>());
        return x ? new Thickness((double) num1) : (object) new Thickness((double) num2);
      })));
      // Splits the parameter the same way but parses with AsDouble: "1-0.4" gives 1.0 for true and
      // 0.4 for false.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToDoubleConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (!(v is bool x))
          return (object) null;
        double? nullable1 = ((IEnumerable<string>) p?.ToString()?.Split('-')).First<string>().AsDouble();
        double? nullable2 = ((IEnumerable<string>) p?.ToString()?.Split('-')).Last<string>().AsDouble();
        return x ? (object) nullable1.Value : (object) nullable2.Value;
      })));
      // Needs at least two parts and uses the first and the last, so "Yes-No-Maybe" gives "Yes"
      // for true and "Maybe" for false. Fewer parts, or a value that is not a bool, give null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToStringConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (!(v is bool x))
          return (object) null;
        string[] strArray = p?.ToString()?.Split('-');
        if (strArray == null || strArray.Length < 2)
          return (object) null;
        string str1 = ((IEnumerable<string>) strArray).First<string>();
        string str2 = ((IEnumerable<string>) strArray).Last<string>();
        return x ? (object) str1 : (object) str2;
      })));
      // Formats a positive span as hh:mm:ss. Zero and negative spans give an empty string.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ZeroTimeSpanConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is TimeSpan timeSpan && timeSpan > TimeSpan.Zero ? (object) timeSpan.ToString("hh\\:mm\\:ss") : (object) string.Empty)));
      // Visible only for a positive TimeSpan.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ZeroTimeSpanVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        return v is TimeSpan timeSpan && timeSpan > TimeSpan.Zero ? visibilityVisible() : visibilityCollapsed();
      })));
      // Compares the model size with 100 megabytes in Humanizer's binary units, which is
      // 104,857,600 bytes. A 75 MB model gets the "Whisper_Code_PreferSpeed" text; anything at or
      // above the limit gets "Whisper_Code_PreferQuality". A value that is not a model gives null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("PreferPerfQuality", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        WhisperModel whisperModel = v as WhisperModel;
        return whisperModel != null ? (object) (whisperModel.Size < 100L.Megabytes().Bytes ? Extension.Translate("Whisper_Code_PreferSpeed") : Extension.Translate("Whisper_Code_PreferQuality")) : (object) null;
      })));
      // ITranslatable values go through ExtInternal.Translate. Any other value is translated from
      // its text, and null gives an empty string.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ITranslateConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.ITranslatable toTranslate ? (object) ExtInternal.Translate(toTranslate) : (object) (v?.ToString().Translate() ?? string.Empty))));
      // Translates the first part of a "true-false" parameter for true and the last part for
      // false. A value that is not a bool, or a parameter that is not a string, gives an empty
      // string.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToTranslate", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (v is bool x && p is string str)
        {
          string[] source = str.Split('-');
          return x ? (object) source.FirstOrDefault<string>().Translate() : (object) source.LastOrDefault<string>().Translate();
        }
        return (object) string.Empty;
      })));
      // Empty text collapses and non-empty text shows. "r" passes the negated flag, so empty text
      // shows instead.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("strvis", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool flag = System.SystemExtension.IsEmptyItems<char>(v?.ToString());
        Func<bool, object> func = (Func<bool, object>) (x => !x ? visibilityVisible() : visibilityCollapsed());
        return (p?.ToString() ?? "") == "r" ? func(!flag) : func(flag);
      })));
      // Serializes any non-null value with ToJSONString. Null stays null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("tojson", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v != null ? (object) v.ToJSONString<object>(true, true) : (object) null)));
      // True, and any value that is not a bool, give Left. Only false gives Right.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToHorizontalAlignment", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is bool x) ? (object) HorizontalAlignment.Left : (x ? (object) HorizontalAlignment.Left : (object) HorizontalAlignment.Right))));
      // Reports whether the value is null. With "r" it reports whether the value is set.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ntb", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool flag = v == null;
        if ((p?.ToString() ?? "") == "r")
          flag = !flag;
        return (object) flag;
      })));
      // Loads the file named by the value from Assets\ControlImages, using "AppLogo" as the
      // IfEmptyUse alternative name. The value must include the file extension. The bytes are read
      // into memory and set synchronously. A missing file gives null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("IconFileToImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string path = $"{NativeResource.appxFolder}\\Assets\\ControlImages\\{(v?.ToString()).IfEmptyUse("AppLogo")}";
        if (File.Exists(path))
        {
          byte[] buffer = File.ReadAllBytes(path);
          Image image = new Image();
          BitmapImage bitmapImage = new BitmapImage();
          bitmapImage.SetSource((IRandomAccessStream) new MemoryStream(buffer).AsRandomAccessStream());
          image.Source = (ImageSource) bitmapImage;
          return (object) image;
        }
        return (object) null;
      })));
      // Loads the same way from the Assets folder, but appends ".png" to the name.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("AssetIconToImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string path = $"{NativeResource.appxFolder}\\Assets\\{(v?.ToString()).IfEmptyUse("AppLogo")}.png";
        if (File.Exists(path))
        {
          byte[] buffer = File.ReadAllBytes(path);
          Image image = new Image();
          BitmapImage bitmapImage = new BitmapImage();
          bitmapImage.SetSource((IRandomAccessStream) new MemoryStream(buffer).AsRandomAccessStream());
          image.Source = (ImageSource) bitmapImage;
          return (object) image;
        }
        return (object) null;
      })));
      // Uses the first avatar path whose file name starts with the speaker's ShortName. With no
      // match the path is null, File.Exists returns false for null, and the result is null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SpeakerWAVToImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((value, parameter) =>
      {
        if (!(value is SpeakerWAV speakerWav))
          return (object) null;
        string path = ((IEnumerable<string>) NativeResource.ttsspeakersavatars).FirstOrDefault<string>((Func<string, bool>) (c => new FileInfo(c).Name.StartsWith(speakerWav.ShortName)));
        if (!File.Exists(path))
          return (object) null;
        byte[] buffer = File.ReadAllBytes(path);
        Image image = new Image();
        BitmapImage bitmapImage = new BitmapImage();
        bitmapImage.SetSource((IRandomAccessStream) new MemoryStream(buffer).AsRandomAccessStream());
        image.Source = (ImageSource) bitmapImage;
        return (object) image;
      })));
      // Chooses a flag for a group of voice-clone entries using the first entry's SpeakerWAV. The
      // USA flag name is the default, and it also applies to values that are not groups.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("FlagsToImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((value1, paramter1) =>
      {
        string str1 = "United States of America(USA)";
        // The flag folder is listed on every conversion, before the value is checked.
        FileInfo[] array = ((IEnumerable<string>) Directory.GetFiles(NativeResource.getFlagFolder())).Select<string, FileInfo>((Func<string, FileInfo>) (c => new FileInfo(c))).ToArray<FileInfo>();
        string str2 = (string) null;
        if (value1 is IGrouping<string, TTSVoiceCloneViewModel> source)
        {
          TTSVoiceCloneViewModel voiceCloneViewModel = source.FirstOrDefault<TTSVoiceCloneViewModel>();
          string localeName = voiceCloneViewModel?.SpeakerWAV?.LocaleName;
          // Takes the country from the last parenthesised part of LocaleName. "English (United
          // Kingdom)" splits to "United Kingdom)", which trims to "United Kingdom", and the first
          // flag file whose name contains that text is used.
          if (localeName != null && ((IEnumerable<char>) localeName).IsNotEmptyItems<char>() && localeName.Contains('('))
          {
            string countryName = ((IEnumerable<string>) localeName.Split('(')).LastOrDefault<string>().Trim(')');
            FileInfo fileInfo = ((IEnumerable<FileInfo>) array).FirstOrDefault<FileInfo>((Func<FileInfo, bool>) (c => c.Name.Contains(countryName)));
            if (fileInfo != null)
              str2 = fileInfo.FullName;
          }
          // Only when no file matched does the locale code pick a fallback name. Three codes have
          // their own names; every other code keeps the USA default.
          if (((IEnumerable<char>) str2).IsEmptyItems<char>())
          {
            string locale = voiceCloneViewModel?.SpeakerWAV?.Locale;
            if (locale != null && ((IEnumerable<char>) locale).IsNotEmptyItems<char>())
            {
              if (locale == "en-HK")
                str1 = "Hong Kong";
              if (locale == "vi-VN")
                str1 = "Viet Nam";
              if (locale == "sw-CD")
                str1 = "Congo-Kinshasa(Zaire)";
            }
          }
        }
        // The fallback name becomes appxFolder\flags\{name}.png. If that file is missing, the
        // result is null.
        if (((IEnumerable<char>) str2).IsEmptyItems<char>())
          str2 = $"{NativeResource.appxFolder}\\flags\\{str1}.png";
        if (!File.Exists(str2))
          return (object) null;
        byte[] buffer = File.ReadAllBytes(str2);
        Image image = new Image();
        BitmapImage bitmapImage = new BitmapImage();
        bitmapImage.SetSource((IRandomAccessStream) new MemoryStream(buffer).AsRandomAccessStream());
        image.Source = (ImageSource) bitmapImage;
        return (object) image;
      })));
      // Chooses an icon for an audio device. Values that are not devices, and devices no rule
      // matches, get the generic AutomationProperties image.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("DeviceNameToImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string path = $"{NativeResource.appxFolder}/Assets/ControlImages/AutomationProperties.png";
        if (v is AudioDevice audioDevice && audioDevice != null)
        {
          // The "deviceicons.json" runtime config is parsed into the shape of the anonymous
          // template: a "regex" list of pattern/icon pairs. The empty values inside the template
          // only define that shape.
          string value = SystemHelper.TryGetValue(RuntimeService.RuntimeConfigs, "deviceicons.json");
          if (((IEnumerable<char>) value).IsNotEmptyItems<char>())
          {
            foreach (var dict in value.FromJSONObject(new
            {
              regex = new[]
              {
                new { pattern = "", icon = "" }
              }
            }).regex)
            {
              // The single | evaluates both matches. A rule applies when its pattern matches
              // either the device name or the device id, and a null name or id is matched as "".
              bool flag = Regex.IsMatch(audioDevice.Name ?? "", dict.pattern) | Regex.IsMatch(audioDevice.Id ?? "", dict.pattern);
              // The icon field names another runtime config entry whose text is decoded by
              // FromBase64ToBytes into image bytes. The first rule that both matches and has
              // non-empty data wins.
              string str = SystemHelper.TryGetValue(RuntimeService.RuntimeConfigs, dict.icon);
              if (((IEnumerable<char>) str).IsNotEmptyItems<char>() & flag)
              {
                IRandomAccessStream randomAccessStream = new MemoryStream(str.FromBase64ToBytes()).AsRandomAccessStream();
                Image image1 = new Image();
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.SetSource(randomAccessStream);
                image1.Source = (ImageSource) bitmapImage;
                return (object) image1;
              }
            }
          }
        }
        byte[] buffer = File.ReadAllBytes(path);
        Image image = new Image();
        BitmapImage bitmapImage1 = new BitmapImage();
        bitmapImage1.SetSource((IRandomAccessStream) new MemoryStream(buffer).AsRandomAccessStream());
        image.Source = (ImageSource) bitmapImage1;
        return (object) image;
      })));
      // Compares the value's text with "True", which is the text of true. A bool true or the exact
      // string "True" gives Multiple; anything else, including lower-case "true", gives Extended.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToListViewSelectionModeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (v?.ToString() ?? "") == true.ToString() ? (object) ListViewSelectionMode.Multiple : (object) ListViewSelectionMode.Extended)));
      // Returns an Accept symbol icon when the parameter text equals the value text, and null
      // otherwise.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("DownloadListSortByConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string b = v.ToString();
        return !(p.ToString() == b) ? (object) null : (object) new SymbolIcon()
        {
          Symbol = Symbol.Accept
        };
      })));
      // Returns a Uri only for absolute URI text. Relative, invalid or null text gives null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StringImageToUriConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string input = v?.ToString();
        return input == null || !Uri.TryCreate(input, UriKind.Absolute, out Uri _) ? (object) null : (object) new Uri(input);
      })));
      // Translates strings and keeps the source text when the translation is empty. Values that
      // are not strings pass through unchanged.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("Translate3Converter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is string source) ? v : (object) source.Translate().IfEmptyUse(source))));
      // Grades a double: below 30 is red, from 30 up to below 70 is yellow, and 70 or more is
      // green, so 45 gives yellow. Values that are not doubles, and NaN (for which both
      // comparisons are false), give green.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("DoubleToColorBrushConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (v is double d)
        {
          if (d < 30.0)
            return (object) new SolidColorBrush(Colors.Red);
          if (d < 70.0)
            return (object) new SolidColorBrush(Colors.Yellow);
        }
        return (object) new SolidColorBrush(Colors.Green);
      })));
      // Visible when the value equals the parameter parsed as a member name of LoginPageType.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SubscriptionPageTypeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is LoginPageType loginPageType && Enum.TryParse<LoginPageType>(p.ToString(), out LoginPageType result) && loginPageType == result ? visibilityVisible() : visibilityCollapsed())));
      // Turns one of four named colours, chosen from a "true-false" parameter such as
      // "Red01-Gray01", into a brush. Unknown names, a value that is not a bool, or a parameter
      // that is not a string give null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SelectBrushConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (v is bool)
        {
          bool flag = (bool) v;
          if (p is string str)
          {
            string[] source = str.Split('-');
            if (source != null)
            {
              string strmap = !flag ? ((IEnumerable<string>) source).LastOrDefault<string>() : ((IEnumerable<string>) source).FirstOrDefault<string>();
              if (strmap == "Red01")
                return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 134, (byte) 27, (byte) 45));
              if (strmap == "Gray01")
                return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 66, (byte) 66, (byte) 66));
              if (strmap == "Green01")
                return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 138, (byte) 226, (byte) 138));
              if (strmap == "Blue01")
                return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 0, (byte) 122, (byte) 138));
            }
          }
        }
        return (object) null;
      })));
      // Returns a Color, not a brush. True gives the SystemAccentColor resource; anything else
      // gives the colour of CardStrokeColorDefaultBrush. Both are read from the current
      // application's resources on each call.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SelectionBorderColorConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (v is bool)
        {
          bool flag = (bool) v;
          if (flag)
            return (object) (Windows.UI.Color) Microsoft.UI.Xaml.Application.Current.Resources[(object) "SystemAccentColor"];
          return (object) ((SolidColorBrush) Microsoft.UI.Xaml.Application.Current.Resources[(object) "CardStrokeColorDefaultBrush"]).Color;
        }
        return (object) ((SolidColorBrush) Microsoft.UI.Xaml.Application.Current.Resources[(object) "CardStrokeColorDefaultBrush"]).Color;
      })));
      // Chooses one of two glyph strings. The value is cast directly to bool.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ExpandCollapseGlyphConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (bool) v ? (object) "\uE70E" : (object) "\uE70D")));
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ChatAlignmentConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (bool) v ? (object) HorizontalAlignment.Right : (object) HorizontalAlignment.Left)));
      // False reuses the CardBackgroundFillColorSecondaryBrush resource. True builds a new brush
      // from SystemAccentColor on each call.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ChatBackgroundConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(bool) v ? (object) (Brush) Microsoft.UI.Xaml.Application.Current.Resources[(object) "CardBackgroundFillColorSecondaryBrush"] : (object) new SolidColorBrush((Windows.UI.Color) Microsoft.UI.Xaml.Application.Current.Resources[(object) "SystemAccentColor"]))));
      // True gives a corner radius of 3 and false gives 12. The value must be a boxed bool.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("GenreIsExporeCornerRadiusConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        return (object) ((bool) v ? new CornerRadius(3.0) : new CornerRadius(12.0));
      })));
      // True adds a right margin of 22; false gives no margin.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("GenreIsExporeMarginConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        return (object) ((bool) v ? new Thickness(0.0, 0.0, 22.0, 0.0) : new Thickness(0.0, 0.0, 0.0, 0.0));
      })));
      // Counts only IList values; other sequences and null are treated as empty. A non-empty list
      // shows, and "r" swaps this.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("HasItemsConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if ((p?.ToString() ?? "") == "r")
        {
          IList source = v as IList;
          return source != null && source.Count > 0 ? visibilityCollapsed() : visibilityVisible();
        }
        IList source1 = v as IList;
        return source1 != null && source1.Count > 0 ? visibilityVisible() : visibilityCollapsed();
      })));
      // Unknown gives empty text. Year, Title and Rating use translated keys through TranslateKey,
      // and any other member falls back to its enum name.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SortOptionStringConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (v is dalnefen.Toolkit14.SortOption)
        {
          dalnefen.Toolkit14.SortOption sortOption = (dalnefen.Toolkit14.SortOption) v;
          if (sortOption == dalnefen.Toolkit14.SortOption.Unknown)
            return (object) string.Empty;
          if (sortOption == dalnefen.Toolkit14.SortOption.Year)
            return (object) TranslateKey("IXREVIK_Code_YEAR");
          if (sortOption == dalnefen.Toolkit14.SortOption.Title)
            return (object) TranslateKey("IXREVIK_Code_TITLE");
          if (sortOption == dalnefen.Toolkit14.SortOption.Rating)
            return (object) TranslateKey("IXREVIK_Code_Rating");
          return (object) sortOption.ToString();
        }
        return (object) string.Empty;
      })));
      // Visible for every SortOption except Unknown. Values of other types collapse.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SortOptionVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.SortOption sortOption && sortOption != dalnefen.Toolkit14.SortOption.Unknown ? (object) Visibility.Visible : (object) Visibility.Collapsed)));
      // Joins the queued lines in queue order, one per line. Values that are not a string queue
      // give an empty string.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("QueueMessageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is Queue<string> source ? (object) string.Join(Environment.NewLine, (IEnumerable<string>) source) : (object) string.Empty)));
      // Builds an image from the value's URI text. An integer parameter other than 0 replaces
      // "/original/" with a width segment, so ".../original/p.jpg" with "300" becomes
      // ".../w300/p.jpg". Empty text, or text that is not a URI, gives null.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BitmapImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        string uriString = v?.ToString() ?? string.Empty;
        if (((IEnumerable<char>) uriString).IsEmptyItems<char>())
          return (object) null;
        int result1;
        if (int.TryParse(p?.ToString(), out result1) && result1 != 0)
          uriString = uriString.Replace("/original/", $"/w{result1}/");
        Uri result2;
        return !Uri.TryCreate(uriString, UriKind.RelativeOrAbsolute, out result2) ? (object) null : (object) new BitmapImage(result2);
      })));
      // Counts the '1' characters as seconds and humanizes with precision 1, so only the largest
      // unit shows: 3700 ones give 3700 s, which is "1 hour" in English. All other characters are
      // ignored. Empty text and values that are not strings give empty text.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SessionValueToTimeSpanStrConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is string str1) || !((IEnumerable<char>) str1).IsNotEmptyItems<char>() ? (object) string.Empty : (object) TimeSpan.FromSeconds((double) ((IEnumerable<char>) str1).Count<char>((Func<char, bool>) (c => c == '1'))).Humanize(1))));
      // A true value with a numeric parameter gives that uniform thickness, so "4" gives 4. False,
      // or a parameter that is not numeric, gives zero.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolThicknessConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (Convert.ToBoolean(v))
        {
          double result;
          if (double.TryParse(p?.ToString(), out result))
            return (object) new Thickness(result);
        }
        return (object) new Thickness(0.0);
      })));
      // These converters are added only when IsScorpioPlayerApp is set. Several keys here also
      // appear above, so for those keys the order of registration matters.
      if (AppGlobalSettings.IsScorpioPlayerApp)
      {
        // Only a true value uses the parameter, and only its first '-' part, which StringToColor
        // turns into a colour. False, values that are not bools, and a missing parameter give
        // gray.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ThemedBrushConverter", new dalnefen.Toolkit14.SimpleConverter(new Func<object, object, object>((object x, object y) => 
        {
          bool x1 = false;
          int n;
          if (x is bool)
          {
            x1 = (bool)x;
            n = 1;
          }
          else
          {
            n = 0;
          }
          // n is 1 only when the value is a bool, so n & x1 is non-zero exactly when the value is
          // a bool equal to true.
          object object1 = (n & (x1 ? 1 : 0)) != 0 ? (object)y?.ToString()?.Split('-') : (object)(string[])null;
          string[] cols = (string[])object1;
          if (cols == null)
          {
            return new SolidColorBrush(Colors.Gray);
          }
          return new SolidColorBrush(ConvertExtension.StringToColor((object)cols.FirstOrDefault<string>()));
        })));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("DoubleToColorBrushConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (v is double d)
          {
            if (d < 30.0)
              return (object) new SolidColorBrush(Colors.Red);
            if (d < 70.0)
              return (object) new SolidColorBrush(Colors.Yellow);
          }
          return (object) new SolidColorBrush(Colors.Green);
        })));
        // Settings items with a FallbackIconUrl get an IconCellControl; all other items get a
        // DefaultCellControl. Values that are not items give null.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("CellItemConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.SetttingsGroup.Item toSet ? (object) (!((IEnumerable<char>) toSet.Extension?.FallbackIconUrl).IsNotEmptyItems<char>() ? (object) new DefaultCellControl(toSet, false) : (object) new IconCellControl(toSet)) : (object) null)));
        // Visible only for items whose Type is "PageGroup" or "MultiValue".
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("HasIconConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is dalnefen.Toolkit14.SetttingsGroup.Item toSet) || !(toSet.Type == "PageGroup") && !(toSet.Type == "MultiValue") ? (object) Visibility.Collapsed : (object) Visibility.Visible)));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ITranslateConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.ITranslatable toTranslate ? (object) XamarinExtension.Translate(toTranslate) : (object) (v?.ToString().Translate() ?? string.Empty))));
        // Copies each CastItem into a new one that carries only Birthday, CharacterOrRole,
        // IdOrName, Name and Poster, and wraps the copies in a new ObservableCollection. Other
        // fields are not copied.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("PeoplesItemsConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is IEnumerable<dalnefen.Toolkit14.CastItem> source ? (object) new ObservableCollection<dalnefen.Toolkit14.IItem>(source.Select<dalnefen.Toolkit14.CastItem, dalnefen.Toolkit14.IItem>((Func<dalnefen.Toolkit14.CastItem, dalnefen.Toolkit14.IItem>) (xx => (dalnefen.Toolkit14.IItem) new dalnefen.Toolkit14.CastItem()
        {
          Birthday = xx.Birthday,
          CharacterOrRole = xx.CharacterOrRole,
          IdOrName = xx.IdOrName,
          Name = xx.Name,
          Poster = xx.Poster
        }))) : (object) null)));
        // Upper-cases the value's text using invariant culture rules. Null stays null.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("UpperConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v == null ? (object) null : (object) v.ToString()?.ToUpperInvariant())));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MoreIndicatorConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is dalnefen.Toolkit14.SetttingsGroup.Item toSet) || !(toSet.Type == "PageGroup") && !(toSet.Type == "MultiValue") ? (object) Visibility.Collapsed : (object) Visibility.Visible)));
        // Rewrites the width the same way as the earlier BitmapImageConverter, with two
        // differences: on an iPad a requested width of 300 is raised to 500, and only absolute
        // URIs are accepted.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BitmapImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          string uriString = v?.ToString() ?? string.Empty;
          if (((IEnumerable<char>) uriString).IsEmptyItems<char>())
            return (object) null;
          int result1;
          if (int.TryParse(p?.ToString(), out result1) && result1 != 0)
          {
            if (XamarinExtension.IsiPad && result1 == 300)
              result1 = 500;
            uriString = uriString.Replace("/original/", $"/w{result1}/");
          }
          Uri result2;
          return !Uri.TryCreate(uriString, UriKind.Absolute, out result2) ? (object) null : (object) new BitmapImage(result2);
        })));
        // Visible for non-empty text.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("NullToVisiblityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (object) (!string.IsNullOrEmpty(v?.ToString()) ? Visibility.Visible : Visibility.Collapsed))));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("IsCastingBrushConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          Func<bool, object, object, object> func = (Func<bool, object, object, object>) ((bool x, object bgColor, object changedColor) => !x ? bgColor : changedColor);
          bool x1 = XamarinExtension.IsDarkTheme();
          SolidColorBrush solidColorBrush = x1 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black);
          SolidColorBrush changedColor = new SolidColorBrush(Colors.LightBlue);
          return func((bool) v, (object) solidColorBrush, (object) changedColor);
        })));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("GenreIsExporeCornerRadiusConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          return (object) ((bool) v ? new CornerRadius(3.0) : new CornerRadius(12.0));
        })));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("GenreIsExporeMarginConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          return (object) ((bool) v ? new Thickness(0.0, 0.0, 22.0, 0.0) : new Thickness(0.0, 0.0, 0.0, 0.0));
        })));
        // True adds a right padding of 22; false gives none.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("GenreIsExporePaddingConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          return (object) ((bool) v ? new Thickness(0.0, 0.0, 22.0, 0.0) : new Thickness(0.0, 0.0, 0.0, 0.0));
        })));
        // True adds a right border of 1; false gives none.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("GenreIsExporeBorderThicknessConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          return (object) ((bool) v ? new Thickness(0.0, 0.0, 1.0, 0.0) : new Thickness(0.0, 0.0, 0.0, 0.0));
        })));
        // Multiplies a double by the numeric parameter, so 200 with "0.5" gives 100. Otherwise the
        // value passes through unchanged.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("RatioConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (v is double num1 && double.TryParse(p?.ToString(), out double result))
            return (object) (num1 * result);
          return v;
        })));
        // Formats an episode as "index. title", for example "3. Pilot".
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("EpisodeNumberTitleConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.EpisodeItem episodeItem ? (object) string.Format("{0}. {1}", (object) episodeItem.EpisodeIndex, (object) episodeItem.Title) : (object) string.Empty)));
        // Compares the two texts exactly, case included. A null value and a null parameter count
        // as equal.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ValueEqParamVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v?.ToString() == p?.ToString() ? (object) Visibility.Visible : (object) Visibility.Collapsed)));
        // Full opacity when the value text equals the parameter text, and 0.6 otherwise.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ValueEqParamOpacityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v?.ToString() == p?.ToString() ? (object) 1.0 : (object) 0.6)));
        // Scales the value by the parameter as a percentage, with both parsed using invariant
        // culture: 400 with "25" gives 100.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("DoubleStarConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (object) (v.ToString().ToDoubleInvariantCulture() * (p.ToString().ToDoubleInvariantCulture() / 100.0)))));
        // Splits comma-separated text into an array and drops empty entries, so "a,,b" gives
        // ["a","b"]. Text with no comma, and values that are not strings, pass through unchanged,
        // so a single item stays a string.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ValuesConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (v is string str1 && str1.Contains(","))
          {
            string[] array = str1.Split(new char[1]{ ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (array != null)
              return (object) ((IEnumerable<string>) array).ToArray<string>();
          }
          return v;
        })));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("LoginPageTypeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is LoginPageType loginPageType && Enum.TryParse<LoginPageType>(p.ToString(), out LoginPageType result) && loginPageType == result ? (object) Visibility.Visible : (object) Visibility.Collapsed)));
        // Negates the value, which must be a boxed bool.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ReserseBool", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (object) !(bool) v)));
        // Drops empty entries and "N/A", translates the rest and joins them with ", ". A single
        // remaining entry is returned alone, and no entries gives null.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ToCommaStringConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (!(v is string[] source))
            return v;
          string[] array = ((IEnumerable<string>) source).Where<string>((Func<string, bool>) (c => ((IEnumerable<char>) c).IsNotEmptyItems<char>() && c != "N/A")).Select<string, string>((Func<string, string>) (c => Extension.Translate(c))).ToArray<string>();
          return array.Length > 1 ? (object) string.Join(", ", array) : (object) ((IEnumerable<string>) array).FirstOrDefault<string>();
        })));
        // Builds a summary such as "1999 · 136min · Action, Sci-Fi" from year, duration and
        // genres, adding each part only when it is present. When Year is missing, the text begins
        // with the separator. Values that are not movies pass through unchanged.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MovieBasicToInfoBarConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (!(v is dalnefen.Toolkit14.IMovieBasic movieBasic))
            return v;
          StringBuilder stringBuilder = new StringBuilder();
          int? year = movieBasic.Year;
          if (year.HasValue)
          {
            int num = year.GetValueOrDefault();
            stringBuilder.Append(num);
          }
          int? duration = movieBasic.Duration;
          if (duration.HasValue)
          {
            int num = duration.GetValueOrDefault();
            stringBuilder.Append(" · ");
            stringBuilder.Append($"{num}{"min"}");
          }
          string[] genres = movieBasic.Genres;
          if (genres != null && genres.Length != 0)
          {
            // Reuses the registered ToCommaStringConverter, looked up by key at conversion time,
            // so that key must already be in the table by then.
            object obj = dalnefen.Toolkit14.FuncConverter.Converters["ToCommaStringConverter"].Convert(genres, (Type) null, (object) null, (string) null);
            stringBuilder.Append(" · ");
            stringBuilder.Append(obj);
          }
          return (object) stringBuilder.ToString();
        })));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("TaglineConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is string str) ? (object) string.Empty : (object) str.TakeFirstSentence())));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("TranslateCommaConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is string source ? (object) XamarinExtension.TranslateComma(source) : v)));
        // Returns a 30×30 vertically centred Image showing the folder bits for true and the file
        // bits for false. The value must be a boxed bool.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("IsFolderImageConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          bool flag = (bool) v;
          Image image = new Image()
          {
            Width = 30.0,
            Height = 30.0,
            VerticalAlignment = VerticalAlignment.Center
          };
          byte[] sourceBits = flag ? XamarinExtension.folderBits : XamarinExtension.fileBits;
          image.SetImageSource(sourceBits);
          return (object) image;
        })));
        // Ignores the value and the parameter and returns 80% of the window width, for example 800
        // for a window 1000 wide.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ScreenWidthConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (object) (XamarinExtension.GetWindowWidth() * 0.8))));
        // Visible when at least one file has subtitle language titles.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SubtitlesInfoVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is ObservableCollection<dalnefen.Toolkit14.TheFile> toFiles) || !toFiles.Any<dalnefen.Toolkit14.TheFile>((Func<dalnefen.Toolkit14.TheFile, bool>) (c => !string.IsNullOrEmpty(c.SubtitleLanguageTitles))) ? (object) Visibility.Collapsed : (object) Visibility.Visible)));
        // Among the files that have titles, returns the titles text that sorts highest under the
        // default string order.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SubtitlesInfoTitlesConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (v is ObservableCollection<dalnefen.Toolkit14.TheFile> toFiles)
          {
            IEnumerable<dalnefen.Toolkit14.TheFile> source = toFiles.Where<dalnefen.Toolkit14.TheFile>((Func<dalnefen.Toolkit14.TheFile, bool>) (c => !string.IsNullOrEmpty(c.SubtitleLanguageTitles)));
            dalnefen.Toolkit14.TheFile theFile = source.OrderByDescending<dalnefen.Toolkit14.TheFile, string>((Func<dalnefen.Toolkit14.TheFile, string>) (c => c.SubtitleLanguageTitles)).FirstOrDefault<dalnefen.Toolkit14.TheFile>();
            if (theFile != null)
              return (object) theFile.SubtitleLanguageTitles;
          }
          return (object) string.Empty;
        })));
        // Builds a quality badge. Both AudioChannelCount and VideoWidth must be set; otherwise the
        // result is null.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BestFileConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (v is dalnefen.Toolkit14.TheFile theFile)
          {
            int? audioChannelCount = theFile.AudioChannelCount;
            if (audioChannelCount.HasValue)
            {
              int num1 = audioChannelCount.GetValueOrDefault();
              audioChannelCount = theFile.VideoWidth;
              if (audioChannelCount.HasValue)
              {
                int num2 = audioChannelCount.GetValueOrDefault();
                TextBlock textBlock = new TextBlock();
                // Width bands: below 1280 is SD, 1280 to 1919 is HD, 1920 to 3839 is FHD, and 3840
                // and up is 4K. The starting "HD" is always replaced by one of these bands.
                string text = "HD";
                if (num2 < 1280)
                  text = "SD";
                if (num2 >= 1280 && num2 < 1920)
                  text = "HD";
                if (num2 >= 1920 && num2 < 3840)
                  text = "FHD";
                if (num2 >= 3840)
                  text = "4K";
                textBlock.Inlines.Add((Inline) new Run()
                {
                  Text = text
                });
                // More than two channels add a bold separator and a channel layout. 8 channels
                // give "7.1", more than 8 give "7.1.2", and any other count above 2, such as 3 or
                // 6, gives "5.1". So width 1920 with 6 channels reads "FHD · 5.1".
                if (num1 > 2)
                {
                  string str = "5.1";
                  if (num1 == 8)
                    str = "7.1";
                  if (num1 > 8)
                    str = "7.1.2";
                  textBlock.Inlines.Add((Inline) new Run()
                  {
                    Text = " · ",
                    FontWeight = FontWeights.ExtraBold
                  });
                  textBlock.Inlines.Add((Inline) new Run()
                  {
                    Text = str
                  });
                }
                textBlock.TextWrapping = TextWrapping.Wrap;
                return (object) textBlock;
              }
            }
          }
          return (object) null;
        })));
        // True gives green and false gives white. The value must be a boxed bool.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolBrushConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(bool) v ? (object) new SolidColorBrush(Colors.White) : (object) new SolidColorBrush(Colors.Green))));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("AppBackgroundConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (object) new SolidColorBrush(Colors.Transparent))));
        // Null counts as false. By default false gives 0.3 opacity and true gives 1.0.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToOpacityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          Func<bool, double, double, double> func = (Func<bool, double, double, double>) ((isTrue, isFalseColor, isTrueColor) => !isTrue ? isFalseColor : isTrueColor);
          if (v == null)
            v = (object) false;
          bool isTrue = (bool) v;
          if (!string.IsNullOrEmpty(p?.ToString()))
          {
            // On Android, a "BlurSheet" parameter gives full opacity in both states.
            if (XamarinExtension.IsDROID && p.ToString() == "BlurSheet")
              return (object) 1.0;
            // Otherwise the parameter names the UrlService setting
            // "SMF_BoolToOpacityConverter_{p}". Its numeric text replaces the opacity used for
            // false; a missing or non-numeric setting keeps 0.3.
            string keyValue = dalnefen.Toolkit.UrlService.Get($"SMF_BoolToOpacityConverter_{p}", string.Empty);
            double result;
            if (keyValue != null && !string.IsNullOrEmpty(keyValue) && double.TryParse(keyValue, out result))
              return (object) func(isTrue, result, 1.0);
          }
          return (object) func(isTrue, 0.3, 1.0);
        })));
        // True gives 1.0, and false or a value that is not a bool gives 0.5; "r" swaps the two.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToOpacityHalfConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          bool flag = v is bool num2 && num2;
          return (p?.ToString() ?? "") == "r" ? (object) (flag ? 0.5 : 1.0) : (object) (flag ? 1.0 : 0.5);
        })));
        // Visible when the progress array has entries.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ProgressVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.IIMDbProgress[] dbProgressArray && dbProgressArray.Length != 0 ? (object) Visibility.Visible : (object) Visibility.Collapsed)));
        // Shows the translated "TT_RESUME" text when progress entries exist, and "TT_PLAY"
        // otherwise.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ProgressTextConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.IIMDbProgress[] dbProgressArray && dbProgressArray.Length != 0 ? (object) "TT_RESUME".Translate() : (object) "TT_PLAY".Translate())));
        // Shows the size of an existing, non-empty file with at most two decimals, so 1536 bytes
        // gives "1.5 KB". Empty or missing files give empty text.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ImageFileSizeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          string str = v != null ? v.ToString() : (string) null;
          if (str != null && File.Exists(str))
          {
            long length = new FileInfo(str).Length;
            if (length > 0L)
              return (object) ByteSizeExtensions.Humanize(ByteSize.FromBytes((double) length), "#.##");
          }
          return (object) string.Empty;
        })));
        // Matches only a boxed long or ulong greater than zero. An int value, or zero, gives empty
        // text.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("FileSizeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          switch (v)
          {
            case long num when num > 0L:
              return (object) ByteSizeExtensions.Humanize(ByteSize.FromBytes((double) num), "#.##");
            case ulong num when num > 0UL:
              return (object) ByteSizeExtensions.Humanize(ByteSize.FromBytes((double) num), "#.##");
            default:
              return (object) string.Empty;
          }
        })));
        // Humanizes spans shorter than one hour. Longer spans, and values that are not TimeSpans,
        // give empty text.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("TimeSpanHumanizeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is TimeSpan ts && ts.TotalHours < 1.0 ? (object) TimeSpanHumanizeExtensions.Humanize(ts) ?? "" : (object) string.Empty)));
        // Uses the entry with the latest UpdatedAt, where entries without a date sort last, and
        // scales its 0 to 1 Value to a percentage. An empty array gives 0. A plain double is
        // scaled too, so 0.42 gives 42; any other value gives 0.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ProgressValueConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (v is dalnefen.Toolkit14.IIMDbProgress[] dbProgressArray)
          {
            double? nullable = ((IEnumerable<dalnefen.Toolkit14.IIMDbProgress>) dbProgressArray).OrderByDescending<dalnefen.Toolkit14.IIMDbProgress, DateTimeOffset?>((Func<dalnefen.Toolkit14.IIMDbProgress, DateTimeOffset?>) (c => c.UpdatedAt))?.Select<dalnefen.Toolkit14.IIMDbProgress, double>((Func<dalnefen.Toolkit14.IIMDbProgress, double>) (c => c.Value * 100.0)).FirstOrDefault<double>();
            return (object) nullable.GetValueOrDefault();
          }
          return v is double ? (object) ((double) v * 100.0) : (object) 0.0;
        })));
        // Visible when the movie's Ratings has entries.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("MovieBasicHasRatingsConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is dalnefen.Toolkit14.IMovieBasic movieBasic && System.SystemExtension.IsNotEmptyItems<KeyValuePair<string, double>>((IEnumerable<KeyValuePair<string, double>>) movieBasic.Ratings) ? (object) Visibility.Visible : (object) Visibility.Collapsed)));
        // Collapses empty text and the literal "N/A".
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("IsNullOrEmptyOrNAVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          string str = v?.ToString();
          return (object) (System.SystemExtension.IsEmptyItems<char>(str) || str == "N/A" ? Visibility.Collapsed : Visibility.Visible);
        })));
        // The default background asset path counts as empty and collapses.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("IsNullOrEmptyVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          string str = v?.ToString();
          if (str == "\\Assets\\Images\\background.jpg")
            return (object) Visibility.Collapsed;
          return (object) (System.SystemExtension.IsEmptyItems<char>(str) ? Visibility.Collapsed : Visibility.Visible);
        })));
        // Visible when the sequence has more items than a threshold, which is 1 by default or the
        // integer parameter; with "3", four items show. Only IEnumerable<object> matches, which
        // through covariance covers sequences of reference types but not sequences of value types
        // such as int.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ExtraChangeVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          int result1 = 1;
          int result2;
          if (!string.IsNullOrEmpty(p?.ToString()) && int.TryParse(p.ToString(), out result2))
            result1 = result2;
          return v is IEnumerable<object> source ? (object) (source.Count<object>() > result1 ? Visibility.Visible : Visibility.Collapsed) : (object) Visibility.Collapsed;
        })));
        // Appends " >" to non-empty text; otherwise returns just ">".
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("ExtraStringConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is string str && !string.IsNullOrEmpty(str) ? (object) (str + " >") : (object) ">")));
        // Translates "Season {n}" for an int value. Other values pass through unchanged.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SeasonString2Converter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is int num ? Extension.Translate($"Season {num}") ?? "" : v)));
        // True gives transparent, false gives dark red, and a value that is not a bool gives null.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolAcceptConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is bool flag) ? (object) null : (flag ? (object) new SolidColorBrush(Colors.Transparent) : (object) new SolidColorBrush(Colors.DarkRed)))));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("SelectBrushConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (v is bool)
          {
            bool flag = (bool) v;
            if (p is string str)
            {
              string[] source = str.Split('-');
              if (source != null)
              {
                string strmap = !flag ? ((IEnumerable<string>) source).LastOrDefault<string>() : ((IEnumerable<string>) source).FirstOrDefault<string>();
                if (strmap == "Red01")
                  return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 134, (byte) 27, (byte) 45));
                if (strmap == "Gray01")
                  return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 66, (byte) 66, (byte) 66));
                if (strmap == "Green01")
                  return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 138, (byte) 226, (byte) 138));
                if (strmap == "Blue01")
                  return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 0, (byte) 122, (byte) 138));
              }
            }
          }
          return (object) null;
        })));
        // Returns the Visibility enum directly instead of calling the factories. "r" swaps the
        // result.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          bool flag = Convert.ToBoolean(v);
          return (p?.ToString() ?? "") == "r" ? (object) (flag ? Visibility.Collapsed : Visibility.Visible) : (object) (!flag ? Visibility.Collapsed : Visibility.Visible);
        })));
        // Collapsed when the value text equals the parameter text and visible otherwise, with null
        // and "" counting as equal.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StringIsVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (p?.ToString() ?? "") == (v?.ToString() ?? "") ? (object) Visibility.Collapsed : (object) Visibility.Visible)));
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolThicknessConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (Convert.ToBoolean(v))
          {
            double result;
            if (double.TryParse(p?.ToString(), out result))
              return (object) new Thickness(result);
          }
          return (object) new Thickness(0.0);
        })));
        // Labels a byte count held as a double with the translated parameter, using one decimal:
        // 1,572,864 bytes gives "{label}: 1.5 MB".
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StorageSizeConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (!(v is double bytes2))
            return (object) string.Empty;
          return (object) $"{p.ToString().Translate()}: {(object) ByteSizeExtensions.Humanize(ByteSize.FromBytes(bytes2), "#.#")}";
        })));
        // Collapses when the value, read as IEnumerable<object>, is empty according to
        // IsEmptyItems.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("AnyVisibilityConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (object) (System.SystemExtension.IsEmptyItems<object>(v as IEnumerable<object>) ? Visibility.Collapsed : Visibility.Visible))));
        // Shows up to five provider logos. DistinctByEX removes duplicates keyed on ProviderName,
        // the rest are ordered by ascending DisplayPriority, and the first five are taken. No
        // providers gives null.
        dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("WatchProviders2Converter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
        {
          if (!(v is dalnefen.Toolkit14.WatchProviderItem[] toItems))
            return (object) null;
          dalnefen.Toolkit14.WatchProviderItem[] array = dalnefen.Toolkit.Extension.DistinctByEX<dalnefen.Toolkit14.WatchProviderItem, string>((IEnumerable<dalnefen.Toolkit14.WatchProviderItem>) toItems, (Func<dalnefen.Toolkit14.WatchProviderItem, string>) (c => c.ProviderName)).OrderBy<dalnefen.Toolkit14.WatchProviderItem, int>((Func<dalnefen.Toolkit14.WatchProviderItem, int>) (c => c.DisplayPriority)).Take<dalnefen.Toolkit14.WatchProviderItem>(5).ToArray<dalnefen.Toolkit14.WatchProviderItem>();
          if (array.Length == 0)
            return (object) null;
          StackPanel cell = new StackPanel();
          cell.Orientation = Orientation.Horizontal;
          foreach (dalnefen.Toolkit14.WatchProviderItem watchProviderItem in array)
          {
            // Each logo is 26×26 and loaded from the provider's MyProperty URI.
            Image image = new Image()
            {
              Height = 26.0,
              Width = 26.0,
              Source = (ImageSource) new BitmapImage(new Uri(watchProviderItem.MyProperty))
            };
            // Only the Chromecast logo responds to taps. A tap vibrates and opens the cast menu
            // anchored at the current movie detail page's play button.
            if (watchProviderItem.ProviderName == "Chromecast")
              image.Tapped += (TappedEventHandler) ((x, y) =>
              {
                AppGlobalSettings.TryVibration();
                MockMovieDetailPage movieDetailPage = IOC.Container.GetInstance<IPageAccessor>()?.CurrentMovieDetailPage;
                IOC.Container.GetInstance<ICastManager>().ShowMenuAsync(movieDetailPage.PlayButton, ((HasModalParent) MovieDetailPage.Instance).TheModalParent, (Action<Control>) (c => { }));
              });
            // Each logo sits in a transparent border with corner radius 6, inside a horizontal
            // panel with spacing 6.
            Border border = new Border()
            {
              Background = (Brush) new SolidColorBrush(Colors.Transparent),
              CornerRadius = new CornerRadius(6.0)
            };
            border.Child = (UIElement) image;
            cell.Children.Add((UIElement) border);
          }
          cell.Spacing = 6.0;
          return (object) cell;
        })));
      }
      // Compares the status in lower case, so "Paused" gives "Resume" and any other status,
      // including null, gives "Pause".
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StatusToPauseResumeTooltipConverter_", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (v?.ToString()?.ToLower() ?? "") == "paused" ? (object) "Resume" : (object) "Pause")));
      // Uses the same paused test to choose between two glyph strings.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StatusToPauseResumeGlyphConverter_", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => (v?.ToString()?.ToLower() ?? "") == "paused" ? (object) "\uE768" : (object) "\uE769")));
      // Gives a fixed colour for each lower-cased status name. Unknown statuses and null give
      // transparent.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("StatusToBackgroundConverter_", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        switch (v?.ToString()?.ToLower() ?? "")
        {
          case "downloading":
            return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 0, (byte) 120, (byte) 215));
          case "paused":
            return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 128, (byte) 128, (byte) 128));
          case "finished":
            return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 16, (byte) 124, (byte) 16));
          case "error":
            return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 232, (byte) 17, (byte) 35));
          case "seeding":
            return (object) new SolidColorBrush(Windows.UI.Color.FromArgb(byte.MaxValue, (byte) 0, (byte) 204, (byte) 153));
          default:
            return (object) new SolidColorBrush(Colors.Transparent);
        }
      })));
      // Resolves the selected part of a parameter such as "Green-Red" to a static Colors property
      // by reflection, so true gives Green. The parts are trimmed first, and the name match is
      // case-sensitive.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToColorConverter_", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool x = false;
        int num;
        if (v is bool)
        {
          x = (bool) v;
          num = 1;
        }
        else
          num = 0;
        bool flag = (num & (x ? 1 : 0)) != 0;
        string[] strArray = (p?.ToString() ?? "").Split('-');
        // The parameter must split into exactly two parts; otherwise the result is gray.
        if (strArray.Length != 2)
          return (object) new SolidColorBrush(Colors.Gray);
        string str1 = strArray[0].Trim();
        string str2 = strArray[1].Trim();
        string name = flag ? str1 : str2;
        Windows.UI.Color color = Colors.Gray;
        // Any reflection failure, and any name with no matching property, leaves gray.
        try
        {
          PropertyInfo property = typeof (Colors).GetProperty(name);
          if (property != (PropertyInfo) null)
            color = (Windows.UI.Color) property.GetValue((object) null);
        }
        catch
        {
          color = Colors.Gray;
        }
        return (object) new SolidColorBrush(color);
      })));
      // Reads the static LocalizationUI property named by the selected part. An ITranslatable
      // value is translated; in every other case, including failures, the property name itself is
      // returned as text.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("BoolToTranslateConverter_", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool x = false;
        int num;
        if (v is bool)
        {
          x = (bool) v;
          num = 1;
        }
        else
          num = 0;
        bool flag = (num & (x ? 1 : 0)) != 0;
        string[] strArray = (p?.ToString() ?? "").Split('-');
        if (strArray.Length != 2)
          return (object) string.Empty;
        string propertyName = (flag ? strArray[0] : strArray[1]).Trim();
        try
        {
          PropertyInfo property = typeof (LocalizationUI).GetProperty(propertyName);
          if (property != (PropertyInfo) null && property.GetValue((object) null) is dalnefen.Toolkit14.ITranslatable toTranslate)
            return (object) XamarinExtension.Translate(toTranslate);
        }
        catch
        {
          return (object) propertyName;
        }
        return (object) propertyName;
      })));
      // Formats a DateTime with the parameter as the format string, or with "g" (short date and
      // short time) when there is no parameter. Values that are not DateTimes give empty text.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("DateTimeFormatConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => !(v is DateTime dateTime) ? (object) string.Empty : (object) (p?.ToString() is string str && ((IEnumerable<char>) str).IsNotEmptyItems<char>() ? dateTime.ToString(str) : dateTime.ToString("g")))));
      // A bool true selects the first glyph; anything else selects the second.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("RecordingIconConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) => v is bool flag && flag ? (object) "\uE71A" : (object) "\uE720")));
      // Translates "AIVoiceTyping_Stop" for true and "AIVoiceTyping_Start" otherwise, using "Stop"
      // or "Start" when the translation is empty.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("RecordingTextConverter", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        bool flag = false;
        int num;
        if (v is bool)
        {
          flag = (bool) v;
          num = 1;
        }
        else
          num = 0;
        return (num & (flag ? 1 : 0)) != 0 ? (object) System.SystemExtension.IfEmptyUse(Extension.Translate("AIVoiceTyping_Stop"), "Stop") : (object) System.SystemExtension.IfEmptyUse(Extension.Translate("AIVoiceTyping_Start"), "Start");
      })));
      // Reports whether the value has at least one item. Strings are tested by Length first, then
      // ICollection by Count without enumerating, then any other IEnumerable by enumerating up to
      // its first element. Any other value counts as true when non-null, and null gives false.
      dalnefen.Toolkit14.FuncConverter.Converters.TryAdd("CountToBoolConverter_1", new dalnefen.Toolkit14.SimpleConverter((Func<object, object, object>) ((v, p) =>
      {
        if (v is string text)
          return (object) (text.Length >= 1);
        if (v is ICollection collection)
          return (object) (collection.Count >= 1);
        return v is IEnumerable enumerable ? (object) enumerable.Cast<object>().Any<object>() : (object) (v != null);
      })));
    }

    /// <summary>
    /// Thin wrapper over Extension.Translate that SortOptionStringConverter uses for its translated
    /// labels.
    /// </summary>
    internal static string TranslateKey(string str)
    {
      return Extension.Translate(str);
    }
  }
}
