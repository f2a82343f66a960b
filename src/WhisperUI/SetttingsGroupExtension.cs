/*
 * Turns several kinds of app data into lists of SetttingsGroup.Setting sections for the
 * settings-driven UI. The sources are runtime config groups, cast, collection and profile lists,
 * grouped resource objects, files, downloadable items, subtitle choices, people details, JSON
 * arrays and plain strings. Each ToExtractRuntimeConfig overload fills a dictionary keyed by
 * section name, adds one Item per usable input entry and returns the sections as a list. Most
 * items are of Type "NativeHandler", and their DefaultValue names the handler that runs when the
 * item is picked. Many items hold a DeferedUIView, so their control is built only when its lambda
 * runs. The CastItem overload also registers the "CoverCast" handler in the shared
 * ConstantValues.NativeHandlers table, which the items it builds refer to.
 */
using dalnefen;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Humanizer;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using MoviesFinder;
using Newtonsoft.Json.Linq;
using ParallaxGalleryControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using static System.SystemExtension;

using Windows.Devices.Input;
using Windows.System.Power;

namespace WhisperUI
{
    /// <summary>
    /// Static extension methods only; it holds no fields apart from the handler-name constant, so
    /// every call builds its sections from scratch.
    /// </summary>
    public static class SetttingsGroupExtension
    {
        // Native handler that saves the runtime config (server group) being edited, see ConstantValues.NativeHandlers.
        public const string RuntimeConfigSaveNativeHandler = "SaveNewServer";

        /// <summary>
        /// Parses JSON text into a JObject, catching every exception, so malformed text yields null
        /// rather than an error; callers must check for null.
        /// </summary>
        public static JObject ToJObject(this string json)
        {
            try
            {
                return JObject.Parse(json);
            }
            catch (Exception e)
            {

            }
            return default(JObject);
        }

        /// <summary>
        /// Builds a single "collection" section for a document uri. The section gets one item only
        /// when the app is the Skia macOS build or a keyboard is reported; otherwise the list still
        /// holds one section, with an empty Items list.
        /// </summary>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this string uri, SetttingsGroup.Item item)
        {
            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            dict["collection"] = new SetttingsGroup.Setting
            {
                Items = new List<SetttingsGroup.Item>(),
            };


            // KeyboardCapabilities.KeyboardPresent is an int, and any non-zero value means a
            // keyboard is attached.
            var cap = new KeyboardCapabilities();
            if (AppGlobalSettings.IsSkiaMacOSApp || cap.KeyboardPresent != 0)
            {
                // The caller's item is cloned, so the RuntimeObj and Type set below go on the
                // copy, while DefaultValue and the other fields come from the clone.
                var okItem = item.Clone();
                // The Frame is created lazily by the DelegateIUIViewLazyer lambda, under the key
                // "HotKey".
                okItem.RuntimeObj = new DelegateIUIViewLazyer(() =>
                {
                    var f = new Frame();
                    f.CornerRadius = new CornerRadius(18);
                    // TransparentBackground is a static on DocumentPage, set before Navigate so it
                    // is in place when the page is created; it stays set for later DocumentPage
                    // uses too.
                    DocumentPage.TransparentBackground = true;
                    // The uri is handed to DocumentPage as its navigation parameter.
                    f.Navigate(typeof(DocumentPage), uri);
                    return f;
                }, "HotKey");
                okItem.Type = "NativeHandler";
                dict["collection"].Items.Add(okItem);
            }

            return dict.Select(c => c.Value).ToList();
        }

