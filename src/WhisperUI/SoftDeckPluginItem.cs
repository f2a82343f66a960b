/*
 * Plain data record naming a deck plugin, its category and its editor control.
 */
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;

namespace WhisperUI;

public class SoftDeckPluginItem
{
    public string Name { get; set; }

    public string Catagory { get; set; }

    public string EditorControl { get; set; }

   
}
