#pragma warning disable 1591 // Ignore missing XML comment warnings

namespace WhisperUI.Platform_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private void set_539_Crew_Nconst(object instance, object Value)
        {
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Nconst = (global::System.String)Value;
        }

        private object get_540_Crew_Category(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Category;
        }
        private void set_540_Crew_Category(object instance, object Value)
        {
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Category = (global::System.String)Value;
        }

        private object get_541_Crew_Job(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Job;
        }
        private void set_541_Crew_Job(object instance, object Value)
        {
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Job = (global::System.String)Value;
        }

        private object get_542_Crew_Characters(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Characters;
        }
        private void set_542_Crew_Characters(object instance, object Value)
        {
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Characters = (global::System.String)Value;
        }

        private object get_543_Crew_Name(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Name;
        }
        private void set_543_Crew_Name(object instance, object Value)
        {
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Name = (global::System.String)Value;
        }

        private object get_544_Crew_TMDbPersonId(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).TMDbPersonId;
        }
        private void set_544_Crew_TMDbPersonId(object instance, object Value)
        {
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).TMDbPersonId = (global::System.Int32)Value;
        }

        private object get_545_Crew_PersonDetail(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).PersonDetail;
        }
        private void set_545_Crew_PersonDetail(object instance, object Value)
        {
            ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).PersonDetail = (global::dalnefen.ScorpioPlayer.Core.IMDb.TMDbPerson)Value;
        }

        private object get_546_Crew_LocalName(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).LocalName;
        }

        private object get_547_Crew_Description(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Description;
        }

        private object get_548_Crew_Poster(object instance)
        {
            return ((global::dalnefen.ScorpioPlayer.Core.IMDb.Crew)instance).Poster;
        }

        private object get_549_MovieDetailPage_NeedDispather(object instance)
        {
            return ((global::MovieDetailPage)instance).NeedDispather;
        }

        private object get_550_MovieDetailPage_DownloadProgress(object instance)
        {
            return ((global::MovieDetailPage)instance).DownloadProgress;
        }
        private void set_550_MovieDetailPage_DownloadProgress(object instance, object Value)
        {
            ((global::MovieDetailPage)instance).DownloadProgress = (global::System.Double)Value;
        }

        private object get_551_MovieDetailPage_BestFile(object instance)
        {
            return ((global::MovieDetailPage)instance).BestFile;
        }
        private void set_551_MovieDetailPage_BestFile(object instance, object Value)
        {
            ((global::MovieDetailPage)instance).BestFile = (global::dalnefen.Toolkit14.TheFile)Value;
        }

        private object get_552_NetworkPage_HideSelf(object instance)
        {
            return ((global::NetworkPage)instance).HideSelf;
        }
        private void set_552_NetworkPage_HideSelf(object instance, object Value)
        {
            ((global::NetworkPage)instance).HideSelf = (global::System.Action)Value;
        }

        private object get_553_NewProfileControl_IsBusy(object instance)
        {
            return ((global::NewProfileControl)instance).IsBusy;
        }

        private object get_554_NewProfileControl_Item(object instance)
        {
            return ((global::NewProfileControl)instance).Item;
        }
        private void set_554_NewProfileControl_Item(object instance, object Value)
        {
            ((global::NewProfileControl)instance).Item = (global::MoviesFinder.ProfileItem)Value;
        }

        private object get_555_NewProfileControl_SuppressClick(object instance)
        {
            return ((global::NewProfileControl)instance).SuppressClick;
        }
        private void set_555_NewProfileControl_SuppressClick(object instance, object Value)
        {
            ((global::NewProfileControl)instance).SuppressClick = (global::System.Boolean)Value;
        }

        private object get_556_NewProfileControl_ImageMargin(object instance)
        {
            return ((global::NewProfileControl)instance).ImageMargin;
        }
        private void set_556_NewProfileControl_ImageMargin(object instance, object Value)
        {
            ((global::NewProfileControl)instance).ImageMargin = (global::System.Int32)Value;
        }

        private object get_557_NoDataControl_Command(object instance)
        {
            return ((global::NoDataControl)instance).Command;
        }
        private void set_557_NoDataControl_Command(object instance, object Value)
        {
            ((global::NoDataControl)instance).Command = (global::System.Windows.Input.ICommand)Value;
        }

        private object get_558_PDFConvertDialog_RelativeProgress(object instance)
        {
            return ((global::WhisperUI.Apps.PDFConverter.PDFConvertDialog)instance).RelativeProgress;
        }
        private void set_558_PDFConvertDialog_RelativeProgress(object instance, object Value)
        {
            ((global::WhisperUI.Apps.PDFConverter.PDFConvertDialog)instance).RelativeProgress = (global::IRelativeProgressBar)Value;
        }

        private object get_559_PDFConvertDialog_PrimaryCallback(object instance)
        {
            return ((global::WhisperUI.Apps.PDFConverter.PDFConvertDialog)instance).PrimaryCallback;
        }
        private void set_559_PDFConvertDialog_PrimaryCallback(object instance, object Value)
        {
            ((global::WhisperUI.Apps.PDFConverter.PDFConvertDialog)instance).PrimaryCallback = (global::System.Func<global::System.Threading.Tasks.Task<System.Boolean>>)Value;
        }

        private object get_560_PersonPage_HideSelf(object instance)
        {
            return ((global::PersonPage)instance).HideSelf;
        }
        private void set_560_PersonPage_HideSelf(object instance, object Value)
        {
            ((global::PersonPage)instance).HideSelf = (global::System.Action)Value;
        }

        private object get_561_PersonPage_TheModalParent(object instance)
        {
            return ((global::PersonPage)instance).TheModalParent;
        }
        private void set_561_PersonPage_TheModalParent(object instance, object Value)
        {
            ((global::PersonPage)instance).TheModalParent = (global::Microsoft.UI.Xaml.Controls.UIElementCollection)Value;
        }

        private object get_562_PhoneStorageControl_IsBusy(object instance)
        {
            return ((global::PhoneStorageControl)instance).IsBusy;
        }

        private object get_563_PhoneStorageControl_UsedSize(object instance)
        {
            return ((global::PhoneStorageControl)instance).UsedSize;
        }

        private object get_564_PhoneStorageControl_TotalSize(object instance)
        {
            return ((global::PhoneStorageControl)instance).TotalSize;
        }

        private object get_565_PhoneStorageControl_AppSize(object instance)
        {
            return ((global::PhoneStorageControl)instance).AppSize;
        }

        private object get_566_PhoneStorageControl_FreeSize(object instance)
        {
            return ((global::PhoneStorageControl)instance).FreeSize;
        }

        private object get_567_PlaybackButtonControl_IsCasting(object instance)
        {
            return ((global::PlaybackButtonControl)instance).IsCasting;
        }

        private object get_568_PlaylistSwitherControl_TextTitle(object instance)
        {
            return ((global::PlaylistSwitherControl)instance).TextTitle;
        }
        private void set_568_PlaylistSwitherControl_TextTitle(object instance, object Value)
        {
            ((global::PlaylistSwitherControl)instance).TextTitle = (global::System.String)Value;
        }

        private object get_569_PlaylistSwitherControl_Id(object instance)
        {
            return ((global::PlaylistSwitherControl)instance).Id;
        }

        private object get_570_PlaylistSwitherControl_Indicator(object instance)
        {
            return ((global::PlaylistSwitherControl)instance).Indicator;
        }
        private void set_570_PlaylistSwitherControl_Indicator(object instance, object Value)
        {
            ((global::PlaylistSwitherControl)instance).Indicator = (global::dalnefen.Toolkit14.IIndicator)Value;
        }

        private object get_571_PlaylistSwitherControl_CreateView(object instance)
        {
            return ((global::PlaylistSwitherControl)instance).CreateView;
        }

        private object get_572_PlaylistSwitherControl_UIElementPresenter(object instance)
        {
            return ((global::PlaylistSwitherControl)instance).UIElementPresenter;
        }
        private void set_572_PlaylistSwitherControl_UIElementPresenter(object instance, object Value)
        {
            ((global::PlaylistSwitherControl)instance).UIElementPresenter = (global::IUIElementPresenter)Value;
        }

        private object get_573_ProfileControl_IsBusy(object instance)
        {
            return ((global::ProfileControl)instance).IsBusy;
        }

        private object get_574_ProfileControl_Item(object instance)
        {
            return ((global::ProfileControl)instance).Item;
        }
        private void set_574_ProfileControl_Item(object instance, object Value)
        {
            ((global::ProfileControl)instance).Item = (global::MoviesFinder.ProfileItem)Value;
        }

        private object get_575_ProfileControl_CHeight(object instance)
        {
            return ((global::ProfileControl)instance).CHeight;
        }
        private void set_575_ProfileControl_CHeight(object instance, object Value)
        {
            ((global::ProfileControl)instance).CHeight = (global::System.Double)Value;
        }

        private object get_576_ProfileControl_CWidtch(object instance)
        {
            return ((global::ProfileControl)instance).CWidtch;
        }
        private void set_576_ProfileControl_CWidtch(object instance, object Value)
        {
            ((global::ProfileControl)instance).CWidtch = (global::System.Double)Value;
        }

        private object get_577_ProfileControl_SuppressClick(object instance)
        {
            return ((global::ProfileControl)instance).SuppressClick;
        }
        private void set_577_ProfileControl_SuppressClick(object instance, object Value)
        {
            ((global::ProfileControl)instance).SuppressClick = (global::System.Boolean)Value;
        }

        private object get_578_ProfileDetailControl_IsBusy(object instance)
        {
            return ((global::ProfileDetailControl)instance).IsBusy;
        }

        private object get_579_ProfileDetailControl_Item(object instance)
        {
            return ((global::ProfileDetailControl)instance).Item;
        }
        private void set_579_ProfileDetailControl_Item(object instance, object Value)
        {
            ((global::ProfileDetailControl)instance).Item = (global::MoviesFinder.ProfileItem)Value;
        }

        private object get_580_ProfileDetailControl_CanDelete(object instance)
        {
            return ((global::ProfileDetailControl)instance).CanDelete;
        }

        private object get_581_ProfileDetailControl_CHeight(object instance)
        {
            return ((global::ProfileDetailControl)instance).CHeight;
        }
        private void set_581_ProfileDetailControl_CHeight(object instance, object Value)
        {
            ((global::ProfileDetailControl)instance).CHeight = (global::System.Double)Value;
        }

        private object get_582_ProfileDetailControl_CWidtch(object instance)
        {
            return ((global::ProfileDetailControl)instance).CWidtch;
        }
        private void set_582_ProfileDetailControl_CWidtch(object instance, object Value)
        {
            ((global::ProfileDetailControl)instance).CWidtch = (global::System.Double)Value;
        }

        private object get_583_ProfileEditPage_HideSelf(object instance)
        {
            return ((global::ProfileEditPage)instance).HideSelf;
        }
        private void set_583_ProfileEditPage_HideSelf(object instance, object Value)
        {
            ((global::ProfileEditPage)instance).HideSelf = (global::System.Action)Value;
        }

        private object get_584_ProfileEditPage_IsBusy(object instance)
        {
            return ((global::ProfileEditPage)instance).IsBusy;
        }

        private object get_585_ProfileEditPage_CurrentTitle(object instance)
        {
            return ((global::ProfileEditPage)instance).CurrentTitle;
        }

        private object get_586_ProfileEditPage_PageTitle(object instance)
        {
            return ((global::ProfileEditPage)instance).PageTitle;
        }

        private object get_587_QuestionsPresetTile_ClickCommand(object instance)
        {
            return ((global::QuestionsPresetTile)instance).ClickCommand;
        }
        private void set_587_QuestionsPresetTile_ClickCommand(object instance, object Value)
        {
            ((global::QuestionsPresetTile)instance).ClickCommand = (global::SimpleCommand)Value;
        }

        private object get_588_QuestionsPresetTile_Title(object instance)
        {
            return ((global::QuestionsPresetTile)instance).Title;
        }
        private void set_588_QuestionsPresetTile_Title(object instance, object Value)
        {
            ((global::QuestionsPresetTile)instance).Title = (global::System.String)Value;
        }

        private object get_589_QuestionsPresetTile_BadgeString(object instance)
        {
            return ((global::QuestionsPresetTile)instance).BadgeString;
        }
        private void set_589_QuestionsPresetTile_BadgeString(object instance, object Value)
        {
            ((global::QuestionsPresetTile)instance).BadgeString = (global::System.String)Value;
        }

        private object get_590_QuestionsPresetTile_Subtitle(object instance)
        {
            return ((global::QuestionsPresetTile)instance).Subtitle;
        }
        private void set_590_QuestionsPresetTile_Subtitle(object instance, object Value)
        {
            ((global::QuestionsPresetTile)instance).Subtitle = (global::System.String)Value;
        }

        private object get_591_QuestionsPresetTile_Description(object instance)
        {
            return ((global::QuestionsPresetTile)instance).Description;
        }
        private void set_591_QuestionsPresetTile_Description(object instance, object Value)
        {
            ((global::QuestionsPresetTile)instance).Description = (global::System.String)Value;
        }

        private object get_592_QuestionsPresetTile_Source(object instance)
        {
            return ((global::QuestionsPresetTile)instance).Source;
        }
        private void set_592_QuestionsPresetTile_Source(object instance, object Value)
        {
            ((global::QuestionsPresetTile)instance).Source = Value;
        }

        private object get_593_RAGReferencesControl_References(object instance)
        {
            return ((global::RAGReferencesControl)instance).References;
        }
        private void set_593_RAGReferencesControl_References(object instance, object Value)
        {
            ((global::RAGReferencesControl)instance).References = (global::System.Collections.Generic.List<global::PDFAnalyzer.VectorDB.TextChunk>)Value;
        }

        private object get_594_TextChunk_Page(object instance)
        {
            return ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Page;
        }
        private void set_594_TextChunk_Page(object instance, object Value)
        {
            ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Page = (global::System.Int32)Value;
        }

        private object get_595_TextChunk_TotalPage(object instance)
        {
            return ((global::PDFAnalyzer.VectorDB.TextChunk)instance).TotalPage;
        }
        private void set_595_TextChunk_TotalPage(object instance, object Value)
        {
            ((global::PDFAnalyzer.VectorDB.TextChunk)instance).TotalPage = (global::System.Int32)Value;
        }

        private object get_596_TextChunk_Text(object instance)
        {
            return ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Text;
        }
        private void set_596_TextChunk_Text(object instance, object Value)
        {
            ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Text = (global::System.String)Value;
        }

        private object get_597_TextChunk_TextHashId(object instance)
        {
            return ((global::PDFAnalyzer.VectorDB.TextChunk)instance).TextHashId;
        }

        private object get_598_TextChunk_Source(object instance)
        {
            return ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Source;
        }
        private void set_598_TextChunk_Source(object instance, object Value)
        {
            ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Source = (global::PDFAnalyzer.VectorDB.SourceDocument)Value;
        }

        private object get_599_TextChunk_Vectors(object instance)
        {
            return ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Vectors;
        }
        private void set_599_TextChunk_Vectors(object instance, object Value)
        {
            ((global::PDFAnalyzer.VectorDB.TextChunk)instance).Vectors = (global::System.Single[])Value;
        }

        private object get_600_AcrylicBrush_TintColor(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintColor;
        }
        private void set_600_AcrylicBrush_TintColor(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintColor = (global::Windows.UI.Color)Value;
        }

        private object get_601_AcrylicBrush_TintLuminosityOpacity(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintLuminosityOpacity;
        }
        private void set_601_AcrylicBrush_TintLuminosityOpacity(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintLuminosityOpacity = (global::System.Nullable<System.Double>)Value;
        }

        private object get_602_AcrylicBrush_TintOpacity(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintOpacity;
        }
        private void set_602_AcrylicBrush_TintOpacity(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintOpacity = (global::System.Double)Value;
        }

        private object get_603_AcrylicBrush_AlwaysUseFallback(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).AlwaysUseFallback;
        }
        private void set_603_AcrylicBrush_AlwaysUseFallback(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).AlwaysUseFallback = (global::System.Boolean)Value;
        }

        private object get_604_AcrylicBrush_TintTransitionDuration(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintTransitionDuration;
        }
        private void set_604_AcrylicBrush_TintTransitionDuration(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Media.AcrylicBrush)instance).TintTransitionDuration = (global::System.TimeSpan)Value;
        }

        private object get_605_RootPage_TheParent(object instance)
        {
            return ((global::RootPage)instance).TheParent;
        }

        private object get_606_RootPage_HideSelf(object instance)
        {
            return ((global::RootPage)instance).HideSelf;
        }
        private void set_606_RootPage_HideSelf(object instance, object Value)
        {
            ((global::RootPage)instance).HideSelf = (global::System.Action)Value;
        }

        private object get_607_ShellIWPage_MainGrid(object instance)
        {
            return ((global::ShellIWPage)instance).MainGrid;
        }

        private object get_608_ShellIWPage_Root(object instance)
        {
            return ((global::ShellIWPage)instance).Root;
        }

        private object get_609_ShellMainPage_MainGrid(object instance)
        {
            return ((global::ShellMainPage)instance).MainGrid;
        }

        private object get_610_ShellMainPage_Root(object instance)
        {
            return ((global::ShellMainPage)instance).Root;
        }

        private object get_611_ShellPage_MainGrid(object instance)
        {
            return ((global::ShellPage)instance).MainGrid;
        }

        private object get_612_ShellPage_Root(object instance)
        {
            return ((global::ShellPage)instance).Root;
        }

        private object get_613_NavigationView_IsSettingsVisible(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsSettingsVisible;
        }
        private void set_613_NavigationView_IsSettingsVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsSettingsVisible = (global::System.Boolean)Value;
        }

        private object get_614_NavigationView_PaneDisplayMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneDisplayMode;
        }
        private void set_614_NavigationView_PaneDisplayMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneDisplayMode = (global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode)Value;
        }

        private object get_615_NavigationView_IsPaneToggleButtonVisible(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneToggleButtonVisible;
        }
        private void set_615_NavigationView_IsPaneToggleButtonVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneToggleButtonVisible = (global::System.Boolean)Value;
        }

        private object get_616_NavigationView_MenuItems(object instance)
        {
            return ((global::System.Collections.Generic.IList<System.Object>)((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItems);
        }

        private object get_617_NavigationView_PaneFooter(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneFooter;
        }
        private void set_617_NavigationView_PaneFooter(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneFooter = (global::Microsoft.UI.Xaml.UIElement)Value;
        }

        private object get_618_NavigationView_AlwaysShowHeader(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AlwaysShowHeader;
        }
        private void set_618_NavigationView_AlwaysShowHeader(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AlwaysShowHeader = (global::System.Boolean)Value;
        }

        private object get_619_NavigationView_AutoSuggestBox(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AutoSuggestBox;
        }
        private void set_619_NavigationView_AutoSuggestBox(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AutoSuggestBox = (global::Microsoft.UI.Xaml.Controls.AutoSuggestBox)Value;
        }

        private object get_620_NavigationView_CompactModeThresholdWidth(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactModeThresholdWidth;
        }
        private void set_620_NavigationView_CompactModeThresholdWidth(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactModeThresholdWidth = (global::System.Double)Value;
        }

        private object get_621_NavigationView_CompactPaneLength(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactPaneLength;
        }
        private void set_621_NavigationView_CompactPaneLength(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactPaneLength = (global::System.Double)Value;
        }

        private object get_622_NavigationView_ContentOverlay(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ContentOverlay;
        }
        private void set_622_NavigationView_ContentOverlay(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ContentOverlay = (global::Microsoft.UI.Xaml.UIElement)Value;
        }

        private object get_623_NavigationView_DisplayMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).DisplayMode;
        }

        private object get_624_NavigationView_ExpandedModeThresholdWidth(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ExpandedModeThresholdWidth;
        }
        private void set_624_NavigationView_ExpandedModeThresholdWidth(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ExpandedModeThresholdWidth = (global::System.Double)Value;
        }

        private object get_625_NavigationView_FooterMenuItems(object instance)
        {
            return ((global::System.Collections.Generic.IList<System.Object>)((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).FooterMenuItems);
        }

        private object get_626_NavigationView_FooterMenuItemsSource(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).FooterMenuItemsSource;
        }
        private void set_626_NavigationView_FooterMenuItemsSource(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).FooterMenuItemsSource = (global::System.Object)Value;
        }

        private object get_627_NavigationView_Header(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).Header;
        }
        private void set_627_NavigationView_Header(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).Header = (global::System.Object)Value;
        }

        private object get_628_NavigationView_HeaderTemplate(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).HeaderTemplate;
        }
        private void set_628_NavigationView_HeaderTemplate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).HeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }

        private object get_629_NavigationView_IsBackButtonVisible(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackButtonVisible;
        }
        private void set_629_NavigationView_IsBackButtonVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackButtonVisible = (global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible)Value;
        }

        private object get_630_NavigationView_IsBackEnabled(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackEnabled;
        }
        private void set_630_NavigationView_IsBackEnabled(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackEnabled = (global::System.Boolean)Value;
        }

        private object get_631_NavigationView_IsPaneOpen(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneOpen;
        }
        private void set_631_NavigationView_IsPaneOpen(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneOpen = (global::System.Boolean)Value;
        }

        private object get_632_NavigationView_IsPaneVisible(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneVisible;
        }
        private void set_632_NavigationView_IsPaneVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneVisible = (global::System.Boolean)Value;
        }

        private object get_633_NavigationView_IsTitleBarAutoPaddingEnabled(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsTitleBarAutoPaddingEnabled;
        }
        private void set_633_NavigationView_IsTitleBarAutoPaddingEnabled(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsTitleBarAutoPaddingEnabled = (global::System.Boolean)Value;
        }

        private object get_634_NavigationView_MenuItemContainerStyle(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyle;
        }
        private void set_634_NavigationView_MenuItemContainerStyle(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyle = (global::Microsoft.UI.Xaml.Style)Value;
        }

        private object get_635_NavigationView_MenuItemContainerStyleSelector(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyleSelector;
        }
        private void set_635_NavigationView_MenuItemContainerStyleSelector(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyleSelector = (global::Microsoft.UI.Xaml.Controls.StyleSelector)Value;
        }

        private object get_636_NavigationView_MenuItemTemplate(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplate;
        }
        private void set_636_NavigationView_MenuItemTemplate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }

        private object get_637_NavigationView_MenuItemTemplateSelector(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplateSelector;
        }
        private void set_637_NavigationView_MenuItemTemplateSelector(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplateSelector = (global::Microsoft.UI.Xaml.Controls.DataTemplateSelector)Value;
        }

        private object get_638_NavigationView_MenuItemsSource(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemsSource;
        }
        private void set_638_NavigationView_MenuItemsSource(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemsSource = (global::System.Object)Value;
        }

        private object get_639_NavigationView_OpenPaneLength(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OpenPaneLength;
        }
        private void set_639_NavigationView_OpenPaneLength(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OpenPaneLength = (global::System.Double)Value;
        }

        private object get_640_NavigationView_OverflowLabelMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OverflowLabelMode;
        }
        private void set_640_NavigationView_OverflowLabelMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OverflowLabelMode = (global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode)Value;
        }

        private object get_641_NavigationView_PaneCustomContent(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneCustomContent;
        }
        private void set_641_NavigationView_PaneCustomContent(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneCustomContent = (global::Microsoft.UI.Xaml.UIElement)Value;
        }

        private object get_642_NavigationView_PaneHeader(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneHeader;
        }
        private void set_642_NavigationView_PaneHeader(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneHeader = (global::Microsoft.UI.Xaml.UIElement)Value;
        }

        private object get_643_NavigationView_PaneTitle(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneTitle;
        }
        private void set_643_NavigationView_PaneTitle(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneTitle = (global::System.String)Value;
        }

        private object get_644_NavigationView_PaneToggleButtonStyle(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneToggleButtonStyle;
        }
        private void set_644_NavigationView_PaneToggleButtonStyle(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneToggleButtonStyle = (global::Microsoft.UI.Xaml.Style)Value;
        }

        private object get_645_NavigationView_SelectedItem(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectedItem;
        }
        private void set_645_NavigationView_SelectedItem(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectedItem = (global::System.Object)Value;
        }

        private object get_646_NavigationView_SelectionFollowsFocus(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectionFollowsFocus;
        }
        private void set_646_NavigationView_SelectionFollowsFocus(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectionFollowsFocus = (global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus)Value;
        }
    }
}

#pragma warning restore 1591
