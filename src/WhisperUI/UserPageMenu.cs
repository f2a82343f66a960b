/*
 * Pairs a menu label string with a SimpleCommand stored in Action.
 */
using System;
using WhisperUI;

namespace WhisperUI;
public class UserPageMenu
{
    public string Label { get; set; }
    public SimpleCommand Action { get; set; }
}
