/*
 * Bindable row for one time format. Name, value, description and the primary flag raise change
 * notifications through Set, CopyRequested lets the owner supply the copy action, and DisplayText
 * joins name and value as "Name: Value".
 */
namespace WhisperUI.Models;

using dalnefen.Toolkit14;

public class TimeFormatItem : ViewModelBase
{
    private string _formatName;
    public string FormatName
    {
        get => _formatName;
        set => Set(ref _formatName, value);
    }
    
    private string _formatValue;
    public string FormatValue
    {
        get => _formatValue;
        set => Set(ref _formatValue, value);
    }
    
    private string _description;
    public string Description
    {
        get => _description;
        set => Set(ref _description, value);
    }
    
    private bool _isPrimary;
    public bool IsPrimary
    {
        get => _isPrimary;
        set => Set(ref _isPrimary, value);
    }
    
    // Callback for copy requests
    public System.Action<TimeFormatItem>? CopyRequested { get; set; }
    
    // Display properties
    public string DisplayText => $"{FormatName}: {FormatValue}";
}
