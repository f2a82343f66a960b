/*
 * Runs a search page's suggestion box: typed text fetches suggestions from IMDbService into the
 * box's list, a chosen string suggestion is copied into the box, and submitting passes the chosen
 * string or the typed text to the view model's search.
 */
using dalnefen.ScorpioPlayer.Core.IMDb;
using Microsoft.UI.Xaml.Controls;
using System;
using System.Collections.Generic;
using WhisperUI;

namespace TPlayer.Views;

public sealed partial class DLNewPage : Page
{
    public DLNewPageViewModel VM = IOC.Container.GetInstance<DLNewPageViewModel>();
    public DLNewPage()
    {
        InitializeComponent();
    }

    private async void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
    {
        // Only typing starts a lookup; text changed from code or by choosing a suggestion returns
        // here.
        if (args.Reason is not AutoSuggestionBoxTextChangeReason.UserInput)
        {
            return;
        }

        // Stays null when the text is empty or no suggestions come back, so the assignment below
        // clears the list.
        IEnumerable<object> result = null;
        if (!string.IsNullOrEmpty(AutoSuggestBox?.Text))
        {
            var suggest = await IMDbService.TryGetSuggestAsync(AutoSuggestBox.Text);
            if (!suggest.IsEmptyItems())
            {
                sender.DisplayMemberPath = string.Empty;
                result = suggest;
            }
        }

        sender.ItemsSource = result;
    }

    private void AutoSuggestBox_SuggestionChosen(AutoSuggestBox? sender, AutoSuggestBoxSuggestionChosenEventArgs args)
    {
        if (args.SelectedItem is string s)
        {
            sender.Text = s;
        }
    }

    private async void AutoSuggestBox_QuerySubmitted(AutoSuggestBox? sender, AutoSuggestBoxQuerySubmittedEventArgs args)
    {
        if (args.ChosenSuggestion != null)
        {
            // A chosen suggestion that is not a string is ignored, and no search runs.
            if (args.ChosenSuggestion is string s)
            {
                await VM.SearchOnUI(s);
            }
        }
        else
        {
            await VM.SearchOnUI(sender?.Text);
        }
    }
}
