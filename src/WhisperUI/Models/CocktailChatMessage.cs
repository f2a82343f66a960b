/*
 * Holds one line of the cocktail assistant chat, with the sender label derived from IsFromUser.
 */
using System;

namespace WhisperUI.Models;

/// <summary>
/// AI Cocktail Assistant chat message model
/// </summary>
public class CocktailChatMessage
{
    public string Content { get; set; }
    public bool IsFromUser { get; set; }
    public DateTime Timestamp { get; set; }
    
    /// <summary>
    /// Display label for the sender, chosen by IsFromUser.
    /// </summary>
    public string SenderName => IsFromUser ? "You" : "AI Bartender";
    
    public CocktailChatMessage()
    {
    }
    
    /// <summary>
    /// Only this constructor stamps the local time; the parameterless one leaves Timestamp at its
    /// default.
    /// </summary>
    public CocktailChatMessage(string content, bool isFromUser)
    {
        Content = content;
        IsFromUser = isFromUser;
        Timestamp = DateTime.Now;
    }
}
