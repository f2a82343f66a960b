/*
 * A plain record of four settable strings and a DateTime timestamp, with no logic of its own.
 */
using System;

namespace WhisperUI;

public class SavedQuery
{
    public string Name { get; set; }
    public string NaturalLanguage { get; set; }
    public string GeneratedSQL { get; set; }
    public string QueryType { get; set; }
    public DateTime SavedAt { get; set; }
}
