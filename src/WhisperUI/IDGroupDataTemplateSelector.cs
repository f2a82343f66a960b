/*
 * Chooses the XAML data template for each item in a templated list. String items act as keys that
 * pick one of the named template properties; MessageItem gets the chat bubble template and
 * TTSMessageBlock gets the TTS bubble template. Anything else is passed to the base selector.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;

using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using MoviesFinder;


using Windows.Foundation;
using Windows.Foundation.Collections;

namespace WhisperUI;

public class IDGroupDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate LogoDataTemplate { get; set; }
    public DataTemplate PlaylistDataTemplate { get; set; }
    public DataTemplate PromotePlaylistsDataTemplate { get; set; }
    public DataTemplate GridViewDataTemplate { get; set; }
    public DataTemplate ContinueDataTemplate { get; set; }
    public DataTemplate BoxDataTemplate { get; set; }
    public DataTemplate ChatBubble { get; set; }
    public DataTemplate TTSBubble { get; set; }
    public DataTemplate SpotlightDataTemplate { get; set; }
    public DataTemplate GenreDataTemplate { get; set; }
    public DataTemplate MovieNowPlaying { get; set; }
    public DataTemplate DLItemTemplate { get; set; }
    public DataTemplate VarControlTemplate { get; set; }
    public DataTemplate PreviewLabelControl { get; set; }
    public DataTemplate ConversationStyleControl { get; set; }
    public DataTemplate NoModelLoadedControl { get; set; }
    protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
    {
        if (item is string str)
        {
            // A string that matches none of these keys leaves the switch without returning. It
            // then falls through to the base call at the end.
            switch (str)
            {
                case "VarControl":
                    return this.VarControlTemplate;
                case "PreviewLabelControl":
                    return this.PreviewLabelControl;
                case "NoModelLoadedControl":
                    return this.NoModelLoadedControl;
                case "ConversationStyleControl":
                    return this.ConversationStyleControl;
                case "LogoControl":
                    return this.LogoDataTemplate;
            }
        }
        else if (item is MessageItem ii)
        {
            return ChatBubble;
        }
        else if (item is TTSMessageBlock jj)
        {
            return TTSBubble;
        }
        // This is reached for unknown strings, for null (which fails every type test) and for any
        // other type. In each case the choice is left to the base DataTemplateSelector.
        return base.SelectTemplateCore(item, container);
    }

}
