/*
 * Holds one PDF tool entry for the UI, with its key, translatable texts, icon, group, ordering,
 * command and flags, plus a record pairing a file name with Base64 content and an MD5 string.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;
using Microsoft.UI.Xaml.Controls;
using XamlCommand = System.XamlCommand<WhisperUI.PDFToolItem>;

namespace WhisperUI;

public class PDFToolItem : ViewModelBase
{
    /// <summary>
    /// ID passes Key to IfEmptyUse with DisplayName.Key as the alternative.
    /// </summary>
    public string ID => this.Key.IfEmptyUse(this.DisplayName.Key);
    public string Key { get; set; }
    public XamlCommand Command { get; set; }
    public Translatable DisplayName { get; set; }
    public Translatable Description { get; set; }
    public Translatable PrimaryButon { get; set; }
    public Translatable GroupName { get; set; }
    public string Icon { get; set; }
    public string Group { get; set; }
    public bool CombineFiles { get; set; }
    public int OrderIndex { get; set; }
    public bool ConvertBoolToOn { get; set; }
}

public record PDFFile(string Name, string Base64,string MD5);
