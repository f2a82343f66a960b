/*
 * Registers named binding converters in the shared FuncConverter.Converters table so bindings can
 * look them up by string key. Each converter is a lambda that takes the bound value and a
 * converter parameter. It maps settings items, grouped items, JObject records or plain values to
 * sizes, brushes, visibility, text, icons or cell controls. Many results come from callbacks on
 * Initializer.CurrentOption (brush, bitmap, font, icon map, UI element, settings accessor and
 * executor), so what they return depends on how those options are configured. The entries exist
 * only after InitConverter has run; ParseColor and ColorSource serve one of the text color
 * converters.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Humanizer;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI;

namespace ParallaxGalleryControl
{
    /// <summary>
    /// Static holder whose only entry point is InitConverter; it keeps no state of its own beyond
    /// the registrations it makes in FuncConverter.Converters.
    /// </summary>
    public static class FuncConverterX
    {
        /// <summary>
        /// Adds every converter in one pass. Each lambda reads Initializer.CurrentOption when a
        /// conversion runs, not when it is registered, so options changed later still affect
        /// results.
        /// </summary>
        public static void InitConverter()
        {
            // Serves group containers: the parameter "Margin" or "Background" selects which
            // property is produced, and the group's kind is taken from the Type of its first item.
            FuncConverter.Converters.TryAdd("CellGrouopConverter", new SimpleConverter((v, p) =>
            {
                if (v is GroupedItem2 group)
                {
                    if (p?.ToString() == "Margin")
                    {
                        // An empty group yields a null type here, so it is treated like any
                        // non-UIElement group and gets the padded margin.
                        var groupType = group.FirstOrDefault()?.Type;

                        if(groupType == "UIElement")
                        {
                            return new Thickness(0);
                        }

                        // Regular groups get 12 left and right and nothing top and bottom; groups
                        // of UIElement items above get zero on all sides.
                        return new Thickness(12, 0, 12, 0);
                    }

                    if (p?.ToString() == "Background")
                    {
                        var groupType = group.FirstOrDefault()?.Type;

                        if (groupType == "UIElement")
                        {
                            return new SolidColorBrush(Colors.Transparent);
                        }

                        // The host may supply a themed brush under the key "CellGroupBackground";
                        // the result is null when no requester is set or it has no brush for that
                        // key.
                        var c2 = Initializer.CurrentOption.BrushRequester?.Invoke("CellGroupBackground");

                        if(c2 != null)
                        {
                            return c2;
                        }

                        // Fallback is dark grey with RGB 30 and alpha 200, which is about 78
                        // percent opaque (200 / 255).
                        return new SolidColorBrush(new Color { R = 30, B = 30, G = 30, A = 200 });
                    }
                }

                // Any non-group value, or a parameter other than Margin or Background, produces
                // null.
                return null;
            }));

            // Chooses either a size or the control that renders one settings item. "Height" and
            // "Width" parameters return numbers; any other parameter falls into a chain of type
            // checks where the first match wins. The "SimulateButton" parameter is passed on as a
            // flag to the icon font and default cells.
            FuncConverter.Converters.TryAdd("CellItemConverter", new SimpleConverter((v, p) =>
            {

                if (v is SetttingsGroup.Item item)
                {
                    if (p?.ToString() == "Height")
                    {
                        // Height is derived as width divided by ratio. For example, width 300 and
                        // ratio 1.5 give 200.
                        if (item.Extension?.Common?.Width is double d)
                        {
                            if (d > 0)
                            {
                                if (item.Extension?.Common?.Ratio is double r)
                                {
                                    if (r != 0)
                                    {
                                        return d / r;
                                    }
                                }
                            }
                        }

                        // NaN is returned when width is missing or not positive, or ratio is
                        // missing or zero. A NaN Height leaves the element auto-sized in XAML.
                        return double.NaN;
                    }

                    if (p?.ToString() == "Width")
                    {
                        if (item.Extension?.Common?.Width is double d)
                        {
                            if (d > 0)
                            {
                                return d;
                            }
                        }

                        // Same NaN fallback as Height, so items without a positive width size to
                        // content.
                        return double.NaN;
                    }

                    // The order of these checks decides the control. A TextBox item gets the input
                    // cell even if it also has icons, because the icon checks come later.
                    if (item.Type == "TextBox")
                    {
                        return new InputCellControl(item);
                    }

                    if (item.Type == "NativeHandler")
                    {
                        // Lazy views are marked NoCache before their CreateView member is
                        // returned. A NativeHandler item without such a RuntimeObj falls through
                        // to the icon and later checks.
                        if (item.RuntimeObj is dalnefen.ToolkitRT.IUIViewLazyer l)
                        {
                            l.NoCache = true;

                            return l.CreateView;
                        }
                    }

                    // A non-empty fallback icon URL wins over an iOS icon font, because this check
                    // runs first.
                    if (item.Extension?.FallbackIconUrl is { } s)
                    {
                        if (s.IsNotEmptyItems())
                        {
                            return new IconCellControl(item);
                        }
                    }

                    if (item.Extension?.iOS?.Icon is { } s2)
                    {
                        if (s2.IsNotEmptyItems())
                        {
                            // Items with an iOS icon font get the icon font cell. Since this
                            // precedes the NativeHandlerButton check, a button item that has an
                            // icon is shown as an icon cell.
                            return new IconFontCellControl(item, p?.ToString() == "SimulateButton");
                        }
                    }

                    if (item.Type == "NativeHandlerButton")
                    {
                        return new ButtonCellControl(item);
                    }

                    if (item.Type == "NativeHandlerPreProcess")
                    {
                        // Runs the host executor under "StringReplacement_Version" with this item
                        // selected. There is no return here, so conversion continues and normally
                        // ends at DefaultCellControl; the side effect repeats every time the
                        // binding converts.
                        Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("StringReplacement_Version", new SetttingsGroupEventArgs
                        {
                            SelectedItem = item
                        });
                    }

                    // MultiValueEXT, MultiValue and TimeSpan items each get their dedicated cell
                    // control, matched by exact type string.
                    if (item.Type == "MultiValueEXT")
                    {
                        return new MultiValueEXTCellControl(item);
                    }


                    if (item.Type == "MultiValue")
                    {
                        return new MultiValueCellControl(item);
                    }

                    if (item.Type == "TimeSpan")
                    {
                        return new TimeSpanCellControl(item);
                    }

                    if (item.Type == "UIElement")
                    {
                        // Same lazy-view path as NativeHandler. If RuntimeObj is not a lazy view,
                        // the host UIElementGettr may supply the element; if that is null too, the
                        // default cell is used.
                        if (item.RuntimeObj is dalnefen.ToolkitRT.IUIViewLazyer l)
                        {
                            l.NoCache = true;

                            return l.CreateView;
                        }

                        if (Initializer.CurrentOption.UIElementGettr?.Invoke(item) is { } e)
                        {
                            return e;
                        }
                    }

                    // Final fallback for any item type not matched above, including a
                    // NativeHandlerPreProcess item after its executor call.
                    return new DefaultCellControl(item, p?.ToString() == "SimulateButton");
                }

                // Values that are not settings items produce null.
                return null;
            }));

            // Passes the bound value straight to the host's FontFamilyRequester. The result is
            // null when no requester is set or it returns null.
            FuncConverter.Converters.TryAdd("FontFamilyPassthroghConverter", new SimpleConverter((v, p) =>
            {
                if (Initializer.CurrentOption.FontFamilyRequester?.Invoke(v) is { } obj)
                {
                    return obj;
                }
                return null;
            }));


            // Returns the option list for MultiValue items. Unlike most converters here, any other
            // value is returned unchanged rather than null.
            FuncConverter.Converters.TryAdd("MultiValueConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if(item.Type == "MultiValue")
                    {
                        return item.Values;
                    }
                }

                return v;
            }));

            // For MultiValueEXT items, the parameter "Selector" returns the full option list. Any
            // other parameter builds the current selection from stored settings plus an extra
            // "Update Values" entry.
            FuncConverter.Converters.TryAdd("MultiValueEXTConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Type == "MultiValueEXT")
                    {
                        if (p?.ToString() == "Selector")
                        {
                            return item.Values;
                        }
                        else
                        {
                            if(Initializer.CurrentOption.DefaultSettingsAccessor is { } s)
                            {
                                // The stored value is a comma-separated list of option keys, for
                                // example "a,c", with the item's DefaultValue used when nothing is
                                // stored.
                                var str = s.GetValue(item.Key, item.DefaultValue);

                                var _default = item.Values.FirstOrDefault();

                                var collection = new List<SetttingsGroup.Item>();

                                // Each stored key is matched against the options by Key. Unknown
                                // keys are dropped, and a key repeated in the string is added
                                // again, keeping the stored order.
                                foreach (var dItem in str.Split(','))
                                {
                                    var j = item.Values.FirstOrDefault(c => c.Key == dItem);
                                    if (j != null)
                                    {
                                        collection.Add(j);
                                    }
                                }

                                // When no stored key matched, the first option stands in as the
                                // selection. With no options at all, the collection stays empty.
                                if (collection.Count == 0 && _default != null)
                                {
                                    collection.Add(_default);
                                }

                                // The first selected option is cloned so the combined entry keeps
                                // its other properties. Key and DisplayName become comma joins, so
                                // options "a"/"Alpha" and "c"/"Gamma" give "a,c" and
                                // "Alpha,Gamma".
                                var val = collection.FirstOrDefault().Clone();

                                val.Key = string.Join(',', collection.Select(c => c.Key));
                                val.DisplayName = string.Join(',', collection.Select(c => c.DisplayName));

                                // A second clone becomes the action entry; its key
                                // IXREVIK_Code_UpdateValues distinguishes it from real options.
                                var customerItem = collection.FirstOrDefault().Clone();

                                customerItem.Key = "IXREVIK_Code_UpdateValues";
                                customerItem.DisplayName = "Update Values";

                                // The update entry is appended after the sequence produced from
                                // the combined entry.
                                return val.AsArrayEX().Append(customerItem).ToArray();
                            }
                        }
                    }
                }

                // Null when the item is not MultiValueEXT or no settings accessor is configured.
                return null;
            }));
            /// <summary>
            /// Vertical | Header | Title
            /// </summary>
            FuncConverter.Converters.TryAdd("BarPositionConverter", new SimpleConverter((v, p) =>
            {
                // Looks up a layout value in LayoutConfig.LayoutTemplate. The bound string is
                // upper-cased first, so its case does not matter, but the parameter is used as the
                // inner key exactly as given.
                if (v is string s)
                {
                    if (p is string p2)
                    {
                        return LayoutConfig.LayoutTemplate[s.ToUpper()][p2];
                    }
                }

                // Non-string values, or a missing parameter, are returned unchanged.
                return v;
            }));
            /// <summary>
            /// Bool -> True-False | Format: <IfTrue>-<IfFalse>
            /// </summary>
            FuncConverter.Converters.TryAdd("BoolToThicknessConverter", new SimpleConverter((v, p) =>
            {
                // Produces a uniform thickness chosen by a bool. For example, parameter "8-0"
                // gives 8 for true and 0 for false.
                var rs = 0.0;

                if (v is bool value)
                {
                    if (p is string s)
                    {
                        // A parameter without a dash leaves the thickness at 0. A side that does
                        // not parse as a number also becomes 0.
                        if (s.Contains('-'))
                        {
                            var s2 = s.Split('-');
                            if (s2 is { })
                            {
                                if (value)
                                {
                                    rs = s2.First().AsDouble() ?? 0;
                                }
                                else
                                {
                                    rs = s2.Last().AsDouble() ?? 0;
                                }
                            }
                        }
                    }
                }

                // The single value is applied to all four sides.
                return new Thickness(rs);
            }));

            // Turns the bound value's string form into Visibility. An empty or missing parameter
            // maps true to Visible; any non-empty parameter inverts the mapping.
            FuncConverter.Converters.TryAdd("BVConverter", new SimpleConverter((v, p) =>
            {
                var value = v?.ToString();

                if (string.IsNullOrEmpty(p?.ToString()))
                {
                    // bool.Parse accepts "True" or "False" in any letter case.
                    return bool.Parse(value) ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    return (bool.Parse(value) ? Visibility.Collapsed : Visibility.Visible);
                }
            }));

            // Reads a property from a JObject named by the parameter. The names DateTime, Seconds,
            // Tags and SE get special formatting, and any other name returns the property's raw
            // text.
            FuncConverter.Converters.TryAdd("JObjectConverter", new SimpleConverter((v, p) =>
            {
                if (v is JObject @object)
                {
                    if (p is string node)
                    {
                        if (node == "DateTime")
                        {
                            // Only a Date-typed token is humanized into relative text. A DateTime
                            // property of another token type falls through to the plain lookup at
                            // the end and returns its raw text.
                            if (@object.Properties()?.Where(c => c.Name == "DateTime")?.FirstOrDefault()?.Value is { } value2)
                            {
                                if (value2.Type == JTokenType.Date)
                                {
                                    var dt = value2.Value<DateTime>();
                                    return dt.Humanize();
                                }
                            }
                        }

                        if (node == "Seconds")
                        {
                            if (@object.Properties()?.FirstOrDefault(c => c.Name == "Seconds")?.Value?.ToString() is { } @string)
                            {
                                if (@string?.AsDouble() is { } sec)
                                {
                                    if(sec > 0)
                                    {
                                        // Positive seconds are humanized as a duration; for
                                        // example, 3600 becomes "1 hour" with Humanizer's default
                                        // precision.
                                        return TimeSpan.FromSeconds(sec).Humanize();
                                    }
                                }
                            }

                            // Missing, unparsable, zero or negative seconds all give an empty
                            // string.
                            return string.Empty;
                        }

                        if (node == "Tags")
                        {
                            // Collects the values of every property whose name starts with "Tag_",
                            // in the object's property order. The result is an empty array when
                            // there are none.
                            return @object.Properties()?.Where(c => c.Name.StartsWith("Tag_")).Select(c => c.Value.ToString())?.ToArray() ?? Array.Empty<string>();
                        }

                        if(node == "SE")
                        {
                            if (@object.Properties()?.Where(c => c.Name == "Season")?.FirstOrDefault()?.Value?.ToString() is { } ses)
                            {
                                if (@object.Properties()?.Where(c => c.Name == "Episode")?.FirstOrDefault()?.Value?.ToString() is { } ses2)
                                {
                                    if(ses.AsDouble() is { } season)
                                    {
                                        if (ses2.AsDouble() is { } episode)
                                        {
                                            // Both numbers must be positive. Values below 10 get a
                                            // leading zero, so season 3 and episode 12 give
                                            // "S03E12".
                                            if(season > 0 && episode > 0)
                                            {
                                                var seasonStirng = season < 10 ? $"0{season}" : season.ToString();
                                                var episodeString = episode < 10 ? $"0{episode}" : episode.ToString();

                                                return $"S{seasonStirng}E{episodeString}";
                                            }
                                        }
                                    }

                                }
                            }

                            // Any missing, unparsable or non-positive part yields an empty string
                            // instead of a partial code.
                            return string.Empty;
                        }

                        // Generic lookup: the first property whose name equals the parameter, as
                        // text, or an empty string.
                        return @object.Properties()?.Where(c => c.Name == node)?.FirstOrDefault()?.Value?.ToString() ?? string.Empty;
                    }
                }

                // Non-JObject values or a non-string parameter give an empty string, not null.
                return string.Empty;
            }));

            // Visible only when the named property exists and its text is not empty by
            // IsEmptyItems.
            FuncConverter.Converters.TryAdd("JObjectVConverter", new SimpleConverter((v, p) =>
            {
                if (v is JObject @object)
                {
                    if (p is string node)
                    {
                        var cc = @object.Properties()?.Where(c => c.Name == node)?.FirstOrDefault()?.Value?.ToString() ?? string.Empty;

                        return cc.IsEmptyItems() ? Visibility.Collapsed : Visibility.Visible;
                    }
                }

                return Visibility.Collapsed;
            }));


            // Returns the named property as a double, or 0.0 when it is missing, empty or not
            // numeric.
            FuncConverter.Converters.TryAdd("JObjectDoubleConverter", new SimpleConverter((v, p) =>
            {
                if (v is JObject @object)
                {
                    if (p is string node)
                    {
                        var cc = @object.Properties()?.Where(c => c.Name == node)?.FirstOrDefault()?.Value?.ToString() ?? string.Empty;

                        if (cc.IsNotEmptyItems())
                        {
                            if (cc.AsDouble() is { } value)
                            {
                                return value;
                            }
                        }
                    }
                }
                return 0.0;
            }));

            // Visible only when the named property parses to a number greater than zero. Zero,
            // negative and non-numeric values collapse.
            FuncConverter.Converters.TryAdd("JObjectDoubleVConverter", new SimpleConverter((v, p) =>
            {
                if (v is JObject @object)
                {
                    if (p is string node)
                    {
                        var cc = @object.Properties()?.Where(c => c.Name == node)?.FirstOrDefault()?.Value?.ToString() ?? string.Empty;

                        if (cc.IsNotEmptyItems())
                        {
                            if (cc.AsDouble() is { } value)
                            {
                                return value > 0 ? Visibility.Visible : Visibility.Collapsed;
                            }
                        }
                    }
                }
                return Visibility.Collapsed;
            }));

            // Empty or null values return null without calling the host's BitmapImageRequester;
            // other strings are passed to it as-is.
            FuncConverter.Converters.TryAdd("BitmapImageConverter", new SimpleConverter((v, p) =>
            {
                var cc = v?.ToString() ?? string.Empty;

                if (cc.IsEmptyItems())
                {
                    return null;
                }

                return Initializer.CurrentOption.BitmapImageRequester?.Invoke(cc);
            }));
            
            // For Slider items, reads the stored value through the settings accessor as a double.
            FuncConverter.Converters.TryAdd("ItemDoubleValueConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Type == "Slider")
                    {
                        if (Initializer.CurrentOption.DefaultSettingsAccessor is { } d)
                        {
                            // Any exception from the accessor or from parsing is caught, and the
                            // result falls back to 0.0.
                            try
                            {
                                if(d.GetValue(item.Key, item.DefaultValue).AsDouble() is { } value)
                                {
                                    return value;
                                }
                            }
                            catch (Exception ex)
                            {

                            }

                            return 0.0;
                        }
                    }
                }
                // Non-slider items or a missing accessor also give 0.0.
                return 0.0;
            }));

            // Parses iOS TextColor strings of the form r_g_b_a, each component between 0 and 1.
            // For example, "1_0.5_0_1" gives red 255, green 127 and alpha 255 (0.5 times 255
            // truncated to 127).
            FuncConverter.Converters.TryAdd("ItemTextColorConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Extension?.iOS?.TextColor is var colorStr)
                    {
                        if (colorStr != null)
                        {
                            if (colorStr.IsNotEmptyItems())
                            {
                                if (colorStr.Split('_') is { } split2)
                                {
                                    // Alpha comes from the fourth part while red, green and blue
                                    // come from the first three, matching the r_g_b_a order.
                                    var a = float.Parse(split2[3]);
                                    var r = float.Parse(split2[0]);
                                    var g = float.Parse(split2[1]);
                                    var b = float.Parse(split2[2]);

                                    Color cb = Color.FromArgb(
                                        (byte)(a * 255),
                                        (byte)(r * 255),
                                        (byte)(g * 255),
                                        (byte)(b * 255));

                                    return new SolidColorBrush(cb);
                                }
                            }
                        }
                    }
                }
                return null;
            }));

            // Resolves an item's iOS icon name to a glyph string. The host IconMapGettr callback
            // is tried first, then the IconMap dictionary, then three built-in names, then a
            // default code.
            FuncConverter.Converters.TryAdd("FontIconConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.PlatformExtension item)
                {
                    var icon = item.iOS?.Icon?.ToString();

                    if (icon is { })
                    {
                        // If the callback returns null, lookup continues with the dictionary
                        // rather than stopping.
                        if (Initializer.CurrentOption.IconMapGettr != null)
                        {
                            if (Initializer.CurrentOption.IconMapGettr?.Invoke(icon) is { } newIcon)
                            {
                                // Mapped codes are passed as hex strings to ToUnicode, which
                                // produces the returned text.
                                return dalnefen.Toolkit.Extension.ToUnicode(newIcon);
                            }
                        }

                        if (Initializer.CurrentOption.IconMap is { } iconMap)
                        {
                            if (iconMap.ContainsKey(icon))
                            {
                                return dalnefen.Toolkit.Extension.ToUnicode(iconMap[icon]);
                            }
                        }

                        if (icon == "folder.fill")
                        {
                            return dalnefen.Toolkit.Extension.ToUnicode("F12B");
                        }

                        if (icon == "video")
                        {
                            return dalnefen.Toolkit.Extension.ToUnicode("EA0C");
                        }

                        if (icon == "textformat.size")
                        {
                            return dalnefen.Toolkit.Extension.ToUnicode("ED1E");
                        }

                        // Any icon name not matched above gets this default code.
                        return dalnefen.Toolkit.Extension.ToUnicode("E70F");
                    }
                }

                // Returns null when the value is not a platform extension or has no icon.
                return null;
            }));

            // Asks the host for an icon-specific brush keyed "ForegroundIcon_" plus the icon name;
            // for example, icon "video" requests "ForegroundIcon_video".
            FuncConverter.Converters.TryAdd("ForegroundConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Extension is { } )
                    {
                        var icon = item.Extension?.iOS?.Icon?.ToString();

                        if (icon is { } && Initializer.CurrentOption.BrushRequester != null)
                        {
                            if(Initializer.CurrentOption.BrushRequester?.Invoke("ForegroundIcon_" + icon) is { } brush)
                            {
                                return brush;
                            }
                        }
                    }
                }

                // Without an icon-specific brush, the accent key is requested. The result is null
                // when no BrushRequester is set.
                return Initializer.CurrentOption.BrushRequester?.Invoke("ForegroundIcon_SystemAccentColor");
            }));

            // Maps an absolute URI string to a local bitmap using only its last path segment; a
            // path ending in /icons/gear.png requests "gear.png".
            FuncConverter.Converters.TryAdd("IconLocalConverter", new SimpleConverter((v, p) =>
            {
                try
                {
                    if (v is string str)
                    {
                        if (Uri.TryCreate(str, UriKind.Absolute, out var uri))
                        {
                            return Initializer.CurrentOption.BitmapImageRequester?.Invoke(uri.Segments.LastOrDefault());
                        }
                    }

                    // Strings that are not absolute URIs, and non-string values, are returned
                    // unchanged.
                    return v;
                }
                catch (Exception ex)
                {
                }

                // Reached only when an exception was caught, in which case the result is null.
                return null;
            }));
            // Shows the icon only for PageGroup and MultiValue items; every other type and every
            // non-item value collapses.
            FuncConverter.Converters.TryAdd("HasIconConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Type == "PageGroup" || item.Type == "MultiValue")
                    {
                        return Visibility.Visible;
                    }
                }

                return Visibility.Collapsed;
            }));

            // Button text is the item's translated text from ExtInternal.Translate.
            FuncConverter.Converters.TryAdd("ButtonContentConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    return ExtInternal.Translate(item);
                }

                return null;
            }));

            // Returns the translated placeholder, or null when the item has none.
            FuncConverter.Converters.TryAdd("PlaceholderTextConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.PlaceHolder is { } ph)
                    {
                        return ExtInternal.Translate(ph);
                    }
                }

                return null;
            }));

            // Only the exact, case-sensitive value "Center" centers the text; anything else,
            // including a missing value, aligns left.
            FuncConverter.Converters.TryAdd("TextAlignmentConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Extension?.iOS?.TextAlign is { } ta)
                    {
                        if (ta.IsNotEmptyItems())
                        {
                            if (ta == "Center")
                            {
                                return TextAlignment.Center;
                            }
                        }
                    }
                }

                return TextAlignment.Left;
            }));

            // Same r_g_b_a parsing as ItemTextColorConverter, but each component is parsed as a
            // double before scaling by 255.
            FuncConverter.Converters.TryAdd("TextColorConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Extension?.iOS?.TextColor is var colorStr)
                    {
                        if (colorStr != null)
                        {
                            if (colorStr.IsNotEmptyItems())
                            {
                                if (colorStr.Split('_') is { } split2)
                                {
                                    if (split2.Length > 0)
                                    {
                                        var a = double.Parse(split2[3]);
                                        var r = double.Parse(split2[0]);
                                        var g = double.Parse(split2[1]);
                                        var b = double.Parse(split2[2]);


                                        Color cb = Color.FromArgb(
                                            (byte)(a * 255),
                                            (byte)(r * 255),
                                            (byte)(g * 255),
                                            (byte)(b * 255));

                                        return new SolidColorBrush(cb);
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }));

            // Visible when the item has subtitle text whose Key is not empty. A missing subtitle
            // collapses.
            FuncConverter.Converters.TryAdd("SubtitleTextVisibilityConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.SubtitleText is { } st)
                    {
                        return st.Key.IsEmptyItems() ? Visibility.Collapsed : Visibility.Visible;
                    }
                }

                return Visibility.Collapsed;
            }));

            FuncConverter.Converters.TryAdd("SubtitleITranslateConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.SubtitleText is { } st)
                    {
                        return ExtInternal.Translate(st);
                    }
                }

                return null;
            }));

            // Translates any ITranslatable. A key containing "UIElement" is first offered to the
            // host as a temporary Item that carries the original object as RuntimeObj, so the host
            // can return a view instead of text.
            FuncConverter.Converters.TryAdd("ITranslateConverter", new SimpleConverter((v, p) =>
            {
                if (v is ITranslatable item)
                {
                    if (item.Key.IsNotEmptyItems())
                    {
                        if (item.Key.Contains("UIElement"))
                        {
                            if (Initializer.CurrentOption.UIElementGettr?.Invoke(new SetttingsGroup.Item
                            {
                                Key = item.Key,
                                DisplayName = item.DisplayName,
                                RuntimeObj = item,
                            }) is { } obj)
                            {
                                return obj;
                            }
                        }
                    }

                    // Reached when the key is empty, has no "UIElement", or the host returned
                    // null; the translated text is returned.
                    return ExtInternal.Translate(item);
                }
                return null;
            }));


            // Parses the item's text color through ParseColor. Any parse failure there yields
            // null, so no brush is returned.
            FuncConverter.Converters.TryAdd("TextColorConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    ColorSource ex;

                    ex.colorStr = item?.Extension?.iOS?.TextColor;

                    if (ex.colorStr != null)
                    {
                        if (ex.colorStr.IsNotEmptyItems())
                        {
                            if (ParseColor(ex.colorStr, ref ex) is { } color)
                            {
                                return new SolidColorBrush(color);
                            }
                        }
                    }
                }
                return null;
            }));

            // Group headers show the translated group key, or null when the key is null.
            FuncConverter.Converters.TryAdd("GroupITranslateConverter", new SimpleConverter((v, p) =>
            {
                if(v is GroupedItem2 group)
                {
                    if (group.Key is { } key)
                    {

                        return ExtInternal.Translate(key);
                    }
                }
                return null;
            }));

            // Collapses headers of groups whose key is empty by IsEmptyItems.
            FuncConverter.Converters.TryAdd("GroupVisibilityConverter", new SimpleConverter((v, p) =>
            {
                if (v is GroupedItem2 group)
                {
                    return group.Key.IsEmptyItems() ? Visibility.Collapsed : Visibility.Visible;
                }

                return Visibility.Collapsed;
            }));


            // Upper-cases the value's text with invariant culture rules so the result does not
            // vary with the current locale; null stays null.
            FuncConverter.Converters.TryAdd("UpperConverter", new SimpleConverter((v, p) =>
            {
                if (v == null)
                {
                    return null;
                }

                return v.ToString()?.ToUpperInvariant();
            }));

            // Same rule as HasIconConverter: only PageGroup and MultiValue items show the more
            // indicator.
            FuncConverter.Converters.TryAdd("MoreIndicatorConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    return item.Type switch
                    {
                        "PageGroup" or "MultiValue" => Visibility.Visible,
                        _ => Visibility.Collapsed,
                    };
                }
                return Visibility.Collapsed;
            }));


            // The parameter names an accessory kind, and it is visible when the item type equals
            // it exactly. Otherwise, only the "Disclosure" accessory can still be visible, as
            // handled below.
            FuncConverter.Converters.TryAdd("AccessoryViewConverter", new SimpleConverter((v, p) =>
            {
                if (v is SetttingsGroup.Item item)
                {
                    if (item.Type == p?.ToString())
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        // RuntimeConfig items without a RuntimeObj show a disclosure accessory.
                        if (item.Type == "RuntimeConfig")
                        {
                            if(item.RuntimeObj is null)
                            {
                                if (p?.ToString() == "Disclosure")
                                {
                                    return Visibility.Visible;
                                }
                            }
                        }

                        // Any type containing "Disclosure", such as "PageDisclosure", shows the
                        // disclosure accessory when the parameter is "Disclosure".
                        if (item.Type.Contains("Disclosure"))
                        {
                            if (p?.ToString() == "Disclosure")
                            {
                                return Visibility.Visible;
                            }
                        }
                    }
                }

                return Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Carries the color string passed by reference into ParseColor.
        /// </summary>
        struct ColorSource
        {
            public string colorStr;
        }

        /// <summary>
        /// Parses the r_g_b_a string held in the ColorSource, with each 0 to 1 component scaled by
        /// 255 into a byte.
        /// </summary>
        static Color? ParseColor(string color, ref ColorSource a)
        {
            try
            {
                var co = a.colorStr.Split('_');

                // When AsDouble returns null, the cast to float throws InvalidOperationException.
                // Missing parts throw IndexOutOfRangeException. Both are caught below.
                var r = (byte)((float)co[0].AsDouble()! * 255);
                var g = (byte)((float)co[1].AsDouble()! * 255);
                var b = (byte)((float)co[2].AsDouble()! * 255);
                var aa = (byte)((float)co[3].AsDouble()! * 255);

                // The fourth part is alpha, so "0_0_1_0.5" gives blue at about half opacity (alpha
                // 127).
                return Color.FromArgb(aa, r, g, b);
            }
            catch(Exception ex)
            {

            }

            // Any parse or index failure returns null, so the caller produces no brush.
            return null;
        }
    }
}
