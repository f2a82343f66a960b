using System.Collections.ObjectModel;
using dalnefen.Toolkit14;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.Media.SpeechSynthesis;

namespace WhisperUI;

/// <summary>
/// The home page of the vocabulary app (<see cref="IWMainPage"/>): the words being learnt, adding words (one per line)
/// and reading a word aloud.
/// </summary>
public class IWMainPageViewModel : ViewModelBase
{
    private static MediaPlayer _player;

    private string _newWord;
    private Word _selectedItem;

    public IWMainPageViewModel()
    {
        AddCommand = new SimpleCommand(_ =>
        {
            var lines = NewWord?.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Trim())
                .Where(c => c.Length > 0)
                .Distinct()
                .ToArray();
            if (lines.IsEmptyItems())
            {
                return;
            }
            foreach (var line in lines)
            {
                if (Word.Load(line) == null)
                {
                    Word.Create(line).Save();
                }
            }
            NewWord = string.Empty;
            Reload();
        });

        SpeakCommand = new SimpleCommand(async p =>
        {
            var text = (p as Word)?.Name ?? p as string ?? SelectedItem?.Name;
            await SpeakAsync(text, "en");
        });
    }

    public ObservableCollection<Word> Words { get; } = new();

    public SimpleCommand AddCommand;

    public SimpleCommand SpeakCommand;

    /// <summary>
    /// The words to add, one per line.
    /// </summary>
    public string NewWord
    {
        get => _newWord;
        set => Set(ref _newWord, value);
    }

    public Word SelectedItem
    {
        get => _selectedItem;
        set => Set(ref _selectedItem, value);
    }

    public override async Task LoadAsync()
    {
        using var _ = MakeBusy();
        Reload();
        await Task.CompletedTask;
    }

    private void Reload()
    {
        Words.Clear();
        foreach (var word in Word.GetAll().OrderBy(c => c.Level).ThenBy(c => c.Name))
        {
            Words.Add(word);
        }
    }

    /// <summary>
    /// Reads <paramref name="text"/> aloud with a system voice of <paramref name="language"/> ("en", "zh", ...),
    /// the default voice when there is none.
    /// </summary>
    public static async Task SpeakAsync(string text, string language)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return;
        }
        using var synthesizer = new SpeechSynthesizer();
        var voice = SpeechSynthesizer.AllVoices.FirstOrDefault(c => c.Language?.StartsWith(language ?? string.Empty, StringComparison.OrdinalIgnoreCase) == true);
        if (voice != null)
        {
            synthesizer.Voice = voice;
        }
        var stream = await synthesizer.SynthesizeTextToStreamAsync(text);
        _player ??= new MediaPlayer();
        _player.Source = MediaSource.CreateFromStream(stream, stream.ContentType);
        _player.Play();
    }
}

/// <summary>
/// The learning page of the vocabulary app (<see cref="LearningPage"/>): shows the next word that is due, reveals its
/// meaning and details on demand, and moves the word up or down the repetition levels (<see cref="Word.Yes"/>,
/// <see cref="Word.Blur"/>, <see cref="Word.No"/>, <see cref="Word.Complete"/>).
/// </summary>
public class LearningPageViewModel : ViewModelBase
{
    private Word _currentWord;
    private WordDetails _currentWordDetails;
    private bool _showDetails;

    public LearningPageViewModel()
    {
        YesCommand = new SimpleCommand(_ => Answer(w => w.Yes()));
        BlurCommand = new SimpleCommand(_ => Answer(w => w.Blur()));
        NoCommand = new SimpleCommand(_ => Answer(w => w.No()));
        CompleteCommand = new SimpleCommand(_ => Answer(w => w.Complete()));
        RevealCommand = new SimpleCommand(_ => ShowDetails = true);
        SpeakCommand = new SimpleCommand(async _ => await IWMainPageViewModel.SpeakAsync(CurrentWord?.Name, "en"));
    }

    public SimpleCommand YesCommand;
    public SimpleCommand BlurCommand;
    public SimpleCommand NoCommand;
    public SimpleCommand CompleteCommand;
    public SimpleCommand RevealCommand;
    public SimpleCommand SpeakCommand;

    public Word CurrentWord
    {
        get => _currentWord;
        set
        {
            Set(ref _currentWord, value);
            RaisePropertyChanged(nameof(HasWord), nameof(NoWord), nameof(Level));
        }
    }

    /// <summary>
    /// The stored details (phonetic, dictionary lookup, word roots, examples) of the current word; null when none are stored.
    /// </summary>
    public WordDetails CurrentWordDetails
    {
        get => _currentWordDetails;
        set => Set(ref _currentWordDetails, value);
    }

    public bool ShowDetails
    {
        get => _showDetails;
        set => Set(ref _showDetails, value);
    }

    public bool HasWord => CurrentWord != null;

    public bool NoWord => CurrentWord == null;

    public string Level => CurrentWord == null ? string.Empty : $"{"Level".Translate()} {CurrentWord.Level}";

    public override async Task LoadAsync()
    {
        using var _ = MakeBusy();
        Next();
        await Task.CompletedTask;
    }

    private void Answer(Action<Word> answer)
    {
        if (CurrentWord != null)
        {
            answer(CurrentWord);
        }
        Next();
    }

    private void Next()
    {
        var previous = CurrentWord;
        var next = Word.GetAll()
            .Where(c => c.IsValid(previous))
            .OrderBy(c => c.Level)
            .ThenBy(c => c.Order)
            .FirstOrDefault();
        ShowDetails = false;
        CurrentWord = next;
        CurrentWordDetails = next == null ? null : new CompressedStorage(CompressedStorage.Storage.Detail).TryGet<WordDetails>(next.Id);
    }
}
