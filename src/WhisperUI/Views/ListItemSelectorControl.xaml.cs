/*
 * A list picker that fills a grouped CollectionViewSource once the control has loaded and reports
 * the user's pick to callers. Control_Loaded reads the IsPrompt, IsVideoMaker and
 * IsStableDiffusion flags and AppGlobalSettings, and from them picks one of three sources: a
 * built-in JSON object of sample sentences, a packaged JSON model list for the FasterTTS app, or
 * built-in text blocks marked by delimiters. Each source becomes Item objects grouped by Key into
 * a dictionary that maps each group title to its items. The flags are read only there, so they
 * must be set before Loaded fires. list_SelectionChanged keeps the last picked Item in _selected,
 * which SelectText prefers in the Uno5 app; otherwise SelectText and SelectItem read the list's
 * current SelectedItem.
 */
using static dalnefen.Toolkit14.SetttingsGroup;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace WhisperUI;

/// <summary>
/// Represents a user control for selecting list items with support for different data sources.
/// </summary>
public sealed partial class ListItemSelectorControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ListItemSelectorControl"/> class.
    /// </summary>
    public ListItemSelectorControl()
    {
        // Builds the XAML tree first, so the list element and the itemsSource resource exist
        // before Control_Loaded or the properties touch them.
        InitializeComponent();
        // Filling the list waits for Loaded instead of running here. That way IsPrompt,
        // IsVideoMaker and IsStableDiffusion, if set after construction (for example from markup),
        // are already in place when Control_Loaded chooses the data source.
        Loaded += Control_Loaded;
    }

    /// <summary>
    /// Last Item the user picked. It stays null until the first pick and is not cleared when the
    /// selection is later removed. Only SelectText reads it, and only in the Uno5 app.
    /// </summary>
    private Item _selected = null;
    /// <summary>
    /// Required by INotifyPropertyChanged.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Handles the selection change event for the list control.
    /// </summary>
    /// <param name="sender">The object that triggered the event.</param>
    /// <param name="e">Event data.</param>
    private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only additions count. A change that removes the selection without adding anything leaves
        // _selected as it was, so it still holds the earlier pick.
        if (e.AddedItems.Count > 0)
        {
            // When several items are added at once, only the first is kept. An added object that
            // is not an Item casts to null, and the check below ignores it.
            var item = e.AddedItems.FirstOrDefault() as Item;
            if (item != null)
                _selected = item;
        }
    }

    /// <summary>
    /// Gets the text of the selected item, or of the last item picked in the list when running as the Uno5 app.
    /// </summary>
    public string SelectText
    {
        get
        {
            // In the Uno5 app the remembered pick wins once one exists, so the text survives even
            // if the list's SelectedItem has since been cleared. Before the first pick, or in any
            // other app, the list's current selection is used.
            if (AppGlobalSettings.IsUno5App && _selected != null)
            {
                return _selected?.DisplayName;
            }
            // Null when nothing is selected or when the selected object is not an Item.
            return (list.SelectedItem as Item)?.DisplayName;
        }
    }

    /// <summary>
    /// Gets the selected fast TTS item.
    /// </summary>
    public FastTTSItem SelectItem
    {
        get
        {
            // Outside the FasterTTS app this is always null. Inside it, only the model-list branch
            // of Control_Loaded stores a FastTTSItem in RuntimeObj. So the cast below also yields
            // null when the list was filled from the prompt, Sora or description texts.
            if (AppGlobalSettings.IsFasterTTSApp)
            {
                return (list.SelectedItem as Item)?.RuntimeObj as FastTTSItem;
            }
            return null;
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether it is a prompt for the list item selection control. 
    /// </summary>
    /// <value>
    /// <c>true</c> if it is a prompt; otherwise, <c>false</c>.
    /// </value>
    public bool IsPrompt { get; set; } = false;
    /// <summary>
    /// Read only in Control_Loaded. When true, it keeps the FasterTTS app from loading its model
    /// list and makes the last branch load _promptSora instead of the voice descriptions. IsPrompt
    /// is checked first and takes precedence over it.
    /// </summary>
    public bool IsVideoMaker { get; set; } = false;
    /// <summary>
    /// Has the same effect as IsVideoMaker; either flag alone is enough to load _promptSora instead
    /// of the descriptions or the model list.
    /// </summary>
    public bool IsStableDiffusion { get; set; } = false;

    /// <summary>
    /// Entries are separated by &lt;&gt; lines. Control_Loaded treats the first non-blank entry as
    /// the group title. So the first beach sentence becomes the header of the single group, and
    /// only the entries after it become selectable items.
    /// </summary>
    private string _promptSora = @"A quiet beach at dawn, the waves gently lapping at the shore and the sky painted in pastel hues.
<>
A quiet beach at dawn, the waves softly lapping at the shore, pink and orange hues painting the sky, offering a moment of solitude and reflection.
<>
The majestic beauty of a waterfall cascading down a cliff into a serene lake.
<>
Sunset over the sea.
<>
a cat wearing sunglasses and working as a lifeguard at pool.
<>
Slow pan upward of blazing oak fire in an indoor fireplace.
<>
Yellow and black tropical fish dart through the sea.
<>
a serene winter scene in a forest. The forest is blanketed in a thick layer of snow, which has settled on the branches of the trees, creating a canopy of white. The trees, a mix of evergreens and deciduous, stand tall and silent, their forms partially obscured by the snow. The ground is a uniform white, with no visible tracks or signs of human activity. The sun is low in the sky, casting a warm glow that contrasts with the cool tones of the snow. The light filters through the trees, creating a soft, diffused illumination that highlights the texture of the snow and the contours of the trees. The overall style of the scene is naturalistic, with a focus on the tranquility and beauty of the winter landscape.
<>
a dynamic interaction between the ocean and a large rock. The rock, with its rough texture and jagged edges, is partially submerged in the water, suggesting it is a natural feature of the coastline. The water around the rock is in motion, with white foam and waves crashing against the rock, indicating the force of the ocean's movement. The background is a vast expanse of the ocean, with small ripples and waves, suggesting a moderate sea state. The overall style of the scene is a realistic depiction of a natural landscape, with a focus on the interplay between the rock and the water.
<>
A serene waterfall cascading down moss-covered rocks, its soothing sound creating a harmonious symphony with nature.
<>
A soaring drone footage captures the majestic beauty of a coastal cliff, its red and yellow stratified rock faces rich in color and against the vibrant turquoise of the sea. Seabirds can be seen taking flight around the cliff's precipices. As the drone slowly moves from different angles, the changing sunlight casts shifting shadows that highlight the rugged textures of the cliff and the surrounding calm sea. The water gently laps at the rock base and the greenery that clings to the top of the cliff, and the scene gives a sense of peaceful isolation at the fringes of the ocean. The video captures the essence of pristine natural beauty untouched by human structures.
<>
The video captures the majestic beauty of a waterfall cascading down a cliff into a serene lake. The waterfall, with its powerful flow, is the central focus of the video. The surrounding landscape is lush and green, with trees and foliage adding to the natural beauty of the scene. The camera angle provides a bird's eye view of the waterfall, allowing viewers to appreciate the full height and grandeur of the waterfall. The video is a stunning representation of nature's power and beauty.
<>
A vibrant scene of a snowy mountain landscape. The sky is filled with a multitude of colorful hot air balloons, each floating at different heights, creating a dynamic and lively atmosphere. The balloons are scattered across the sky, some closer to the viewer, others further away, adding depth to the scene.  Below, the mountainous terrain is blanketed in a thick layer of snow, with a few patches of bare earth visible here and there. The snow-covered mountains provide a stark contrast to the colorful balloons, enhancing the visual appeal of the scene.
<>
A serene underwater scene featuring a sea turtle swimming through a coral reef. The turtle, with its greenish-brown shell, is the main focus of the video, swimming gracefully towards the right side of the frame. The coral reef, teeming with life, is visible in the background, providing a vibrant and colorful backdrop to the turtle's journey. Several small fish, darting around the turtle, add a sense of movement and dynamism to the scene.
<>
A snowy forest landscape with a dirt road running through it. The road is flanked by trees covered in snow, and the ground is also covered in snow. The sun is shining, creating a bright and serene atmosphere. The road appears to be empty, and there are no people or animals visible in the video. The style of the video is a natural landscape shot, with a focus on the beauty of the snowy forest and the peacefulness of the road.
<>
The dynamic movement of tall, wispy grasses swaying in the wind. The sky above is filled with clouds, creating a dramatic backdrop. The sunlight pierces through the clouds, casting a warm glow on the scene. The grasses are a mix of green and brown, indicating a change in seasons. The overall style of the video is naturalistic, capturing the beauty of the landscape in a realistic manner. The focus is on the grasses and their movement, with the sky serving as a secondary element. The video does not contain any human or animal elements.";
    /// <summary>
    /// Parsed only when IsPrompt is set. It is a JSON object whose property names become group
    /// titles and whose string arrays become the items, giving five groups of five sentences each.
    /// The leading whitespace before the opening brace is ignored by the JSON parse.
    /// </summary>
    private string _promptText = @"            {
  ""Daily Conversations"": [
    ""Good morning! How can I assist you today?"",
    ""What's the weather forecast for New York this weekend?"",
    ""Could you please remind me of my appointment schedule for tomorrow?"",
    ""Set a timer for 20 minutes for my pasta to cook."",
    ""Play some relaxing jazz music for my evening reading time.""
  ],
  ""Educational Content"": [
    ""The mitochondria is the powerhouse of the cell."",
    ""In 1492, Christopher Columbus sailed the ocean blue."",
    ""E equals mc squared is Einstein's theory of relativity formula."",
    ""The Great Wall of China is visible from space."",
    ""Photosynthesis is the process by which green plants create energy from sunlight.""
  ],
  ""Business and Professional"": [
    ""Please schedule a meeting with the marketing team for next Thursday at 3 PM."",
    ""Generate a quarterly sales report for the last fiscal year."",
    ""Send an email to the client confirming the project deadline."",
    ""Remind me to follow up on the pending invoices by the end of the week."",
    ""Book a flight to San Francisco for the tech conference next month.""
  ],
  ""Entertainment and Media"": [
    ""Tell me a joke about a programmer and a coffee machine."",
    ""Who won the Best Actor award at the Oscars last year?"",
    ""Read the synopsis of the latest science fiction novel released this month."",
    ""List the top five trending songs on the music charts."",
    ""Play the trailer for the new superhero movie coming out this summer.""
  ],
  ""Personal Reminders and Notes"": [
    ""Remind me to call Mom on her birthday next Wednesday."",
    ""Note to self: pick up dry cleaning on Friday afternoon."",
    ""Add eggs, milk, and bread to my grocery shopping list."",
    ""Set an alarm for 6:30 AM for my morning workout."",
    ""Remember to water the plants every other day.""
  ]
}
";
    /// <summary>
    /// Blocks begin with a [] line and hold a title line followed by entries separated by &lt;&gt;
    /// lines. Splitting on [] leaves an empty piece before the first block and whitespace-only
    /// leftovers, which Control_Loaded drops. Example: the first block yields the group Controlling
    /// numerous attribute with ten description items. The trailing &lt;&gt; at the end of that
    /// block adds nothing, because its piece is blank.
    /// </summary>
    private string _descriptionText = @"[]
Controlling numerous attribute
<>
An American female with a slightly low-pitched voice reads a book. Her words are captured in an excellent and very close-sounding recording. The speaker reads with a slightly quick pace.
<>
A female voice with an American accent reads a book. Her voice is slightly monotone but is captured with excellent quality, very close-sounding and clean. She is slightly high-pitched, and reads fairly quickly.
<>
A female voice with an Italian accent reads from a book. The recording is very noisy. The speaker reads fairly quickly with a slightly high pitched and monotone voice.
<>
A male voice with an Indian accent reads slowly from a book, his words fairly close-sounding and slightly clean. He speaks in a slightly monotone fashion, but his voice is fairly high-pitched, adding a touch of eagerness to his reading.
<>
A male voice with a Macedonian accent reads a book aloud. The recording is very close-sounding but slightly noisy. The voice is quite monotone with a fairly low pitch.
<>
A male voice with an American accent reads a book. The recording is very close-sounding and very clean. His voice is slightly monotone, but the excellent recording and his slightly low pitch draw the listener in.
<>
A male voice with a Canadian accent reads a book aloud. The recording is excellent. His delivery is slightly monotone but he speaks quite quickly.
<>
A woman with an American accent and quite high pitch voice reads a book with some animation. The recording is fairly clean but there is some roominess. She reads slightly quickly.
<>
A high-pitched male voice with an American accent reads a book fairly quickly. The speaker's voice is close-sounding, but there is quite a lot of background noise.
<>
A male voice with an American accent reads a book with expertise. The recording is excellent, capturing his slightly high-pitched voice in very close sounding detail. His voice is clear and well-modulated, making for an engaging listening experience.
<>

[]
Controlling Gender and speaker pitch
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his very low-pitched voice with crisp clarity.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her quite low-pitched voice with crisp clarity.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his fairly low-pitched voice with crisp clarity.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her slightly low-pitched voice with crisp clarity.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her slightly high-pitched voice with crisp clarity.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his fairly high-pitched voice with crisp clarity.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her quite high-pitched voice with crisp clarity.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his very high-pitched voice with crisp clarity.
[]
Controlling Pitch modulation
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. Her tone is very monotone.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. Her tone is quite monotone.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity. His tone is fairly monotone.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. Her tone is slighty monotone.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity. His tone is slightly expressive and animated.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. Her tone is fairly expressive and animated.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity. His tone is quite expressive and animated.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. Her tone is very expressive and animated.
[]
Controlling Speaking rate
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity. He reads the book very slowly.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. She reads the book quite slowly.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity. He reads the book fairly slowly.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. She reads the book slightly slowly.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity. He reads the book slightly quickly.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. She reads the book fairly quickly.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity. He reads the book quite quickly.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity. She reads the book very quickly.
[]
Controlling Channel conditions
<>
A male voice with an American accent enunciates every word with precision. The recording is very bad, and the speaker's voice is very distant-sounding and noisy.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is quite close-sounding but very noisy. 
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is close-sounding but fairly noisy.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is fairly distant-sounding.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is slightly distant-sounding.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is fairly close-sounding.
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is quite close-sounding and quite clean.
<>
A female voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding and clean, and the recording is excellent, capturing her voice with crisp clarity.
[]
Controlling Accent
<>
A male voice with an American accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity.
<>
A male voice with an English accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity.
<>
A male voice with a Pakistani accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity.
<>
A female voice with an Italian accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity.
<>
A male voice with a South African accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity.
<>
A male voice with a Canadian accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing his voice with crisp clarity.
<>
A female voice with an Indian accent enunciates every word with precision. The speaker's voice is very close-sounding, and the recording is excellent, capturing her voice with crisp clarity.
<>
";




    /// <summary>
    /// Event handler for when the control is loaded. Fills the grouped item source from the built-in texts or the packaged model list.
    /// </summary>
    /// <param name="sender">The object that triggered the event.</param>
    /// <param name="e">Event data.</param>
    private async void Control_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        // IsPrompt is tested before anything else, so it overrides both the app type and the
        // IsVideoMaker and IsStableDiffusion flags.
        if (IsPrompt)
        {
            // The whole _promptText string is parsed as one JSON object; each of its properties is
            // one category.
            var data = _promptText.FromJSONObject<JObject>();
            ((CollectionViewSource)Resources["itemsSource"]).Source = data.Properties().SelectMany(c =>
            {
                // The property name is the category, for example Daily Conversations, and it is
                // shared by every sentence in that property's array.
                string title = c.Name;

                // The array value is converted with ToJSONString and read back with FromJSONObject
                // as a string array. Each string becomes an Item keyed by the trimmed category,
                // and items failing the emptiness checks are dropped. The GroupBy below then folds
                // items sharing a key into one group, so ToDictionary never meets the same key
                // twice.
                return c.Value.ToJSONString().FromJSONObject<string[]>().Select(a => new Item { Key = title.Trim(), DisplayName = a.Trim() }).Where(b => b.Key.IsNotEmptyItems() && b.DisplayName.IsNotEmptyItems()).ToArray();
            })
                .GroupBy(c => c.Key)
                .ToDictionary(c => c.Key, c => c.ToArray());
            // Preselects index 1 right after the source is assigned, so a selection exists before
            // the user picks anything and SelectText can already report a value.
            list.SelectedIndex = 1;
        }
        else if (AppGlobalSettings.IsFasterTTSApp && !IsVideoMaker && !IsStableDiffusion)
        {
            // Reads the model list from a file inside the app package. Because the handler is
            // async, the list stays empty until this read finishes. The using block disposes the
            // stream once the dictionary has been built from it.
            using (var io = await AppGlobalSettings.AppPackage.GetInstallInnerFileAsync(@"Assets/TTS/FastTTSModels.json"))
            {
                // The file is read whole as UTF-8 and parsed as one JSON object. Each property
                // value is turned back into text and deserialized as a FastTTSItem. The item shows
                // three lines: the key in parentheses, the English name and country joined by a
                // dash, and the native name in brackets. Items are grouped by English language
                // name, so models for the same language share a group. Example: key k with
                // English, United States and English gives (k), English-United States and
                // [English].
                var data = io.ReadToEnd(Encoding.UTF8).FromJSONObject<JObject>();

                ((CollectionViewSource)Resources["itemsSource"]).Source = data.Properties().Select(c => ((object)c.Value).ToString().FromJSONObject<FastTTSItem>()).Select(c =>
                    new Item()
                    {
                        Key = c.language.name_english,
                        DisplayName = $"({c.key}){Environment.NewLine}{c.language.name_english}-{c.language.country_english}{Environment.NewLine}[{c.language.name_native}]",
                        RuntimeObj = c
                    })
                    .Where(c => c.Key.IsNotEmptyItems() && c.DisplayName.IsNotEmptyItems())
                    .GroupBy(c => c.Key)
                    .ToDictionary(c => c.Key, c => c.ToArray());
            }
        }
        else
        {
            // Either image or video flag selects the single Sora block. Otherwise the description
            // text is split into its [] blocks, the first of which is the empty piece before the
            // first marker.
            var texts = IsVideoMaker || IsStableDiffusion
                ? new string[] { _promptSora }
                : _descriptionText.Split(new string[] { "[]" }, StringSplitOptions.None);

            ((CollectionViewSource)Resources["itemsSource"]).Source = texts.Where(c => c.IsNotEmptyItems() && !string.IsNullOrWhiteSpace(c))
                .SelectMany(c =>
                {
                    // Splits one block into its <> entries and drops the blank ones. What remains
                    // is the title line followed by the items, since the title has no <> before
                    // it.
                    var items = c.Split(new string[] { "<>" }, StringSplitOptions.None).Where(c => c.IsNotEmptyItems() && !string.IsNullOrWhiteSpace(c)).ToArray();
                    // The first remaining entry names the group. For _promptSora that is the first
                    // beach sentence; for a description block it is the Controlling line.
                    string title = items.FirstOrDefault();
                    // Every later entry becomes an Item under that title; Skip(1) keeps the title
                    // itself out of the selectable items. A block holding only a title yields no
                    // Items. An empty block leaves title null, but then the Select lambda never
                    // runs, so title.Trim() is never reached. Entries with the same text under one
                    // title stay as separate items in the group.
                    return items.Skip(1).ToArray().Select(d => new Item { Key = title.Trim(), DisplayName = d.Trim() }).Where(e => e.Key.IsNotEmptyItems() && e.DisplayName.IsNotEmptyItems()).ToArray();
                })
                .GroupBy(c => c.Key)
                .ToDictionary(c => c.Key, c => c.ToArray());
        }
    }
}
