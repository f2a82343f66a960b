/*
 * Holds one line of the currency assistant chat, with sender label and AI flag both derived from
 * IsFromUser.
 */
using System;

namespace WhisperUI.Models;

/// <summary>
/// Currency conversion chat message model
/// </summary>
public class CurrencyChatMessage
{
    public string Content { get; set; }
    public bool IsFromUser { get; set; }
    public DateTime Timestamp { get; set; }
    
    public string SenderName => IsFromUser ? "You" : "AI Assistant";
    
    /// <summary>
    /// Always the opposite of IsFromUser.
    /// </summary>
    public bool IsFromAI => !IsFromUser;
    
    /// <summary>
    /// Both constructors stamp the local time, because the two-argument one chains to this.
    /// </summary>
    public CurrencyChatMessage()
    {
        Timestamp = DateTime.Now;
    }
    
    public CurrencyChatMessage(string content, bool isFromUser) : this()
    {
        Content = content;
        IsFromUser = isFromUser;
    }
}
