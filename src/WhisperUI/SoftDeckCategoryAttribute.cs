/*
 * Attribute that attaches a single category name string to whatever it decorates.
 */
using System;

namespace WhisperUI;

public class SoftDeckCategoryAttribute: Attribute
{
    public string Category { get; set; }

    public SoftDeckCategoryAttribute(string name)
    {
        this.Category = name;
    }
}
