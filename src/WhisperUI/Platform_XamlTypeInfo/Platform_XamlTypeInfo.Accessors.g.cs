#pragma warning disable 1591

namespace WhisperUI.Platform_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private void set_408_TeachingTip_Target(global::System.Object instance, global::System.Object Value){
            ((global::Microsoft.UI.Xaml.Controls.TeachingTip)instance).Target = (global::Microsoft.UI.Xaml.FrameworkElement)Value;
        }
        private global::System.Object get_409_TeachingTip_TemplateSettings(global::System.Object instance){
            return (global::System.Object) ((global::Microsoft.UI.Xaml.Controls.TeachingTip)instance).TemplateSettings;
        }
        private global::System.Object get_410_CoverCastControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::CoverCastControl)instance).IsBusy;
        }
        private global::System.Object get_411_CoverCastControl_Indicator(global::System.Object instance){
            return (global::System.Object) ((global::CoverCastControl)instance).Indicator;
        }
        private void set_411_CoverCastControl_Indicator(global::System.Object instance, global::System.Object Value){
            ((global::CoverCastControl)instance).Indicator = (global::dalnefen.Toolkit14.IIndicator)Value;
        }
        private global::System.Object get_412_CoverCastControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::CoverCastControl)instance).Item;
        }
        private void set_412_CoverCastControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::CoverCastControl)instance).Item = (global::MoviesFinder.ICastItem)Value;
        }
        private global::System.Object get_413_CoverCastControl_SuppressSelection(global::System.Object instance){
            return (global::System.Object) ((global::CoverCastControl)instance).SuppressSelection;
        }
        private void set_413_CoverCastControl_SuppressSelection(global::System.Object instance, global::System.Object Value){
            ((global::CoverCastControl)instance).SuppressSelection = (global::System.Boolean)Value;
        }
        private global::System.Object get_414_CoverCastControl_TheParent(global::System.Object instance){
            return (global::System.Object) ((global::CoverCastControl)instance).TheParent;
        }
        private global::System.Object get_415_CoverCastControl_Id(global::System.Object instance){
            return (global::System.Object) ((global::CoverCastControl)instance).Id;
        }
        private global::System.Object get_416_CoverCastControl_CreateView(global::System.Object instance){
            return (global::System.Object) ((global::CoverCastControl)instance).CreateView;
        }
        private global::System.Object get_417_CoverCollectionControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::CoverCollectionControl)instance).IsBusy;
        }
        private global::System.Object get_418_CoverCollectionControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::CoverCollectionControl)instance).Item;
        }
        private void set_418_CoverCollectionControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::CoverCollectionControl)instance).Item = (global::dalnefen.Toolkit14.CollectionItem)Value;
        }
        private global::System.Object get_419_CoverCollectionControl_CHeight(global::System.Object instance){
            return (global::System.Object) ((global::CoverCollectionControl)instance).CHeight;
        }
        private void set_419_CoverCollectionControl_CHeight(global::System.Object instance, global::System.Object Value){
            ((global::CoverCollectionControl)instance).CHeight = (global::System.Double)Value;
        }
        private global::System.Object get_420_CoverCollectionControl_CWidtch(global::System.Object instance){
            return (global::System.Object) ((global::CoverCollectionControl)instance).CWidtch;
        }
        private void set_420_CoverCollectionControl_CWidtch(global::System.Object instance, global::System.Object Value){
            ((global::CoverCollectionControl)instance).CWidtch = (global::System.Double)Value;
        }
        private global::System.Object get_421_CoverControl_IsSkeletonMode(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).IsSkeletonMode;
        }
        private void set_421_CoverControl_IsSkeletonMode(global::System.Object instance, global::System.Object Value){
            ((global::CoverControl)instance).IsSkeletonMode = (global::System.Boolean)Value;
        }
        private global::System.Object get_422_CoverControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).IsBusy;
        }
        private global::System.Object get_423_CoverControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).Item;
        }
        private void set_423_CoverControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::CoverControl)instance).Item = (global::MoviesFinder.IIMDbItem)Value;
        }
        private global::System.Object get_424_CoverControl_CHeight(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).CHeight;
        }
        private global::System.Object get_425_CoverControl_CWidtch(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).CWidtch;
        }
        private void set_425_CoverControl_CWidtch(global::System.Object instance, global::System.Object Value){
            ((global::CoverControl)instance).CWidtch = (global::System.Double)Value;
        }
        private global::System.Object get_426_CoverControl_Poster(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).Poster;
        }
        private global::System.Object get_427_CoverControl_IsInScorpioPlus(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).IsInScorpioPlus;
        }
        private global::System.Object get_428_CoverControl_IsInChromecast(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).IsInChromecast;
        }
        private global::System.Object get_429_CoverControl_IsInHighSpeed(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).IsInHighSpeed;
        }
        private global::System.Object get_430_CoverControl_IsInWatchlist(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).IsInWatchlist;
        }
        private global::System.Object get_431_CoverControl_Basic(global::System.Object instance){
            return (global::System.Object) ((global::CoverControl)instance).Basic;
        }
        private void set_431_CoverControl_Basic(global::System.Object instance, global::System.Object Value){
            ((global::CoverControl)instance).Basic = (global::dalnefen.Toolkit14.IMovieBasic)Value;
        }
        private global::System.Object get_432_CoverPicControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::CoverPicControl)instance).IsBusy;
        }
        private global::System.Object get_433_CoverPicControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::CoverPicControl)instance).Item;
        }
        private void set_433_CoverPicControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::CoverPicControl)instance).Item = (global::MoviesFinder.IContinueItem)Value;
        }
        private global::System.Object get_434_CoverPicControl_TheTitle(global::System.Object instance){
            return (global::System.Object) ((global::CoverPicControl)instance).TheTitle;
        }
        private void set_434_CoverPicControl_TheTitle(global::System.Object instance, global::System.Object Value){
            ((global::CoverPicControl)instance).TheTitle = (global::System.String)Value;
        }
        private global::System.Object get_435_CoverPicControl_Poster(global::System.Object instance){
            return (global::System.Object) ((global::CoverPicControl)instance).Poster;
        }
        private global::System.Object get_436_CoverProductionControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::CoverProductionControl)instance).IsBusy;
        }
        private global::System.Object get_437_CoverProductionControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::CoverProductionControl)instance).Item;
        }
        private void set_437_CoverProductionControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::CoverProductionControl)instance).Item = (global::MoviesFinder.CollectionPlaylist)Value;
        }
        private global::System.Object get_438_CoverProductionControl_CHeight(global::System.Object instance){
            return (global::System.Object) ((global::CoverProductionControl)instance).CHeight;
        }
        private void set_438_CoverProductionControl_CHeight(global::System.Object instance, global::System.Object Value){
            ((global::CoverProductionControl)instance).CHeight = (global::System.Double)Value;
        }
        private global::System.Object get_439_CoverProductionControl_CWidtch(global::System.Object instance){
            return (global::System.Object) ((global::CoverProductionControl)instance).CWidtch;
        }
        private void set_439_CoverProductionControl_CWidtch(global::System.Object instance, global::System.Object Value){
            ((global::CoverProductionControl)instance).CWidtch = (global::System.Double)Value;
        }
        private global::System.Object get_440_CoverProductionControl_ShowTitle(global::System.Object instance){
            return (global::System.Object) ((global::CoverProductionControl)instance).ShowTitle;
        }
        private void set_440_CoverProductionControl_ShowTitle(global::System.Object instance, global::System.Object Value){
            ((global::CoverProductionControl)instance).ShowTitle = (global::System.Boolean)Value;
        }
        private global::System.Object get_441_CoverProductionControl_maxItem(global::System.Object instance){
            return (global::System.Object) ((global::CoverProductionControl)instance).maxItem;
        }
        private void set_441_CoverProductionControl_maxItem(global::System.Object instance, global::System.Object Value){
            ((global::CoverProductionControl)instance).maxItem = (global::System.Int32)Value;
        }
        private global::System.Object get_442_CoverProductionControl_TheParent(global::System.Object instance){
            return (global::System.Object) ((global::CoverProductionControl)instance).TheParent;
        }
        private global::System.Object get_443_DialogControl_Items(global::System.Object instance){
            return (global::System.Object) ((global::DialogControl)instance).Items;
        }
        private void set_443_DialogControl_Items(global::System.Object instance, global::System.Object Value){
            ((global::DialogControl)instance).Items = (global::System.Collections.ObjectModel.ObservableCollection<global::MoviesFinder.SelectionItem>)Value;
        }
        private global::System.Object get_444_DialogControl_NeedDispather(global::System.Object instance){
            return (global::System.Object) ((global::DialogControl)instance).NeedDispather;
        }
        private global::System.Object get_445_DialogControl_DeviceName(global::System.Object instance){
            return (global::System.Object) ((global::DialogControl)instance).DeviceName;
        }
        private global::System.Object get_446_DialogControl_Error(global::System.Object instance){
            return (global::System.Object) ((global::DialogControl)instance).Error;
        }
        private global::System.Object get_447_DialogControl_DeviceCode(global::System.Object instance){
            return (global::System.Object) ((global::DialogControl)instance).DeviceCode;
        }
        private global::System.Object get_448_DocumentPage_HideSelf(global::System.Object instance){
            return (global::System.Object) ((global::DocumentPage)instance).HideSelf;
        }
        private void set_448_DocumentPage_HideSelf(global::System.Object instance, global::System.Object Value){
            ((global::DocumentPage)instance).HideSelf = (global::System.Action)Value;
        }
        private global::System.Object get_449_DownloadItemControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::DownloadItemControl)instance).Item;
        }
        private void set_449_DownloadItemControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::DownloadItemControl)instance).Item = (global::IDownloadAbleItemNova)Value;
        }
        private global::System.Object get_450_DroidFrameControl_CloseCallback(global::System.Object instance){
            return (global::System.Object) ((global::DroidFrameControl)instance).CloseCallback;
        }
        private void set_450_DroidFrameControl_CloseCallback(global::System.Object instance, global::System.Object Value){
            ((global::DroidFrameControl)instance).CloseCallback = (global::System.Action)Value;
        }
        private global::System.Object get_451_DroidFrameControl_Page(global::System.Object instance){
            return (global::System.Object) ((global::DroidFrameControl)instance).Page;
        }
        private global::System.Object get_452_DroidFrameControl_Parameter(global::System.Object instance){
            return (global::System.Object) ((global::DroidFrameControl)instance).Parameter;
        }
        private global::System.Object get_453_DroidFrameControl_Payload(global::System.Object instance){
            return (global::System.Object) ((global::DroidFrameControl)instance).Payload;
        }
        private global::System.Object get_454_DroidFrameControl_Frame(global::System.Object instance){
            return (global::System.Object) ((global::DroidFrameControl)instance).Frame;
        }
        private void set_454_DroidFrameControl_Frame(global::System.Object instance, global::System.Object Value){
            ((global::DroidFrameControl)instance).Frame = (global::Microsoft.UI.Xaml.Controls.Frame)Value;
        }
        private global::System.Object get_455_DroidFrameControl_Scroller(global::System.Object instance){
            return (global::System.Object) ((global::DroidFrameControl)instance).Scroller;
        }
        private void set_455_DroidFrameControl_Scroller(global::System.Object instance, global::System.Object Value){
            ((global::DroidFrameControl)instance).Scroller = (global::Microsoft.UI.Xaml.Controls.ScrollViewer)Value;
        }
        private global::System.Object get_456_DroidFrameControl_CanGoBackFrame(global::System.Object instance){
            return (global::System.Object) ((global::DroidFrameControl)instance).CanGoBackFrame;
        }
        private global::System.Object get_457_DroidRootPage_IsDark(global::System.Object instance){
            return (global::System.Object) ((global::DroidRootPage)instance).IsDark;
        }
        private global::System.Object get_458_DroidRootPage_TheParent(global::System.Object instance){
            return (global::System.Object) ((global::DroidRootPage)instance).TheParent;
        }
        private global::System.Object get_459_ProgressRingControl_IsActive(global::System.Object instance){
            return (global::System.Object) ((global::ProgressRingControl)instance).IsActive;
        }
        private void set_459_ProgressRingControl_IsActive(global::System.Object instance, global::System.Object Value){
            ((global::ProgressRingControl)instance).IsActive = (global::System.Boolean)Value;
        }
        private global::System.Object get_460_EditProfilesPage_HideSelf(global::System.Object instance){
            return (global::System.Object) ((global::EditProfilesPage)instance).HideSelf;
        }
        private void set_460_EditProfilesPage_HideSelf(global::System.Object instance, global::System.Object Value){
            ((global::EditProfilesPage)instance).HideSelf = (global::System.Action)Value;
        }
        private global::System.Object get_461_EditProfilesPage_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::EditProfilesPage)instance).IsBusy;
        }
        private global::System.Object get_462_EditProfilesPage_CurrentTitle(global::System.Object instance){
            return (global::System.Object) ((global::EditProfilesPage)instance).CurrentTitle;
        }
        private global::System.Object get_463_EditProfilesPage_PageTitle(global::System.Object instance){
            return (global::System.Object) ((global::EditProfilesPage)instance).PageTitle;
        }
        private global::System.Object get_464_EpisodeControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::EpisodeControl)instance).Item;
        }
        private void set_464_EpisodeControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::EpisodeControl)instance).Item = (global::dalnefen.Toolkit14.EpisodeItem)Value;
        }
        private global::System.Object get_465_EpisodeControl_TheParent(global::System.Object instance){
            return (global::System.Object) ((global::EpisodeControl)instance).TheParent;
        }
        private global::System.Object get_466_ExploreAvatarPage_HideSelf(global::System.Object instance){
            return (global::System.Object) ((global::ExploreAvatarPage)instance).HideSelf;
        }
        private void set_466_ExploreAvatarPage_HideSelf(global::System.Object instance, global::System.Object Value){
            ((global::ExploreAvatarPage)instance).HideSelf = (global::System.Action)Value;
        }
        private global::System.Object get_467_ExploreAvatarPage_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::ExploreAvatarPage)instance).IsBusy;
        }
        private global::System.Object get_468_ExploreAvatarPage_CurrentTitle(global::System.Object instance){
            return (global::System.Object) ((global::ExploreAvatarPage)instance).CurrentTitle;
        }
        private global::System.Object get_469_ExploreAvatarPage_PageTitle(global::System.Object instance){
            return (global::System.Object) ((global::ExploreAvatarPage)instance).PageTitle;
        }
        private global::System.Object get_470_ExploreByTypeControl_Indicator(global::System.Object instance){
            return (global::System.Object) ((global::ExploreByTypeControl)instance).Indicator;
        }
        private void set_470_ExploreByTypeControl_Indicator(global::System.Object instance, global::System.Object Value){
            ((global::ExploreByTypeControl)instance).Indicator = (global::dalnefen.Toolkit14.IIndicator)Value;
        }
        private global::System.Object get_471_ExploreByTypeControl_ExploreCommand(global::System.Object instance){
            return (global::System.Object) ((global::ExploreByTypeControl)instance).ExploreCommand;
        }
        private void set_471_ExploreByTypeControl_ExploreCommand(global::System.Object instance, global::System.Object Value){
            ((global::ExploreByTypeControl)instance).ExploreCommand = (global::SimpleCommand)Value;
        }
        private global::System.Object get_472_ExploreByTypeControl_Id(global::System.Object instance){
            return (global::System.Object) ((global::ExploreByTypeControl)instance).Id;
        }
        private global::System.Object get_473_ExploreByTypeControl_CreateView(global::System.Object instance){
            return (global::System.Object) ((global::ExploreByTypeControl)instance).CreateView;
        }
        private global::System.Object get_474_FlipPictureControl_IsSkeletonMode(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).IsSkeletonMode;
        }
        private void set_474_FlipPictureControl_IsSkeletonMode(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).IsSkeletonMode = (global::System.Boolean)Value;
        }
        private global::System.Object get_475_FlipPictureControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).IsBusy;
        }
        private global::System.Object get_476_FlipPictureControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).Item;
        }
        private void set_476_FlipPictureControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).Item = (global::MoviesFinder.IIMDbItem)Value;
        }
        private global::System.Object get_477_FlipPictureControl_IconHorizontalAlignment(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).IconHorizontalAlignment;
        }
        private void set_477_FlipPictureControl_IconHorizontalAlignment(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).IconHorizontalAlignment = (global::Microsoft.UI.Xaml.HorizontalAlignment)Value;
        }
        private global::System.Object get_478_FlipPictureControl_IconVerticalAlignment(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).IconVerticalAlignment;
        }
        private void set_478_FlipPictureControl_IconVerticalAlignment(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).IconVerticalAlignment = (global::Microsoft.UI.Xaml.VerticalAlignment)Value;
        }
        private global::System.Object get_479_FlipPictureControl_IconOpacity(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).IconOpacity;
        }
        private void set_479_FlipPictureControl_IconOpacity(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).IconOpacity = (global::System.Double)Value;
        }
        private global::System.Object get_480_FlipPictureControl_IconSize(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).IconSize;
        }
        private void set_480_FlipPictureControl_IconSize(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).IconSize = (global::System.Double)Value;
        }
        private global::System.Object get_481_FlipPictureControl_TheTitle(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).TheTitle;
        }
        private void set_481_FlipPictureControl_TheTitle(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).TheTitle = (global::System.String)Value;
        }
        private global::System.Object get_482_FlipPictureControl_Basic(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).Basic;
        }
        private void set_482_FlipPictureControl_Basic(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).Basic = (global::dalnefen.Toolkit14.IMovieBasic)Value;
        }
        private global::System.Object get_483_FlipPictureControl_Poster(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).Poster;
        }
        private global::System.Object get_484_FlipPictureControl_CHeight(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).CHeight;
        }
        private void set_484_FlipPictureControl_CHeight(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).CHeight = (global::System.Double)Value;
        }
        private global::System.Object get_485_FlipPictureControl_CWidtch(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).CWidtch;
        }
        private void set_485_FlipPictureControl_CWidtch(global::System.Object instance, global::System.Object Value){
            ((global::FlipPictureControl)instance).CWidtch = (global::System.Double)Value;
        }
        private global::System.Object get_486_FlipPictureControl_ShowTitle(global::System.Object instance){
            return (global::System.Object) ((global::FlipPictureControl)instance).ShowTitle;
        }
        private global::System.Object get_487_GenreControl_IsSkeletonMode(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).IsSkeletonMode;
        }
        private void set_487_GenreControl_IsSkeletonMode(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).IsSkeletonMode = (global::System.Boolean)Value;
        }
        private global::System.Object get_488_GenreControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).IsBusy;
        }
        private global::System.Object get_489_GenreControl_Spotlight(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).Spotlight;
        }
        private void set_489_GenreControl_Spotlight(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).Spotlight = (global::dalnefen.Toolkit14.IdValue)Value;
        }
        private global::System.Object get_490_GenreControl_AllGenres(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).AllGenres;
        }
        private void set_490_GenreControl_AllGenres(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).AllGenres = (global::dalnefen.Toolkit14.IdValue[])Value;
        }
        private global::System.Object get_491_IdValue_Id(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.Toolkit14.IdValue)instance).Id;
        }
        private void set_491_IdValue_Id(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.Toolkit14.IdValue)instance).Id = (global::System.String)Value;
        }
        private global::System.Object get_492_IdValue_Value(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.Toolkit14.IdValue)instance).Value;
        }
        private void set_492_IdValue_Value(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.Toolkit14.IdValue)instance).Value = (global::System.String)Value;
        }
        private global::System.Object get_493_GenreControl_ShowSeeAll(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).ShowSeeAll;
        }
        private void set_493_GenreControl_ShowSeeAll(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).ShowSeeAll = (global::System.Boolean)Value;
        }
        private global::System.Object get_494_GenreControl_Items(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).Items;
        }
        private void set_494_GenreControl_Items(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).Items = (global::MoviesFinder.IIMDbItem[])Value;
        }
        private global::System.Object get_495_IIMDbItem_IMDbId(global::System.Object instance){
            return (global::System.Object) ((global::MoviesFinder.IIMDbItem)instance).IMDbId;
        }
        private void set_495_IIMDbItem_IMDbId(global::System.Object instance, global::System.Object Value){
            ((global::MoviesFinder.IIMDbItem)instance).IMDbId = (global::System.String)Value;
        }
        private global::System.Object get_496_GenreControl_Source(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).Source;
        }
        private void set_496_GenreControl_Source(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).Source = (global::System.String)Value;
        }
        private global::System.Object get_497_GenreControl_IsExplore(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).IsExplore;
        }
        private void set_497_GenreControl_IsExplore(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).IsExplore = (global::System.Boolean)Value;
        }
        private global::System.Object get_498_GenreControl_CircleSize(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).CircleSize;
        }
        private void set_498_GenreControl_CircleSize(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).CircleSize = (global::System.Int32)Value;
        }
        private global::System.Object get_499_GenreControl_AllSpotlights(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).AllSpotlights;
        }
        private void set_499_GenreControl_AllSpotlights(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).AllSpotlights = (global::dalnefen.Toolkit14.PlaylistSpotlight[])Value;
        }
        private global::System.Object get_500_PlaylistSpotlight_Logo(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).Logo;
        }
        private void set_500_PlaylistSpotlight_Logo(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).Logo = (global::System.String)Value;
        }
        private global::System.Object get_501_PlaylistSpotlight_Items(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).Items;
        }
        private void set_501_PlaylistSpotlight_Items(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).Items = (global::System.String)Value;
        }
        private global::System.Object get_502_PlaylistSpotlight_Title(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).Title;
        }
        private void set_502_PlaylistSpotlight_Title(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).Title = (global::System.String)Value;
        }
        private global::System.Object get_503_PlaylistSpotlight_OrderIndex(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).OrderIndex;
        }
        private void set_503_PlaylistSpotlight_OrderIndex(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.Toolkit14.PlaylistSpotlight)instance).OrderIndex = (global::System.Int32)Value;
        }
        private global::System.Object get_504_GenreControl_ItemSpotlight(global::System.Object instance){
            return (global::System.Object) ((global::GenreControl)instance).ItemSpotlight;
        }
        private void set_504_GenreControl_ItemSpotlight(global::System.Object instance, global::System.Object Value){
            ((global::GenreControl)instance).ItemSpotlight = (global::dalnefen.Toolkit14.PlaylistSpotlight)Value;
        }
        private global::System.Object get_505_HeaderdHListControl_IsSkeletonMode(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).IsSkeletonMode;
        }
        private void set_505_HeaderdHListControl_IsSkeletonMode(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).IsSkeletonMode = (global::System.Boolean)Value;
        }
        private global::System.Object get_506_HeaderdHListControl_IsBusy(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).IsBusy;
        }
        private global::System.Object get_507_HeaderdHListControl_HeaderText(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).HeaderText;
        }
        private void set_507_HeaderdHListControl_HeaderText(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).HeaderText = (global::System.String)Value;
        }
        private global::System.Object get_508_HeaderdHListControl_ShowSeeAll(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).ShowSeeAll;
        }
        private void set_508_HeaderdHListControl_ShowSeeAll(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).ShowSeeAll = (global::System.Boolean)Value;
        }
        private global::System.Object get_509_HeaderdHListControl_Source(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).Source;
        }
        private void set_509_HeaderdHListControl_Source(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).Source = (global::System.String)Value;
        }
        private global::System.Object get_510_HeaderdHListControl_LoadAll(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).LoadAll;
        }
        private void set_510_HeaderdHListControl_LoadAll(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).LoadAll = (global::System.Boolean)Value;
        }
        private global::System.Object get_511_HeaderdHListControl_ItemSize(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).ItemSize;
        }
        private void set_511_HeaderdHListControl_ItemSize(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).ItemSize = (global::System.Nullable<Windows.Foundation.Size>)Value;
        }
        private global::System.Object get_512_HeaderdHListControl_PageSizeOverride(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).PageSizeOverride;
        }
        private void set_512_HeaderdHListControl_PageSizeOverride(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).PageSizeOverride = (global::System.Nullable<System.Int32>)Value;
        }
        private global::System.Object get_513_HeaderdHListControl_PageSizeOverride2(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).PageSizeOverride2;
        }
        private void set_513_HeaderdHListControl_PageSizeOverride2(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).PageSizeOverride2 = (global::System.Nullable<System.Int32>)Value;
        }
        private global::System.Object get_514_HeaderdHListControl_PageSize(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).PageSize;
        }
        private global::System.Object get_515_HeaderdHListControl_WaitingList(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).WaitingList;
        }
        private void set_515_HeaderdHListControl_WaitingList(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).WaitingList = (global::System.Collections.Concurrent.ConcurrentQueue<MoviesFinder.IItem>)Value;
        }
        private global::System.Object get_516_HeaderdHListControl_Items(global::System.Object instance){
            return (global::System.Object) ((global::HeaderdHListControl)instance).Items;
        }
        private void set_516_HeaderdHListControl_Items(global::System.Object instance, global::System.Object Value){
            ((global::HeaderdHListControl)instance).Items = (global::System.Collections.ObjectModel.ObservableCollection<MoviesFinder.IItem>)Value;
        }
        private global::System.Object get_517_LoginPage_HideSelf(global::System.Object instance){
            return (global::System.Object) ((global::LoginPage)instance).HideSelf;
        }
        private void set_517_LoginPage_HideSelf(global::System.Object instance, global::System.Object Value){
            ((global::LoginPage)instance).HideSelf = (global::System.Action)Value;
        }
        private global::System.Object get_518_LogoToolControl_Title(global::System.Object instance){
            return (global::System.Object) ((global::LogoToolControl)instance).Title;
        }
        private void set_518_LogoToolControl_Title(global::System.Object instance, global::System.Object Value){
            ((global::LogoToolControl)instance).Title = (global::System.String)Value;
        }
        private global::System.Object get_519_LogoToolControl_HideLink(global::System.Object instance){
            return (global::System.Object) ((global::LogoToolControl)instance).HideLink;
        }
        private void set_519_LogoToolControl_HideLink(global::System.Object instance, global::System.Object Value){
            ((global::LogoToolControl)instance).HideLink = (global::System.Boolean)Value;
        }
        private global::System.Object get_520_LogoToolControl_Source(global::System.Object instance){
            return (global::System.Object) ((global::LogoToolControl)instance).Source;
        }
        private void set_520_LogoToolControl_Source(global::System.Object instance, global::System.Object Value){
            ((global::LogoToolControl)instance).Source = (global::System.Object)Value;
        }
        private global::System.Object get_521_LogoToolControl_ContextSource(global::System.Object instance){
            return (global::System.Object) ((global::LogoToolControl)instance).ContextSource;
        }
        private void set_521_LogoToolControl_ContextSource(global::System.Object instance, global::System.Object Value){
            ((global::LogoToolControl)instance).ContextSource = (global::System.Object)Value;
        }
        private global::System.Object get_522_LogoToolControl_Link(global::System.Object instance){
            return (global::System.Object) ((global::LogoToolControl)instance).Link;
        }
        private void set_522_LogoToolControl_Link(global::System.Object instance, global::System.Object Value){
            ((global::LogoToolControl)instance).Link = (global::System.String)Value;
        }
        private global::System.Object get_523_MediaPlayerFFControl_VideoPath(global::System.Object instance){
            return (global::System.Object) ((global::MediaPlayerFFControl)instance).VideoPath;
        }
        private void set_523_MediaPlayerFFControl_VideoPath(global::System.Object instance, global::System.Object Value){
            ((global::MediaPlayerFFControl)instance).VideoPath = (global::System.String)Value;
        }
        private global::System.Object get_524_MediaPlayerFFControl_VideoPosition(global::System.Object instance){
            return (global::System.Object) ((global::MediaPlayerFFControl)instance).VideoPosition;
        }
        private global::System.Object get_525_MembershipControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::MembershipControl)instance).Item;
        }
        private void set_525_MembershipControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::MembershipControl)instance).Item = (global::dalnefen.Toolkit14.Membership)Value;
        }
        private global::System.Object get_526_MessageBarPage_MaxLines(global::System.Object instance){
            return (global::System.Object) ((global::MessageBarPage)instance).MaxLines;
        }
        private void set_526_MessageBarPage_MaxLines(global::System.Object instance, global::System.Object Value){
            ((global::MessageBarPage)instance).MaxLines = (global::System.Int32)Value;
        }
        private global::System.Object get_527_MovieSpecControl_Item(global::System.Object instance){
            return (global::System.Object) ((global::MovieSpecControl)instance).Item;
        }
        private void set_527_MovieSpecControl_Item(global::System.Object instance, global::System.Object Value){
            ((global::MovieSpecControl)instance).Item = (global::dalnefen.Toolkit14.TitleSpecs)Value;
        }
        private global::System.Object get_528_MovieDetailPage_HideSelf(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).HideSelf;
        }
        private void set_528_MovieDetailPage_HideSelf(global::System.Object instance, global::System.Object Value){
            ((global::MovieDetailPage)instance).HideSelf = (global::System.Action)Value;
        }
        private global::System.Object get_529_MovieDetailPage_TheParent(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).TheParent;
        }
        private global::System.Object get_530_MovieDetailPage_TheModalParent(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).TheModalParent;
        }
        private void set_530_MovieDetailPage_TheModalParent(global::System.Object instance, global::System.Object Value){
            ((global::MovieDetailPage)instance).TheModalParent = (global::Microsoft.UI.Xaml.Controls.UIElementCollection)Value;
        }
        private global::System.Object get_531_MovieDetailPage_IsCasting(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).IsCasting;
        }
        private global::System.Object get_532_MovieDetailPage_AddWatchlistCommand(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).AddWatchlistCommand;
        }
        private void set_532_MovieDetailPage_AddWatchlistCommand(global::System.Object instance, global::System.Object Value){
            ((global::MovieDetailPage)instance).AddWatchlistCommand = (global::SimpleCommand)Value;
        }
        private global::System.Object get_533_MovieDetailPage_ChangeSeasonCommand(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).ChangeSeasonCommand;
        }
        private void set_533_MovieDetailPage_ChangeSeasonCommand(global::System.Object instance, global::System.Object Value){
            ((global::MovieDetailPage)instance).ChangeSeasonCommand = (global::SimpleCommand)Value;
        }
        private global::System.Object get_534_MovieDetailPage_IMDbID(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).IMDbID;
        }
        private void set_534_MovieDetailPage_IMDbID(global::System.Object instance, global::System.Object Value){
            ((global::MovieDetailPage)instance).IMDbID = (global::System.String)Value;
        }
        private global::System.Object get_535_MovieDetailPage_Casts(global::System.Object instance){
            return (global::System.Object) ((global::MovieDetailPage)instance).Casts;
        }
        private void set_535_MovieDetailPage_Casts(global::System.Object instance, global::System.Object Value){
            ((global::MovieDetailPage)instance).Casts = (global::System.Collections.ObjectModel.ObservableCollection<dalnefen.ScorpioPlayer.Core.IMDb.Crew>)Value;
        }
        private global::System.Object get_536_Crew_Id(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Id;
        }
        private void set_536_Crew_Id(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Id = (global::System.Int32)Value;
        }
        private global::System.Object get_537_Crew_Tconst(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Tconst;
        }
        private void set_537_Crew_Tconst(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Tconst = (global::System.String)Value;
        }
        private global::System.Object get_538_Crew_Ordering(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Ordering;
        }
        private void set_538_Crew_Ordering(global::System.Object instance, global::System.Object Value){
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Ordering = (global::System.Nullable<System.Int32>)Value;
        }
        private global::System.Object get_539_Crew_Nconst(global::System.Object instance){
            return (global::System.Object) ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Nconst;
        }
    }
}

#pragma warning restore 1591
