/*
 * Plain data holder for one preset: translatable title and description, plus prompt, icon and
 * group strings.
 */
using static dalnefen.Toolkit14.SetttingsGroup;

namespace WhisperUI
{
    public class ChatGPTPreset
    {
        public Translatable title { get;set;}
        public Translatable desciption { get;set;}
        public string prompt { get;set;}
        public string icon { get;set;}
        public string group { get;set;}
    }
}
