/*
 * Marks properties; the attribute itself carries no members or data.
 */
using System;

namespace WhisperUI;

[AttributeUsage(AttributeTargets.Property)]
public class AISettingsAttribute : Attribute
{
}