        /// <summary>
        /// 是一個特殊的轉換runtime config to tab config. (其實是runtime  full)
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this SetttingsGroup[] groups)
        {
            // A null array gives null, while an empty array gives an empty list; callers need to
            // handle both.
            if (groups == null)
            {
                return null;
            }


            //聲明這個設置需要的模版...
            var originalConfig = ConstantValues.GetGroup("runtimetemplates.json", true);


            // One section per runtime type: all groups whose resolved type is the same land in the
            // same section.
            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            foreach (var group in groups)
            {
                // Comparing with false skips groups whose ID is null as well as empty, because a
                // null ID makes the whole expression null, not false.
                if (group?.ID?.IsEmptyItems() == false)
                {
                    var runtimeType = group?.RuntimeSettings?.TryGetValue("RuntimeType");
                    var dynamicType = group?.RuntimeSettings?.TryGetValue("DynamicType");


                    // DynamicType is tried first, with RuntimeType given to IfEmptyUse as the
                    // fallback; a group with neither gets no section at all.
                    var type = dynamicType.IfEmptyUse(runtimeType);

                    if (type != null)
                    {

                        // The first group of a type creates the section, titled from the template
                        // whose Setting key and Item key both equal the type; if no template
                        // matches, DisplayName stays null.
                        if (!dict.ContainsKey(type))
                        {
                            dict[type] = new SetttingsGroup.Setting
                            {
                                DisplayName = originalConfig
                                ?.CloneV2()
                                ?.Settings
                                ?.FirstOrDefault(c => c.Key == type)
                                ?.Items
                                ?.FirstOrDefault(c => c.Key == type)
                                ?.Translate(),
                                Items = new List<SetttingsGroup.Item>(),
                            };
                        }
                        //拿該模版的副本
                        var template = originalConfig
                          ?.CloneV2()
                          ?.Settings
                          ?.FirstOrDefault(c => c.Key == type)
                          ?.Items
                          ?.FirstOrDefault(c => c.Key == type);
                        // A group whose type has no template adds no item, but the section created
                        // above for it stays in the result, possibly empty.
                        if (template != null)
                        {
                            // The template is fetched from a fresh CloneV2 result for each group,
                            // and its settings, key and title are then replaced with the group's
                            // values.
                            template.RuntimeSettings = group.RuntimeSettings;
                            // Using the group ID as the Key keeps several items of one runtime
                            // type apart within the section.
                            template.Key = group.ID;

                            template.DisplayName = group.RuntimeSettings.GetRuntimeConfigDisplayName();

                            dict[type].Items.Add(template);
                        }
                    }
                }
            }

            return dict.Select(c => c.Value).ToList();
        }

        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this CastItem[] casts)
        {
            // A null cast array gives null before the CoverCast handler is registered below.
            if (casts == null)
            {
                return null;
            }

            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            // One "people" section, titled from the first item of the first setting in
            // people.json.
            dict["people"] = new SetttingsGroup.Setting
            {
                DisplayName = ConstantValues.GetGroup("people.json", true)
                ?.CloneV2()
                ?.Settings
                ?.FirstOrDefault()
                ?.Items
                ?.FirstOrDefault()
                ?.Translate(),
                Items = new List<SetttingsGroup.Item>(),
            };

            // Registering here replaces any earlier "CoverCast" entry on every call, so the
            // handler last set is the one that runs when any cover-cast item is picked.
            ConstantValues.NativeHandlers["CoverCast"] = async c =>
            {

                // The picked item's Key is used as the person's IMDb id; when it is null the
                // handler does nothing and just returns the default result.
                var id = c.SelectedItem.Key;
                if (id != null)
                {
                    var VM = IOC.Container.GetInstance<PersonPageViewModel>();
                    VM.IMDbId = id;

                    // ForIOS is set before LoadAsync, which fills ItemDetail.
                    VM.ForIOS = true;

                    await VM.LoadAsync();
                    // The person's related titles become a section through the IPeopleDetail
                    // overload at the end of this class.
                    var config = VM.ItemDetail.ToExtractRuntimeConfig();

                    // The selected item is turned into a page only when the person has related
                    // ids; the movie store is filled with those ids first, so the covers on the
                    // new page can find their data.
                    if (VM?.ItemDetail?.RelatedIMDbIds != null)
                    {

                        await ((IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>() as InMemoryIMDbMovieBasicStore).UpdateAllAsync(VM.ItemDetail.RelatedIMDbIds));

                        // The new group shows the related titles as a grid, using the person's
                        // name as both key and title.
                        var group = new SetttingsGroup
                        {
                            Key = VM.ItemDetail.Name,
                            DisplayName = VM.ItemDetail.Name,
                            Settings = config,
                            UseGrid = "True",
                            Extension = new SetttingsGroup.PlatformExtension
                            {
                                iOS = new SetttingsGroup.Ios
                                {
                                    UIColorBackground = "auto",
                                    HeaderType = "",
                                    SuggestRatio = "0.49",

                                    TitleView = "",
                                    HeaderReferenceSize = ""
                                }
                            },
                        };
                        // Changing the selected item's Group and Type to "PageGroup" makes it open
                        // as a sub-page.
                        c.SelectedItem.Group = group;
                        c.SelectedItem.Type = "PageGroup";
                    }

                }



                // Every path ends with default(NativeHandlerInvokeResult); the effect of the
                // handler is the change made to the selected item.
                return default(NativeHandlerInvokeResult);
            };


            foreach (var cast in casts)
            {

                // Casts with a null or empty IdOrName are left out.
                if (cast?.IdOrName?.IsEmptyItems() == false)
                {
                    dict["people"].Items.Add(new SetttingsGroup.Item
                    {
                        RuntimeObj = new DeferedUIView(() =>
                        {
                            CoverCastControl c = null;

                            // Cover size depends on the device: 380 by 483 on iPad, 253 by 332
                            // elsewhere. Selection is suppressed unless the "NoSuppressSelection"
                            // feature flag is on.
                            if (XamarinExtension.IsiPad)
                            {
                                c = new CoverCastControl(cast, 380, 483, 3) { SuppressSelection = !extensionfeatureflag.HasFeatureFlag("NoSuppressSelection") };
                            }
                            else
                            {
                                c = new CoverCastControl(cast, 253, 332, 3) { SuppressSelection = !extensionfeatureflag.HasFeatureFlag("NoSuppressSelection") };
                            }


                            return c;
                        }, cast.IdOrName),
                        Type = "NativeHandler",
                        DefaultValue = "CoverCast"
                    });
                }


            }


            return dict.Select(c => c.Value).ToList();
        }

        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this CollectionItem[] casts)
        {
            if (casts == null)
            {
                return null;
            }

            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            // The section is named "collection", but its title comes from people.json, the same
            // source the cast overload uses.
            dict["collection"] = new SetttingsGroup.Setting
            {
                DisplayName = ConstantValues.GetGroup("people.json", true)
                ?.CloneV2()
                ?.Settings
                ?.FirstOrDefault()
                ?.Items
                ?.FirstOrDefault()
                ?.Translate(),
                Items = new List<SetttingsGroup.Item>(),
            };


            foreach (var cast in casts)
            {

                // Collections with a null or empty Name are skipped.
                if (cast?.Name?.IsEmptyItems() == false)
                {
                    dict["collection"].Items.Add(new SetttingsGroup.Item
                    {
                        RuntimeObj = new DeferedUIView(() =>
                        {


                            // Each cover is 87% of half the window width, and its height is width
                            // divided by 0.625. For a 400-wide window, w = 200 × 0.87 = 174 and
                            // the height is 278.4.
                            var w = (XamarinExtension.GetWindowWidth() / 2d) * 0.87;
                            CoverCollectionControl c = new CoverCollectionControl(cast, w, w / 0.625, 3, true);

                            return c;
                        }, cast.Name),
                        Type = "NativeHandler",
                        DefaultValue = "CoverCollection"
                    });
                }
            }


            return dict.Select(c => c.Value).ToList();
        }


        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this IEnumerable<IGrouping<string, PianyuanObj>> casts)
        {
            // Makes one section per group, titled with the group key, holding one button per
            // object in that group.
            if (casts == null)
            {
                return null;
            }

            var dict = new Dictionary<string, SetttingsGroup.Setting>();


            // The template is the first item keyed "OTHER-indexer" found in any setting of
            // runtimetemplates.json; it is looked up once and reused for every object.
            var defaultButton = (
                               from @group in
                               ConstantValues.GetGroup("runtimetemplates.json", true).CloneV2().Settings
                               from item in @group.Items
                               where item.Key == $"OTHER-indexer"
                               select item
                               ).FirstOrDefault();

            foreach (var cast in casts)
            {
                if (cast?.Key?.IsEmptyItems() == false)
                {

                    // The section is assigned rather than added, so a second group with the same
                    // key replaces the section built for the first.
                    dict[cast.Key] = new SetttingsGroup.Setting
                    {
                        DisplayName = cast.Key,
                        Items = new List<SetttingsGroup.Item>(),
                    };

                    foreach (var item in cast)
                    {
                        // Each object gets its own clone of the template, so setting RuntimeObj
                        // and the titles does not touch the other buttons.
                        var cloned = defaultButton?.Clone();
                        if (cloned != null)
                        {
                            cloned.RuntimeObj = item;
                            cloned.DisplayName = item.Size;

                            // This relies on the template having a SubtitleText; the resource name
                            // goes there, and the size is shown as the main title.
                            cloned.SubtitleText.Key = item.ResourceName;
                            cloned.SubtitleText.DisplayName = item.ResourceName;


                            dict[cast.Key].Items.Add(cloned);
                        }
                        else
                        {
                            // When no template is found, a plain Button is built with the same
                            // title, subtitle and payload, and DefaultValue "False".
                            dict[cast.Key].Items.Add(new SetttingsGroup.Item
                            {
                                RuntimeObj = item,
                                Type = "Button",
                                DefaultValue = "False",
                                DisplayName = item.Size,
                                SubtitleText = new SetttingsGroup.Translatable
                                {
                                    Key = item.ResourceName,
                                    DisplayName = item.ResourceName
                                }
                            });
                        }

                    }
                }


            }

            return dict.Select(c => c.Value).ToList();
        }

        /// <summary>
        /// The caller supplies the handler name, the margin and how to get each profile's id;
        /// profiles whose id is empty are skipped.
        /// </summary>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this ProfileItem[] casts, string handler, double margin, Func<ProfileItem, string> getIdCallback)
        {
            if (casts == null)
            {
                return null;
            }

            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            dict["collection"] = new SetttingsGroup.Setting
            {
                Items = new List<SetttingsGroup.Item>(),
            };


            foreach (var cast in casts)
            {
                var id = getIdCallback(cast).ToString();
                if (id?.IsEmptyItems() == false)
                {
                    dict["collection"].Items.Add(new SetttingsGroup.Item
                    {
                        RuntimeObj = new DeferedUIView(() =>
                        {
                            //避免太大張。
                            var width = ((XamarinExtension.GetWindowWidth() / 2d) - margin * 2d) * 0.87;

                            //如果不取87%可以看到溢出狀態

                            var c = new NewProfileControl(cast, margin, false, true, width, width / 1) { SuppressClick = true };
                            return c;
                        }, id),
                        Type = "NativeHandler",
                        DefaultValue = handler
                    });
                }


            }


            return dict.Select(c => c.Value).ToList();
        }

        /// <summary>
        /// Builds one full-width row for each file, with each row's JSON-driven control built
        /// lazily.
        /// </summary>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this List<TheFile> titems)
        {
            if (titems == null)
            {
                return null;
            }

            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            dict["collection"] = new SetttingsGroup.Setting
            {
                Items = new List<SetttingsGroup.Item>(),
            };

            // The auto-play service is given the whole list before any row is built, so it knows
            // all files regardless of which rows are ever shown.
            var deepen = IOC.Container.GetInstance<IAutoPlayNextService>();

            deepen.RegisterFiles(titems);


            foreach (var cast in titems)
            {


                var control = new DeferedUIView(() =>
                {
                    // These keys are the fields that GenericJSON2Control receives as JSON; Button2
                    // is itself a serialized Translatable whose display text is "...".
                    var cc = new Dictionary<string, string>()
                    {
                        ["Season"] = cast.Season.ToString(),
                        ["Episode"] = cast.Episode.ToString(),
                        ["Title"] = cast.FileName,
                        ["Subtitle"] = cast?.Entries?.FirstOrDefault()?.Uri,
                        ["thefile"] = cast?.ToJSONString(true, true),
                        ["Tag3"] = cast.Size.Bytes().Humanize("#.##"),
                        ["Button2"] = new SetttingsGroup.Translatable
                        {
                            Key = "ResourceTheFileMoreButton",
                            DisplayName =
                                  "..."
                        }.ToJSONString()
                    };


                    // The file's Extension JSON may carry swarm counts; Tag1 is added only when
                    // both are non-empty, for example Seeder 12 and Leecher 3 give "L12-P3".
                    var cloneid = (cast.Extension?.TryFromJSONObject<Newtonsoft.Json.Linq.JObject>());
                    if (cloneid != null)
                    {
                        var seeder = cloneid.GetStringValue("Seeder");
                        var leecher = cloneid.GetStringValue("Leecher");
                        if (seeder.IsNotEmptyItems() && leecher.IsNotEmptyItems())
                        {
                            cc["Tag1"] = "L" + seeder + "-P" + leecher;
                        }
                    }

                    // The keys are copied to an array first, because removing entries while
                    // enumerating the dictionary's own Keys would throw.
                    var garbageKeys = cc.Keys.ToArray();
                    foreach (var item in garbageKeys)
                    {
                        // Empty values are removed, so the control receives only the fields that
                        // have content.
                        if (cc.GetStringValueByKey(item).IsEmptyItems())
                        {
                            cc.Remove(item);
                        }
                    }

                    var json = cc.ToJSONString();


                    var control = new GenericJSON2Control(json)
                    {
                        Width = XamarinExtension.GetWindowWidth()
                    };
                    return control;
                }, cast.ToJSONString().GetStringStableHashCode().ToString());
                // Rows have a fixed height of 160; OrderIndex is 0 for every row.
                control.Height = 160;
                control.OrderIndex = 0;
                dict["collection"].Items.Add(new SetttingsGroup.Item
                {
                    RuntimeObj = control,
                    Type = "UIElement",
                    DisplayName = cast.FileName,
                    Extension = new SetttingsGroup.PlatformExtension
                    {
                        iOS = new SetttingsGroup.Ios
                        {
                            SelectionStyle = "None"
                        }
                    }
                });
            }


            return dict.Select(c => c.Value).ToList();
        }

        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this List<DownloadAbleItemNova> titems)
        {
            if (titems == null)
            {
                return null;
            }

            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            dict["collection"] = new SetttingsGroup.Setting
            {
                Items = new List<SetttingsGroup.Item>(),
            };


            // Unlike the other list overloads, no entry is filtered: every download item gets a
            // row, with height 180 and the default iOS selection style.
            foreach (var cast in titems)
            {


                var control = new DeferedUIView(() =>
                {


                    var control = new DownloadItemControl(cast)
                    {
                        Width = XamarinExtension.GetWindowWidth()
                    };
                    return control;
                }, cast.ToJSONString().GetStringStableHashCode().ToString());
                control.Height = 180;
                control.OrderIndex = 0;
                dict["collection"].Items.Add(new SetttingsGroup.Item
                {
                    RuntimeObj = control,
                    Type = "UIElement",
                    Extension = new SetttingsGroup.PlatformExtension
                    {
                        iOS = new SetttingsGroup.Ios
                        {
                            SelectionStyle = "Default"
                        }
                    }
                });
            }


            return dict.Select(c => c.Value).ToList();
        }

        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this SubtitleSelection[] casts)
        {
            if (casts == null)
            {
                return null;
            }

            var dict = new Dictionary<string, SetttingsGroup.Setting>();
            dict["collection"] = new SetttingsGroup.Setting
            {
                Items = new List<SetttingsGroup.Item>(),
            };


            foreach (var cast in casts)
            {
                // Only selections with a non-empty Id are listed.
                if (cast?.Selection?.Id?.IsEmptyItems() == false)
                {
                    // The subtitle line reads "upload date - uploader - download count" and serves
                    // as both key and text of the Translatable.
                    var key = $"{cast.Selection?.UploadDate} - {cast.Selection?.UploaderNameex} - {cast.Selection?.DownloadCountex}";
                    dict["collection"].Items.Add(new SetttingsGroup.Item
                    {
                        Key = cast.Selection?.FileName,
                        DisplayName = cast.Selection?.FileName,
                        SubtitleText = new SetttingsGroup.Translatable
                        {
                            Key = key,
                            DisplayName = key
                        },
                        RuntimeObj = cast,
                        Type = "NativeHandler",
                        DefaultValue = "DownloadSubtitleSelection"
                    });
                }

            }


            return dict.Select(c => c.Value).ToList();
        }


        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this IPeopleDetail casts)
        {

            // A null detail gives null; otherwise the result has exactly one "collection" section,
            // even if it ends up empty.
            if (casts != null)
            {
                var original = ConstantValues.GetGroup("people.json", true);

                var dict = new Dictionary<string, SetttingsGroup.Setting>();
                dict["collection"] = new SetttingsGroup.Setting
                {
                    DisplayName = original?.CloneV2()
                ?.Settings
                ?.FirstOrDefault()
                ?.Items
                ?.FirstOrDefault()
                ?.Translate(),
                    Items = new List<SetttingsGroup.Item>(),
                };


                // A null id list is treated as empty, so a person with no related titles still
                // gets the titled section.
                foreach (var cast in casts.RelatedIMDbIds ?? [])
                {
                    if (cast?.IsNotEmptyItems() == true)
                    {
                        var id = cast;
                        dict["collection"].Items.Add(new SetttingsGroup.Item
                        {
                            RuntimeObj = new DeferedUIView(() =>
                            {
                                CoverControl c = null;

                                // The same cover sizes as the cast overload: 380 by 483 on iPad,
                                // 253 by 332 elsewhere.
                                if (XamarinExtension.IsiPad)
                                {
                                    c = new CoverControl(new IMDbItem { IMDbId = id }, 380, 483, 3, false);
                                }
                                else
                                {
                                    c = new CoverControl(new IMDbItem { IMDbId = id }, 253, 332, 3, false);
                                }


                                return c;
                            }, id),
                            Type = "NativeHandler",
                            DefaultValue = "CoverIMDb"
                        });
                    }

                }


                return dict.Select(c => c.Value).ToList();

            }



            return null;
        }


        /// <summary>
        /// Finds the control type for a UI hint by scanning CoverControl's assembly first, then
        /// JSONViewAttribute's assembly. The first type whose JSONViewAttribute.UIHint equals the
        /// hint wins; null means no match. Every type is inspected by reflection on each call.
        /// </summary>
        private static Type GetUserControlByUIHint(string uihint)
        {
            foreach (var item in typeof(CoverControl).Assembly.GetTypes())
            {
                var attr = item.GetCustomAttribute<JSONViewAttribute>();
                if (attr != null)
                {
                    if (attr.UIHint == uihint)
                    {
                        return item;
                    }
                }
            }

            foreach (var item in typeof(JSONViewAttribute).Assembly.GetTypes())
            {
                var attr = item.GetCustomAttribute<JSONViewAttribute>();
                if (attr != null)
                {
                    if (attr.UIHint == uihint)
                    {
                        return item;
                    }
                }
            }

            return default(Type);
        }

        /// <summary>
        /// Each JSON object with a non-empty "Id" becomes one item, whose control type is chosen by
        /// the UI hint. A null array gives null.
        /// </summary>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this JArray items, string uihint, string nativeHandler, string height)
        {

            if (items != null)
            {
                var dict = new Dictionary<string, SetttingsGroup.Setting>();
                dict["items"] = new SetttingsGroup.Setting
                {
                    Items = new List<SetttingsGroup.Item>(),
                };


                // The control type is resolved once for the whole array; if the hint matches
                // nothing, no item is added and the single section comes back empty.
                var type = SetttingsGroupExtension.GetUserControlByUIHint(uihint);


                foreach (var jobj1 in items)
                {
                    // Every element must be a JSON object; the cast throws for any other token
                    // type.
                    JObject jobj = (JObject)jobj1;
                    // Only a property named exactly "Id" counts; objects without it are skipped.
                    var id = jobj
                        ?.Properties()
                        ?.FirstOrDefault(c => c.Name == "Id")?.Value.ToString();


                    if (id != null)
                    {
                        var ok = id;
                        if (ok.IsNotEmptyItems() && type != null)
                        {
                            dict["items"].Items.Add(new SetttingsGroup.Item
                            {
                                RuntimeObj = new DeferedUIView(() =>
                                {
                                    UserControl c = null;

                                    // GenericJSON2Control is constructed directly. Any other
                                    // hinted type is built by Activator, with the object's JSON
                                    // text as its single constructor argument, and must be a
                                    // UserControl or the result is null.
                                    if (type.Name == "GenericJSON2Control")
                                    {
                                        c = new GenericJSON2Control((jobj).ToString());
                                    }

                                    if (c == null)
                                    {
                                        if (System.Diagnostics.Debugger.IsAttached)
                                        {
                                            System.Diagnostics.Debugger.Break();
                                        }
                                        c = Activator.CreateInstance(type, ((jobj).ToString())) as UserControl;
                                    }


                                    if (c != null)
                                    {
                                        // The height string applies to the control only when it
                                        // parses as a double; the same raw string is also passed
                                        // to iOS as UIElementHeight.
                                        if (height.AsDouble() is double temp)
                                        {
                                            c.Height = temp;
                                        }
                                    }
                                    return c;
                                }, ok),
                                Extension = new SetttingsGroup.PlatformExtension
                                {
                                    iOS = new SetttingsGroup.Ios
                                    {
                                        Enabled = "True",
                                        UIElementHeight = height
                                    }
                                },
                                Type = "NativeHandler",
                                DefaultValue = nativeHandler
                            });
                        }
                    }


                }


                return dict.Select(c => c.Value).ToList();
            }

            return null;
        }


        /// <summary>
        /// Treats each non-empty string as an IMDb id and builds a lazy cover for it, handled by
        /// "CoverIMDb"; null and empty entries are skipped.
        /// </summary>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this string[] items)
        {

            if (items != null)
            {
                var dict = new Dictionary<string, SetttingsGroup.Setting>();
                dict["items"] = new SetttingsGroup.Setting
                {
                    Items = new List<SetttingsGroup.Item>(),
                };

                foreach (var item in items)
                {
                    var id = item;
                    if (id != null)
                    {
                        var ok = id;
                        if (ok.IsNotEmptyItems())
                        {
                            dict["items"].Items.Add(new SetttingsGroup.Item
                            {
                                RuntimeObj = new DeferedUIView(() =>
                                {
                                    CoverControl c = null;

                                    // Cover sizes match the other IMDb covers: 380 by 483 on iPad,
                                    // 253 by 332 elsewhere.
                                    if (XamarinExtension.IsiPad)
                                    {
                                        c = new CoverControl(new IMDbItem { IMDbId = id }, 380, 483, 3, false);
                                    }
                                    else
                                    {
                                        c = new CoverControl(new IMDbItem { IMDbId = id }, 253, 332, 3, false);
                                    }


                                    return c;
                                }, ok),
                                Extension = new SetttingsGroup.PlatformExtension
                                {
                                    iOS = new SetttingsGroup.Ios
                                    {
                                        Enabled = "True"
                                    }
                                },
                                Type = "NativeHandler",
                                DefaultValue = "CoverIMDb"
                            });
                        }
                    }


                }


                return dict.Select(c => c.Value).ToList();
            }

            return null;
        }

        /// <summary>
        /// Makes one colour swatch per non-empty string, each tied to the given setting key and
        /// handled by "SelectColorControl".
        /// </summary>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this string[] items, string settingsKey, bool rgb)
        {

            if (items != null)
            {
                var dict = new Dictionary<string, SetttingsGroup.Setting>();
                dict["items"] = new SetttingsGroup.Setting
                {
                    Items = new List<SetttingsGroup.Item>(),
                };

                foreach (var cast in items)
                {
                    if (cast != null)
                    {
                        var ok = cast;
                        if (ok.IsNotEmptyItems())
                        {
                            dict["items"].Items.Add(new SetttingsGroup.Item
                            {
                                RuntimeObj = new DeferedUIView(() =>
                                {
                                    ColorControl c = null;

                                    // Swatches are 60 on iPad and 30 elsewhere.
                                    if (XamarinExtension.IsiPad)
                                    {
                                        c = new ColorControl(cast, 60) { SettingKey = settingsKey };
                                    }
                                    else
                                    {
                                        c = new ColorControl(cast, 30) { SettingKey = settingsKey };
                                    }


                                    return c;
                                }, ok),
                                Type = "NativeHandler",
                                DefaultValue = "SelectColorControl"
                            });
                        }
                    }
                }


                return dict.Select(c => c.Value).ToList();
            }

            return null;
        }

        /// <summary>
        /// The simplest form: each non-empty string becomes an item whose key and title are the
        /// string itself, run by the given handler, with no control attached.
        /// </summary>
        public static List<SetttingsGroup.Setting> ToExtractRuntimeConfig(this string[] items, string nativeHandler)
        {

            if (items != null)
            {
                var dict = new Dictionary<string, SetttingsGroup.Setting>();
                dict["items"] = new SetttingsGroup.Setting
                {
                    Items = new List<SetttingsGroup.Item>(),
                };

                foreach (var item in items)
                {
                    if (item != null)
                    {
                        var cast = item;
                        if (cast.IsNotEmptyItems())
                        {
                            dict["items"].Items.Add(new SetttingsGroup.Item
                            {
                                Key = item,
                                DisplayName = item,
                                Type = "NativeHandler",
                                DefaultValue = nativeHandler
                            });
                        }
                    }

                }


                return dict.Select(c => c.Value).ToList();
            }

            return null;
        }
    }
}
