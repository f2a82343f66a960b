/*
 * Two static classes hold string constants whose value, through nameof, is exactly the
 * identifier's own text: one for telemetry event names and one for page view names. They fit the
 * string eventName and viewName parameters of ICustomEvent.TrackEvent and TrackView, and the
 * spelling of each identifier is the whole contract.
 */
namespace dalnefen.Toolkit14;

/// <summary>Names of the telemetry events (the constant's name is the event name).</summary>
public static class CustomEventNames
{
    /// <summary>
    /// Because nameof yields the identifier, renaming a constant changes the recorded name. Being
    /// const, the value is copied into calling assemblies at compile time, so callers elsewhere
    /// keep the old text until they are rebuilt.
    /// </summary>
    public const string ChangeProfilePoster = nameof(ChangeProfilePoster);
    public const string DeleteProfile = nameof(DeleteProfile);
    public const string DisplayKeywordInputDialog = nameof(DisplayKeywordInputDialog);
    /// <summary>
    /// The EST_BUTTON_CLICKED1__ entries share one prefix. The full identifier, prefix and double
    /// underscore included, is the event name.
    /// </summary>
    public const string EST_BUTTON_CLICKED1__CreateProfileItem = nameof(EST_BUTTON_CLICKED1__CreateProfileItem);
    public const string EST_BUTTON_CLICKED1__EditProfile = nameof(EST_BUTTON_CLICKED1__EditProfile);
    public const string EST_BUTTON_CLICKED1__UserPageLogout = nameof(EST_BUTTON_CLICKED1__UserPageLogout);
    public const string EST_BUTTON_CLICKED1__UserPageSignIn = nameof(EST_BUTTON_CLICKED1__UserPageSignIn);
    public const string EST_BUTTON_CLICKED1__UserPageWatchlist = nameof(EST_BUTTON_CLICKED1__UserPageWatchlist);
    public const string ExplorePage = nameof(ExplorePage);
    /// <summary>
    /// The Res suffix is part of the stored string, so these are two separate event names.
    /// </summary>
    public const string IMDBScorpioSearch = nameof(IMDBScorpioSearch);
    public const string IMDBScorpioSearchRes = nameof(IMDBScorpioSearchRes);
    /// <summary>
    /// MoveDetail… and MovieDetailPage… are distinct strings, so events under the two spellings are
    /// recorded apart.
    /// </summary>
    public const string MoveDetailPageTrailer = nameof(MoveDetailPageTrailer);
    public const string MoveDetailSetWatched = nameof(MoveDetailSetWatched);
    public const string MoveDetailSetWatchlist = nameof(MoveDetailSetWatchlist);
    public const string MovieDetailPageAddWatchList = nameof(MovieDetailPageAddWatchList);
    public const string MovieDetailPageChangeSeasonPicking = nameof(MovieDetailPageChangeSeasonPicking);
    public const string MovieDetailPageClickResourcesEpisode = nameof(MovieDetailPageClickResourcesEpisode);
    public const string MovieDetailPageDebridPlay = nameof(MovieDetailPageDebridPlay);
    public const string MovieDetailPageEpisodePicked = nameof(MovieDetailPageEpisodePicked);
    public const string MovieDetailPageEpisodePicking = nameof(MovieDetailPageEpisodePicking);
    public const string MovieDetailPageFilePicked = nameof(MovieDetailPageFilePicked);
    public const string MovieDetailPageFilePicking = nameof(MovieDetailPageFilePicking);
    public const string MovieDetailPageMoreInfo = nameof(MovieDetailPageMoreInfo);
    public const string MovieDetailPagePlayEpisode = nameof(MovieDetailPagePlayEpisode);
    public const string MovieDetailPagePlayMovie = nameof(MovieDetailPagePlayMovie);
    public const string MovieDetailPageRemoveWatchList = nameof(MovieDetailPageRemoveWatchList);
    public const string MovieDetailPageSeasonPicked = nameof(MovieDetailPageSeasonPicked);
    public const string MovieFile_SearchOnUI = nameof(MovieFile_SearchOnUI);
    public const string OnKeywordInputChanged = nameof(OnKeywordInputChanged);
    public const string OpenSearchFromInternetPage = nameof(OpenSearchFromInternetPage);
    public const string PersonPageView = nameof(PersonPageView);
    public const string PlaybackAttemptDebrid = nameof(PlaybackAttemptDebrid);
    public const string Profile_ModifyChangeImage = nameof(Profile_ModifyChangeImage);
    public const string Profile_ModifyChangeImageSelected = nameof(Profile_ModifyChangeImageSelected);
    public const string Profile_ModifyProfileClicked = nameof(Profile_ModifyProfileClicked);
    public const string Profile_ModifyProfileSaveClicked = nameof(Profile_ModifyProfileSaveClicked);
    /// <summary>
    /// The userpage_ entries keep their lower case and underscores exactly, so in an ordinal
    /// comparison they never equal a differently cased name.
    /// </summary>
    public const string userpage_add_profile = nameof(userpage_add_profile);
    public const string userpage_goto_edit_profile = nameof(userpage_goto_edit_profile);
    public const string userpage_goto_feedback = nameof(userpage_goto_feedback);
    public const string userpage_goto_mywatchlist = nameof(userpage_goto_mywatchlist);
    public const string userpage_view = nameof(userpage_view);
}

/// <summary>Names of the tracked page views (the constant's name is the view name).</summary>
public static class CustomPageViewNames
{
    /// <summary>
    /// Page views follow the same nameof rule. MembershipControlViewModel and
    /// SubscriptionPageViewModel are view model identifiers used as view names.
    /// </summary>
    public const string CollectionPage = nameof(CollectionPage);
    public const string DLItemsPage = nameof(DLItemsPage);
    public const string Home = nameof(Home);
    public const string LoginPage = nameof(LoginPage);
    public const string MembershipControlViewModel = nameof(MembershipControlViewModel);
    public const string MovieDetailPage = nameof(MovieDetailPage);
    public const string SubscriptionPageViewModel = nameof(SubscriptionPageViewModel);
    public const string VideosPage = nameof(VideosPage);
}
