namespace WhisperUI.Platform_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            XamlSystemBaseType xamlType = null;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type type = _typeTable[typeIndex];

            switch (typeIndex)
            {
            case 0:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"));
                    userType.Activator = new Activator(Activate_0_XamlControlsResources);
                    userType.DictionaryAdd = new AddToDictionary(MapAdd_0_XamlControlsResources);
                    userType.AddMemberName("UseCompactResources");
                    xamlType = userType;
                }
                break;

            case 1:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 2:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 3:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 4:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_4_FuncConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 5:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 6:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.IconElement"));
                    userType.Activator = new Activator(Activate_6_AnimatedIcon);
                    userType.SetContentPropertyName("Microsoft.UI.Xaml.Controls.AnimatedIcon.Source");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("FallbackIconSource");
                    userType.AddMemberName("MirroredWhenRightToLeft");
                    userType.AddMemberName("State");
                    xamlType = userType;
                }
                break;

            case 7:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 8:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 9:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 10:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 11:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 12:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Primitives.RangeBase"));
                    userType.Activator = new Activator(Activate_12_ProgressBar);
                    userType.AddMemberName("IsIndeterminate");
                    userType.AddMemberName("ShowError");
                    userType.AddMemberName("ShowPaused");
                    userType.AddMemberName("TemplateSettings");
                    xamlType = userType;
                }
                break;

            case 13:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 14:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 15:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userType.Activator = new Activator(Activate_15_SplitButton);
                    userType.AddMemberName("Command");
                    userType.AddMemberName("CommandParameter");
                    userType.AddMemberName("Flyout");
                    xamlType = userType;
                }
                break;

            case 16:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 17:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 18:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 19:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Markup.MarkupExtension"));
                    userType.Activator = new Activator(Activate_19_TranslateExtension);
                    userType.AddMemberName("Key");
                    userType.SetIsMarkupExtension();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 20:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 21:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_21_AppMakerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 22:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 23:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 24:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_24_BoolToBrushConverter);
                    userType.AddMemberName("FalseBrush");
                    userType.AddMemberName("TrueBrush");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 25:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 26:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_26_AsyncTextBlockControl);
                    userType.AddMemberName("TextGenerator");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 27:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                    userType.Activator = new Activator(Activate_27_ItemsRepeater);
                    userType.SetContentPropertyName("Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTemplate");
                    userType.AddMemberName("ItemTemplate");
                    userType.AddMemberName("ItemsSource");
                    userType.AddMemberName("Layout");
                    userType.AddMemberName("Background");
                    userType.AddMemberName("HorizontalCacheLength");
                    userType.AddMemberName("ItemTransitionProvider");
                    userType.AddMemberName("ItemsSourceView");
                    userType.AddMemberName("VerticalCacheLength");
                    xamlType = userType;
                }
                break;

            case 28:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 29:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.AddMemberName("IndexBasedLayoutOrientation");
                    xamlType = userType;
                }
                break;

            case 30:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 31:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 32:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 33:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.VirtualizingLayout"));
                    userType.Activator = new Activator(Activate_33_StackLayout);
                    userType.AddMemberName("Orientation");
                    userType.AddMemberName("Spacing");
                    xamlType = userType;
                }
                break;

            case 34:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Layout"));
                    ((XamlUserType)xamlType).Activator = new Activator(Activate_34_VirtualizingLayout);
                }
                break;

            case 35:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 36:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("None", Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.None);
                    userType.AddEnumValue("TopToBottom", Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.TopToBottom);
                    userType.AddEnumValue("LeftToRight", Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.LeftToRight);
                    xamlType = userType;
                }
                break;

            case 37:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                }
                break;

            case 38:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                }
                break;

            case 39:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_39_ChatImageBubble2Control);
                    userType.AddMemberName("Message");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 40:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 41:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.DataTemplateSelector"));
                    userType.Activator = new Activator(Activate_41_IDGroupDataTemplateSelector);
                    userType.AddMemberName("ChatBubble");
                    userType.AddMemberName("ConversationStyleControl");
                    userType.AddMemberName("LogoDataTemplate");
                    userType.AddMemberName("NoModelLoadedControl");
                    userType.AddMemberName("PreviewLabelControl");
                    userType.AddMemberName("VarControlTemplate");
                    userType.AddMemberName("PlaylistDataTemplate");
                    userType.AddMemberName("PromotePlaylistsDataTemplate");
                    userType.AddMemberName("GridViewDataTemplate");
                    userType.AddMemberName("ContinueDataTemplate");
                    userType.AddMemberName("BoxDataTemplate");
                    userType.AddMemberName("TTSBubble");
                    userType.AddMemberName("SpotlightDataTemplate");
                    userType.AddMemberName("GenreDataTemplate");
                    userType.AddMemberName("MovieNowPlaying");
                    userType.AddMemberName("DLItemTemplate");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 42:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 43:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 44:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_44_ConversationStyleControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 45:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_45_QuestionsPresetsControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 46:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_46_Llama2LogoControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 47:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userType.Activator = new Activator(Activate_47_ProgressRing);
                    userType.AddMemberName("IsIndeterminate");
                    userType.AddMemberName("IsActive");
                    userType.AddMemberName("Maximum");
                    userType.AddMemberName("Minimum");
                    userType.AddMemberName("TemplateSettings");
                    userType.AddMemberName("Value");
                    xamlType = userType;
                }
                break;

            case 48:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 49:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 50:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_50_ChatLlamaPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 51:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_51_ChatPage);
                    userType.AddMemberName("SendCommand");
                    userType.AddMemberName("ResetCommand");
                    userType.AddMemberName("InputMessage");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 52:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_52_ChatBubbleControl);
                    userType.AddMemberName("Message");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 53:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_53_RelativeProgressBar);
                    userType.AddMemberName("MinDuration");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 54:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetBoxedType(GetXamlTypeByName("TimeSpan"));

                    userType.BoxInstance = new BoxInstanceMethod(userType.BoxType<global::System.TimeSpan>);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 55:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                }
                break;

            case 56:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_56_ChatPDFPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 57:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_57_GPTStatusBarControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 58:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.VirtualizingLayout"));
                    userType.Activator = new Activator(Activate_58_UniformGridLayout);
                    userType.AddMemberName("ItemsJustification");
                    userType.AddMemberName("MinColumnSpacing");
                    userType.AddMemberName("MinItemWidth");
                    userType.AddMemberName("MinRowSpacing");
                    userType.AddMemberName("ItemsStretch");
                    userType.AddMemberName("MaximumRowsOrColumns");
                    userType.AddMemberName("MinItemHeight");
                    userType.AddMemberName("Orientation");
                    xamlType = userType;
                }
                break;

            case 59:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Start", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.Start);
                    userType.AddEnumValue("Center", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.Center);
                    userType.AddEnumValue("End", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.End);
                    userType.AddEnumValue("SpaceAround", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceAround);
                    userType.AddEnumValue("SpaceBetween", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceBetween);
                    userType.AddEnumValue("SpaceEvenly", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceEvenly);
                    xamlType = userType;
                }
                break;

            case 60:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("None", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.None);
                    userType.AddEnumValue("Fill", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.Fill);
                    userType.AddEnumValue("Uniform", Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.Uniform);
                    xamlType = userType;
                }
                break;

            case 61:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 62:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_62_HeaderTile);
                    userType.AddMemberName("Title");
                    userType.AddMemberName("ClickCommand");
                    userType.AddMemberName("Description");
                    userType.AddMemberName("HideLink");
                    userType.AddMemberName("Link");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("CanDragDrop");
                    userType.AddMemberName("ContextSource");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 63:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userType.Activator = new Activator(Activate_63_InfoBadge);
                    userType.AddMemberName("IconSource");
                    userType.AddMemberName("TemplateSettings");
                    userType.AddMemberName("Value");
                    xamlType = userType;
                }
                break;

            case 64:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 65:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_65_HrefTile);
                    userType.AddMemberName("Title");
                    userType.AddMemberName("Description");
                    userType.AddMemberName("Link");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("ClickCommand");
                    userType.AddMemberName("CanDragDrop");
                    userType.AddMemberName("HideLink");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 66:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 67:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_67_GPTModelsPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 68:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_68_NavigationCapsule);
                    userType.AddMemberName("Items");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 69:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<dalnefen.Toolkit14.MenuItem>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_69_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 70:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_70_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_70_Collection);
                    xamlType = userType;
                }
                break;

            case 71:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_71_MenuItem);
                    userType.AddMemberName("ID");
                    userType.AddMemberName("Title");
                    userType.AddMemberName("PageType");
                    userType.AddMemberName("Parameter");
                    userType.AddMemberName("Key");
                    userType.AddMemberName("DisplayName");
                    userType.AddMemberName("Selected");
                    xamlType = userType;
                }
                break;

            case 72:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Reflection.MemberInfo"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 73:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                }
                break;

            case 74:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_74_GPTShellPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 75:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 76:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_76_ReportAIControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 77:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_77_LLaVAChatPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 78:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_78_NPStatusBarControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 79:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_79_ConvertCasePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 80:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_80_DLAddNewPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 81:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.DataTemplateSelector"));
                    userType.Activator = new Activator(Activate_81_IDGroupDataTemplateSelector);
                    userType.AddMemberName("BoxDataTemplate");
                    userType.AddMemberName("ContinueDataTemplate");
                    userType.AddMemberName("DLItemTemplate");
                    userType.AddMemberName("GenreDataTemplate");
                    userType.AddMemberName("LogoDataTemplate");
                    userType.AddMemberName("MovieNowPlaying");
                    userType.AddMemberName("PlaylistDataTemplate");
                    userType.AddMemberName("PromotePlaylistsDataTemplate");
                    userType.AddMemberName("SpotlightDataTemplate");
                    userType.AddMemberName("GridViewDataTemplate");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 82:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_82_DLItemControl);
                    userType.AddMemberName("Item");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 83:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 84:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_84_DLHomePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 85:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_85_ProgressBarBits);
                    userType.AddMemberName("Bits");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 86:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_86_ByteToColorConverter);
                    userType.AddMemberName("UIParameter");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 87:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 88:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_88_GlyphConverter);
                    userType.AddMemberName("CollapsedGlyph");
                    userType.AddMemberName("ExpandedGlyph");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 89:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_89_DLItemFileControl);
                    userType.AddMemberName("Item");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 90:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 91:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_91_DLItemDetailPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 92:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_92_DLItemsPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 93:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_93_DLNewPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 94:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_94_DLSettingsPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 95:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_95_LogoLeftTopControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 96:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_96_DLStatusBarControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 97:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_97_DLShellPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 98:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.IconElement"));
                    userType.Activator = new Activator(Activate_98_ImageIcon);
                    userType.AddMemberName("Source");
                    xamlType = userType;
                }
                break;

            case 99:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 100:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    userType.Activator = new Activator(Activate_100_FloatWindow);
                    userType.AddMemberName("IsClosed");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 101:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 102:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_102_PodcastExplorePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 103:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_103_FRPUIPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 104:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_104_NotepadPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 105:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_105_NullToVisiblityConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 106:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_106_NullToBoolConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 107:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_107_PasswordConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 108:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.StateTriggerBase"));
                    userType.Activator = new Activator(Activate_108_DeviceFamilyTrigger);
                    userType.AddMemberName("DeviceFamily");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 109:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 110:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_110_PassMainPage);
                    userType.AddMemberName("CurrentDeviceFamily");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 111:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Unknow", WhisperUI.PassMainPage.DeviceFamily.Unknow);
                    userType.AddEnumValue("Xbox", WhisperUI.PassMainPage.DeviceFamily.Xbox);
                    userType.AddEnumValue("Desktop", WhisperUI.PassMainPage.DeviceFamily.Desktop);
                    userType.AddEnumValue("Mobile", WhisperUI.PassMainPage.DeviceFamily.Mobile);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 112:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_112_PinPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 113:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_113_TimeSpanTimeSpanDoubleValueConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 114:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_114_LogoModelControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 115:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_115_BatchPhotoFacePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 116:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_116_BatchPhotoPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 117:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_117_FaceClonePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 118:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_118_FaceFusionPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 119:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_119_FaceFusionWebPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 120:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_120_LogoLeftTopLargeControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 121:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_121_FaceSwapPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 122:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_122_ChatImageBubbleControl);
                    userType.AddMemberName("Message");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 123:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_123_PhotoMakerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 124:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_124_VideoMakerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 125:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userType.Activator = new Activator(Activate_125_Expander);
                    userType.AddMemberName("Header");
                    userType.AddMemberName("ExpandDirection");
                    userType.AddMemberName("HeaderTemplate");
                    userType.AddMemberName("HeaderTemplateSelector");
                    userType.AddMemberName("IsExpanded");
                    userType.AddMemberName("TemplateSettings");
                    xamlType = userType;
                }
                break;

            case 126:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Down", Microsoft.UI.Xaml.Controls.ExpandDirection.Down);
                    userType.AddEnumValue("Up", Microsoft.UI.Xaml.Controls.ExpandDirection.Up);
                    xamlType = userType;
                }
                break;

            case 127:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 128:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_128_ModelStyleControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 129:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_129_FasterWhisperPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 130:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_130_NssmControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 131:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_131_TimeSpanToDoubleConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 132:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_132_FloatToDoubleConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 133:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_133_VideoPlayerPage);
                    userType.AddMemberName("CurrentMainWindow");
                    userType.AddMemberName("VideoEffectConfiguration");
                    userType.AddMemberName("Config");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 134:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    userType.Activator = new Activator(Activate_134_MainWindow);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 135:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 136:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 137:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_137_YoutubePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 138:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_138_BuyProControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 139:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_139_CodeEditorControl);
                    userType.AddMemberName("TextGenerator");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 140:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.AddMemberName("NormalizedCenterPoint");
                    userType.AddMemberName("AnchorPoint");
                    userType.AddMemberName("CenterPoint");
                    userType.AddMemberName("Offset");
                    userType.AddMemberName("Translation");
                    userType.AddMemberName("Opacity");
                    userType.AddMemberName("RotationAngle");
                    userType.AddMemberName("RotationAngleInDegrees");
                    userType.AddMemberName("RotationAxis");
                    userType.AddMemberName("Scale");
                    userType.AddMemberName("Size");
                    xamlType = userType;
                }
                break;

            case 141:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_141_HomePageHeaderImage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 142:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                    userType.Activator = new Activator(Activate_142_TaskbarIcon);
                    userType.AddMemberName("ContextMenuMode");
                    userType.AddMemberName("IconSource");
                    userType.AddMemberName("LeftClickCommand");
                    userType.AddMemberName("NoLeftClickDelay");
                    userType.AddMemberName("ToolTipText");
                    userType.AddMemberName("IsCreated");
                    userType.AddMemberName("IsDisposed");
                    userType.AddMemberName("SupportsCustomToolTips");
                    userType.AddMemberName("DoubleClickCommand");
                    userType.AddMemberName("DoubleClickCommandParameter");
                    userType.AddMemberName("LeftClickCommandParameter");
                    userType.AddMemberName("RightClickCommand");
                    userType.AddMemberName("RightClickCommandParameter");
                    userType.AddMemberName("MiddleClickCommand");
                    userType.AddMemberName("MiddleClickCommandParameter");
                    userType.AddMemberName("MenuActivation");
                    userType.AddMemberName("PopupActivation");
                    userType.AddMemberName("TrayPopup");
                    userType.AddMemberName("TrayPopupResolved");
                    userType.AddMemberName("PopupPlacement");
                    userType.AddMemberName("PopupOffset");
                    userType.AddMemberName("Id");
                    userType.AddMemberName("CustomName");
                    userType.AddMemberName("Icon");
                    userType.AddMemberName("TrayToolTip");
                    userType.AddMemberName("TrayToolTipResolved");
                    userType.AddMemberName("ParentTaskbarIcon");
                    xamlType = userType;
                }
                break;

            case 143:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("PopupMenu", H.NotifyIcon.ContextMenuMode.PopupMenu);
                    userType.AddEnumValue("SecondWindow", H.NotifyIcon.ContextMenuMode.SecondWindow);
                    userType.AddEnumValue("ActiveWindow", H.NotifyIcon.ContextMenuMode.ActiveWindow);
                    xamlType = userType;
                }
                break;

            case 144:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("LeftClick", H.NotifyIcon.Core.PopupActivationMode.LeftClick);
                    userType.AddEnumValue("RightClick", H.NotifyIcon.Core.PopupActivationMode.RightClick);
                    userType.AddEnumValue("DoubleClick", H.NotifyIcon.Core.PopupActivationMode.DoubleClick);
                    userType.AddEnumValue("LeftOrRightClick", H.NotifyIcon.Core.PopupActivationMode.LeftOrRightClick);
                    userType.AddEnumValue("LeftOrDoubleClick", H.NotifyIcon.Core.PopupActivationMode.LeftOrDoubleClick);
                    userType.AddEnumValue("MiddleClick", H.NotifyIcon.Core.PopupActivationMode.MiddleClick);
                    userType.AddEnumValue("All", H.NotifyIcon.Core.PopupActivationMode.All);
                    userType.AddEnumValue("None", H.NotifyIcon.Core.PopupActivationMode.None);
                    xamlType = userType;
                }
                break;

            case 145:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 146:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 147:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 148:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 149:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MarshalByRefObject"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 150:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                }
                break;

            case 151:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 152:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 153:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_153_AddWordPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 154:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userType.Activator = new Activator(Activate_154_RadioButtons);
                    userType.SetContentPropertyName("Microsoft.UI.Xaml.Controls.RadioButtons.Items");
                    userType.AddMemberName("Items");
                    userType.AddMemberName("SelectedIndex");
                    userType.AddMemberName("Header");
                    userType.AddMemberName("HeaderTemplate");
                    userType.AddMemberName("ItemTemplate");
                    userType.AddMemberName("ItemsSource");
                    userType.AddMemberName("MaxColumns");
                    userType.AddMemberName("SelectedItem");
                    xamlType = userType;
                }
                break;

            case 155:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_155_IList);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 156:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_156_AIOCRPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 157:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_157_AIImageQnAPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 158:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_158_AIFFmpegPage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 159:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 160:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_160_ViewModelBase);
                    userType.AddMemberName("UseLocalDispather");
                    userType.AddMemberName("UseGlobalDispatherPropertyNames");
                    userType.AddMemberName("IsBusy");
                    xamlType = userType;
                }
                break;

            case 161:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 162:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_162_AIMediaToolkitPage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 163:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 164:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_164_HelloWorldPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 165:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_165_AIPowerShellPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 166:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userType.Activator = new Activator(Activate_166_NumberBox);
                    userType.AddMemberName("Header");
                    userType.AddMemberName("Value");
                    userType.AddMemberName("Minimum");
                    userType.AddMemberName("Maximum");
                    userType.AddMemberName("SpinButtonPlacementMode");
                    userType.AddMemberName("AcceptsExpression");
                    userType.AddMemberName("Description");
                    userType.AddMemberName("HeaderTemplate");
                    userType.AddMemberName("IsWrapEnabled");
                    userType.AddMemberName("LargeChange");
                    userType.AddMemberName("NumberFormatter");
                    userType.AddMemberName("PlaceholderText");
                    userType.AddMemberName("PreventKeyboardDisplayOnProgrammaticFocus");
                    userType.AddMemberName("SelectionFlyout");
                    userType.AddMemberName("SelectionHighlightColor");
                    userType.AddMemberName("SmallChange");
                    userType.AddMemberName("Text");
                    userType.AddMemberName("TextReadingOrder");
                    userType.AddMemberName("ValidationMode");
                    xamlType = userType;
                }
                break;

            case 167:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Hidden", Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Hidden);
                    userType.AddEnumValue("Compact", Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Compact);
                    userType.AddEnumValue("Inline", Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Inline);
                    xamlType = userType;
                }
                break;

            case 168:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 169:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 170:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 171:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("InvalidInputOverwritten", Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.InvalidInputOverwritten);
                    userType.AddEnumValue("Disabled", Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.Disabled);
                    xamlType = userType;
                }
                break;

            case 172:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_172_AISSHPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 173:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_173_AIAskTubePage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 174:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 175:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_175_AIDOCXQnAPage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 176:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("WhisperUI.DocumentQnAViewModelBase`3<WhisperUI.DOCXFileItem, WhisperUI.DOCXQnAChatMessage, WhisperUI.Services.IAIDOCXQnAService>"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 177:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 178:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_178_AIXLSXQnAPage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 179:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("WhisperUI.DocumentQnAViewModelBase`3<WhisperUI.XLSXFileItem, WhisperUI.XLSXQnAChatMessage, WhisperUI.Services.IAIXLSXQnAService>"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 180:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 181:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_181_AIPPTXQnAPage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 182:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("WhisperUI.DocumentQnAViewModelBase`3<WhisperUI.PPTXFileItem, WhisperUI.PPTXQnAChatMessage, WhisperUI.Services.IAIPPTXQnAService>"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 183:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 184:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_184_AIPDFQnAPage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 185:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("WhisperUI.DocumentQnAViewModelBase`3<WhisperUI.PDFFileItem, WhisperUI.PDFQnAChatMessage, WhisperUI.Services.IAIPDFQnAService>"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 186:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 187:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_187_AITextTranslatorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 188:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_188_AIPDFGeneratorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 189:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_189_AIDOCXGeneratorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 190:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_190_AIXLSXGeneratorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 191:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_191_AIPPTXGeneratorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 192:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 193:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_193_AICurrencyPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 194:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_194_AICocktailsEssentialsPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 195:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    userType.Activator = new Activator(Activate_195_CurrencySelectionDialog);
                    userType.AddMemberName("VM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 196:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 197:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 198:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_198_AppSelectionPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 199:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_199_Aria2NgPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 200:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_200_TimelineBlocksControl);
                    userType.AddMemberName("Messages");
                    userType.AddMemberName("Project");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 201:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<WhisperUI.TTSMessageBlock>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_201_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 202:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_202_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_202_Collection);
                    xamlType = userType;
                }
                break;

            case 203:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.Activator = new Activator(Activate_203_TTSMessageBlock);
                    userType.AddMemberName("ArrangePosition");
                    userType.AddMemberName("TranslateX");
                    userType.AddMemberName("StartTime");
                    userType.AddMemberName("Duration");
                    userType.AddMemberName("TranformedStartTime");
                    userType.AddMemberName("Message");
                    userType.AddMemberName("ActiveFileName");
                    userType.AddMemberName("Selected");
                    userType.AddMemberName("RequestGenerateAsync");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 204:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 205:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Delegate"));
                }
                break;

            case 206:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                }
                break;

            case 207:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Array"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 208:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                }
                break;

            case 209:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 210:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_210_ChatTTSPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 211:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_211_SmallHeaderTile);
                    userType.AddMemberName("Title");
                    userType.AddMemberName("ClickCommand");
                    userType.AddMemberName("Description");
                    userType.AddMemberName("Link");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("CanDragDrop");
                    userType.AddMemberName("BadgeString");
                    userType.AddMemberName("Subtitle");
                    userType.AddMemberName("ImagePath");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 212:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_212_DictationPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 213:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_213_EditorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 214:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_214_FasterSpeakerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 215:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_215_FasterTTSPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 216:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_216_HeicConversionPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 217:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_217_HeicHomePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 218:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_218_HeicShellPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 219:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_219_MessageBarControl);
                    userType.AddMemberName("MaxLines");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 220:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_220_HTTPPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 221:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_221_ImageUpscalerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 222:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_222_ImagineItPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 223:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_223_AITinyBananaPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 224:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_224_AIPhotoGeneratorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 225:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_225_AIVoiceTypingPage);
                    userType.AddMemberName("VM");
                    userType.AddMemberName("ThemeColorVM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 226:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 227:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_227_AIVideoCreatorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 228:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_228_AIVideoFrameRateEnhancherPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 229:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_229_AIPhotoOpsPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 230:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_230_SQLDatabaseExporterPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 231:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    userType.Activator = new Activator(Activate_231_SQLExporterConnectionSettingsDialog);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 232:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_232_EmailExporterPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 233:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    userType.Activator = new Activator(Activate_233_EmailConnectionSettingsDialog);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 234:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_234_AISQLQueryBuilderPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 235:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    userType.Activator = new Activator(Activate_235_SQLConnectionSettingsDialog);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 236:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    userType.Activator = new Activator(Activate_236_ImmerseWindow);
                    userType.AddMemberName("IsClosed");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 237:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_237_BooleanToVisiblityConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 238:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_238_BoolToBrushIWConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 239:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_239_BoolReverveConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 240:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_240_PositiveConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 241:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_241_CountListConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 242:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_242_ExampleConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 243:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_243_ColorConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 244:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_244_NullToVisiblityXConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 245:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_245_OneStringToVisiblityConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 246:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_246_IWMainPage);
                    userType.AddMemberName("Version");
                    userType.AddMemberName("IsDownloading");
                    userType.AddMemberName("CurrentWordDetails");
                    userType.AddMemberName("ShowExamples");
                    userType.AddMemberName("CustomTextUri");
                    userType.AddMemberName("CustomText");
                    userType.AddMemberName("NewWordBookName");
                    userType.AddMemberName("SubtitleQuery");
                    userType.AddMemberName("Email");
                    userType.AddMemberName("Level");
                    userType.AddMemberName("CurrentWord");
                    userType.AddMemberName("IsCurrentWordInCurrentBook");
                    userType.AddMemberName("NeedDispather");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 247:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 248:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 249:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_249_LearningPage);
                    userType.AddMemberName("Version");
                    userType.AddMemberName("IsDownloading");
                    userType.AddMemberName("CurrentWordDetails");
                    userType.AddMemberName("ShowExamples");
                    userType.AddMemberName("CustomTextUri");
                    userType.AddMemberName("CustomText");
                    userType.AddMemberName("NewWordBookName");
                    userType.AddMemberName("Email");
                    userType.AddMemberName("Level");
                    userType.AddMemberName("CurrentWord");
                    userType.AddMemberName("IsCurrentWordInCurrentBook");
                    userType.AddMemberName("NeedDispather");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 250:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_250_ListItemSelectorControl);
                    userType.AddMemberName("IsPrompt");
                    userType.AddMemberName("IsVideoMaker");
                    userType.AddMemberName("IsStableDiffusion");
                    userType.AddMemberName("SelectText");
                    userType.AddMemberName("SelectItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 251:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 252:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_252_LiveDictationPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 253:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_253_LiveHomePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 254:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_254_MagnetIOPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 255:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_255_Base64DecodeEncodePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 256:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_256_LogoControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 257:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_257_FuncConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 258:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_258_GenericJSON2Control);
                    userType.AddMemberName("Item");
                    userType.AddMemberName("Debug");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 259:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Newtonsoft.Json.Linq.JContainer"));
                    userType.DictionaryAdd = new AddToDictionary(MapAdd_259_JObject);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 260:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Newtonsoft.Json.Linq.JToken"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_260_JContainer);
                    xamlType = userType;
                }
                break;

            case 261:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.AddMemberName("Parent");
                    userType.AddMemberName("Root");
                    userType.AddMemberName("Type");
                    userType.AddMemberName("HasValues");
                    userType.AddMemberName("Next");
                    userType.AddMemberName("Previous");
                    userType.AddMemberName("Path");
                    userType.AddMemberName("First");
                    userType.AddMemberName("Last");
                    xamlType = userType;
                }
                break;

            case 262:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("None", Newtonsoft.Json.Linq.JTokenType.None);
                    userType.AddEnumValue("Object", Newtonsoft.Json.Linq.JTokenType.Object);
                    userType.AddEnumValue("Array", Newtonsoft.Json.Linq.JTokenType.Array);
                    userType.AddEnumValue("Constructor", Newtonsoft.Json.Linq.JTokenType.Constructor);
                    userType.AddEnumValue("Property", Newtonsoft.Json.Linq.JTokenType.Property);
                    userType.AddEnumValue("Comment", Newtonsoft.Json.Linq.JTokenType.Comment);
                    userType.AddEnumValue("Integer", Newtonsoft.Json.Linq.JTokenType.Integer);
                    userType.AddEnumValue("Float", Newtonsoft.Json.Linq.JTokenType.Float);
                    userType.AddEnumValue("String", Newtonsoft.Json.Linq.JTokenType.String);
                    userType.AddEnumValue("Boolean", Newtonsoft.Json.Linq.JTokenType.Boolean);
                    userType.AddEnumValue("Null", Newtonsoft.Json.Linq.JTokenType.Null);
                    userType.AddEnumValue("Undefined", Newtonsoft.Json.Linq.JTokenType.Undefined);
                    userType.AddEnumValue("Date", Newtonsoft.Json.Linq.JTokenType.Date);
                    userType.AddEnumValue("Raw", Newtonsoft.Json.Linq.JTokenType.Raw);
                    userType.AddEnumValue("Bytes", Newtonsoft.Json.Linq.JTokenType.Bytes);
                    userType.AddEnumValue("Guid", Newtonsoft.Json.Linq.JTokenType.Guid);
                    userType.AddEnumValue("Uri", Newtonsoft.Json.Linq.JTokenType.Uri);
                    userType.AddEnumValue("TimeSpan", Newtonsoft.Json.Linq.JTokenType.TimeSpan);
                    xamlType = userType;
                }
                break;

            case 263:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_263_GenericJSONControl);
                    userType.AddMemberName("Item");
                    userType.AddMemberName("Debug");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 264:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_264_MediaSessionControl);
                    userType.AddMemberName("Item");
                    userType.AddMemberName("Debug");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 265:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 266:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_266_ParallaxGallery);
                    userType.AddMemberName("SV1");
                    userType.AddMemberName("SV2");
                    userType.AddMemberName("SV3");
                    userType.AddMemberName("Items");
                    userType.AddMemberName("LineMargin");
                    userType.AddMemberName("Spacing");
                    userType.AddMemberName("Speed1");
                    userType.AddMemberName("Speed2");
                    userType.AddMemberName("Speed3");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 267:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 268:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Array"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 269:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_269_SampleControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 270:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 271:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.AddMemberName("Key");
                    userType.AddMemberName("DisplayName");
                    userType.AddMemberName("Type");
                    userType.AddMemberName("DefaultValue");
                    userType.AddMemberName("AdvanceMenu");
                    userType.AddMemberName("Extension");
                    userType.AddMemberName("Group");
                    userType.AddMemberName("Values");
                    userType.AddMemberName("PlaceHolder");
                    userType.AddMemberName("SubtitleText");
                    userType.AddMemberName("RuntimeObj");
                    userType.AddMemberName("ID");
                    userType.AddMemberName("RuntimeSettings");
                    xamlType = userType;
                }
                break;

            case 272:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 273:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 274:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 275:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.AddMemberName("CellItemHeight");
                    userType.AddMemberName("HasFilePicker");
                    userType.AddMemberName("FilePickerFormat");
                    userType.AddMemberName("FilePickerDisplayName");
                    userType.AddMemberName("CellItemAcceptsReturn");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 276:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 277:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 278:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 279:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 280:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.AddMemberName("CurrentSelectedItems");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 281:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_281_List);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 282:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 283:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 284:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 285:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 286:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.DictionaryAdd = new AddToDictionary(MapAdd_286_Dictionary);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 287:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_287_SettingsGridViewController);
                    userType.AddMemberName("Group");
                    userType.AddMemberName("GroupCallback");
                    userType.AddMemberName("Version");
                    userType.AddMemberName("PageSize");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 288:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 289:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("Version");
                    userType.AddMemberName("Pane2Margin");
                    userType.AddMemberName("GroupCallback");
                    userType.AddMemberName("ReloadCallback");
                    userType.AddMemberName("Group");
                    userType.AddMemberName("CanGoback");
                    userType.AddMemberName("EnabledRightPane");
                    userType.AddMemberName("LeftPaneWidth");
                    userType.AddMemberName("RightPaneWidth");
                    userType.AddMemberName("GetIndicator");
                    userType.AddMemberName("CloseCallback");
                    userType.AddMemberName("CloseCallbackOnLeft");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 290:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 291:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 292:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 293:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 294:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_294_SettingsViewController);
                    userType.AddMemberName("Group");
                    userType.AddMemberName("GroupCallback");
                    userType.AddMemberName("Version");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 295:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CellItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 296:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_296_ScaleConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 297:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_297_SelectedTextColorConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 298:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_298_TabViewControl);
                    userType.AddMemberName("Items");
                    userType.AddMemberName("CurrentItem");
                    userType.AddMemberName("ForceReload");
                    userType.AddMemberName("AnimationType");
                    userType.AddMemberName("UseNative");
                    userType.AddMemberName("HideBar");
                    userType.AddMemberName("BarPosition");
                    userType.AddMemberName("BedWidth");
                    userType.AddMemberName("BrickBrush");
                    userType.AddMemberName("BrickOpacity");
                    userType.AddMemberName("BrickCornerRadius");
                    userType.AddMemberName("BedCornerRadius");
                    userType.AddMemberName("BrickMargin");
                    userType.AddMemberName("BedMargin");
                    userType.AddMemberName("BedPadding");
                    userType.AddMemberName("BedBrush");
                    userType.AddMemberName("IsIOS");
                    userType.AddMemberName("BarWidth");
                    userType.AddMemberName("CurrentBody");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 299:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<ParallaxGalleryControl.TabViewItem>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_299_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 300:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_300_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_300_Collection);
                    xamlType = userType;
                }
                break;

            case 301:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_301_TabViewItem);
                    userType.AddMemberName("Index");
                    userType.AddMemberName("Priority");
                    userType.AddMemberName("Key");
                    userType.AddMemberName("DisplayName");
                    userType.AddMemberName("Content");
                    userType.AddMemberName("BodyContent");
                    userType.AddMemberName("PageType");
                    userType.AddMemberName("PageParameter");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 302:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 303:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetBoxedType(GetXamlTypeByName("Double"));

                    userType.BoxInstance = new BoxInstanceMethod(userType.BoxType<global::System.Double>);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 304:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 305:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("IconWidth");
                    userType.AddMemberName("DisplayName");
                    userType.AddMemberName("ImageUri");
                    userType.AddMemberName("SelectedUri");
                    userType.AddMemberName("CurrentImage");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 306:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("ChildContent");
                    userType.AddMemberName("Item");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 307:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_307_BlankPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 308:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_308_BlurSheetControl);
                    userType.AddMemberName("Items");
                    userType.AddMemberName("NeedDispather");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 309:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<MoviesFinder.SelectionItem>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_309_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 310:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_310_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_310_Collection);
                    xamlType = userType;
                }
                break;

            case 311:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_311_SelectionItem);
                    userType.AddMemberName("Payload");
                    userType.AddMemberName("DisplayName");
                    userType.AddMemberName("FontSize");
                    userType.AddMemberName("Opacity");
                    userType.AddMemberName("IsEnabled");
                    userType.AddMemberName("Action");
                    xamlType = userType;
                }
                break;

            case 312:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 313:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_313_CastingControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 314:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("RGB");
                    userType.AddMemberName("SettingKey");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 315:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_315_ContinueControl);
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("IconHorizontalAlignment");
                    userType.AddMemberName("IconVerticalAlignment");
                    userType.AddMemberName("IconOpacity");
                    userType.AddMemberName("IconSize");
                    userType.AddMemberName("TheTitle");
                    userType.AddMemberName("CHeight");
                    userType.AddMemberName("CWidtch");
                    userType.AddMemberName("ShowTitle");
                    userType.AddMemberName("Poster");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 316:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 317:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 318:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 319:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userType.Activator = new Activator(Activate_319_TeachingTip);
                    userType.AddMemberName("Title");
                    userType.AddMemberName("IsOpen");
                    userType.AddMemberName("PreferredPlacement");
                    userType.AddMemberName("Subtitle");
                    userType.AddMemberName("ActionButtonCommand");
                    userType.AddMemberName("ActionButtonCommandParameter");
                    userType.AddMemberName("ActionButtonContent");
                    userType.AddMemberName("ActionButtonStyle");
                    userType.AddMemberName("CloseButtonCommand");
                    userType.AddMemberName("CloseButtonCommandParameter");
                    userType.AddMemberName("CloseButtonContent");
                    userType.AddMemberName("CloseButtonStyle");
                    userType.AddMemberName("HeroContent");
                    userType.AddMemberName("HeroContentPlacement");
                    userType.AddMemberName("IconSource");
                    userType.AddMemberName("IsLightDismissEnabled");
                    userType.AddMemberName("PlacementMargin");
                    userType.AddMemberName("ShouldConstrainToRootBounds");
                    userType.AddMemberName("TailVisibility");
                    userType.AddMemberName("Target");
                    userType.AddMemberName("TemplateSettings");
                    xamlType = userType;
                }
                break;

            case 320:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Auto", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Auto);
                    userType.AddEnumValue("Top", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Top);
                    userType.AddEnumValue("Bottom", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Bottom);
                    userType.AddEnumValue("Left", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Left);
                    userType.AddEnumValue("Right", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Right);
                    userType.AddEnumValue("TopRight", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.TopRight);
                    userType.AddEnumValue("TopLeft", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.TopLeft);
                    userType.AddEnumValue("BottomRight", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.BottomRight);
                    userType.AddEnumValue("BottomLeft", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.BottomLeft);
                    userType.AddEnumValue("LeftTop", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.LeftTop);
                    userType.AddEnumValue("LeftBottom", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.LeftBottom);
                    userType.AddEnumValue("RightTop", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.RightTop);
                    userType.AddEnumValue("RightBottom", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.RightBottom);
                    userType.AddEnumValue("Center", Microsoft.UI.Xaml.Controls.TeachingTipPlacementMode.Center);
                    xamlType = userType;
                }
                break;

            case 321:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 322:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Auto", Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode.Auto);
                    userType.AddEnumValue("Top", Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode.Top);
                    userType.AddEnumValue("Bottom", Microsoft.UI.Xaml.Controls.TeachingTipHeroContentPlacementMode.Bottom);
                    xamlType = userType;
                }
                break;

            case 323:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Auto", Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility.Auto);
                    userType.AddEnumValue("Visible", Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility.Visible);
                    userType.AddEnumValue("Collapsed", Microsoft.UI.Xaml.Controls.TeachingTipTailVisibility.Collapsed);
                    xamlType = userType;
                }
                break;

            case 324:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 325:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Indicator");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("SuppressSelection");
                    userType.AddMemberName("TheParent");
                    userType.AddMemberName("Id");
                    userType.AddMemberName("CreateView");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 326:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 327:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("CHeight");
                    userType.AddMemberName("CWidtch");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 328:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 329:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_329_MovieBasicToRatingsConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 330:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_330_CoverControl);
                    userType.AddMemberName("IsSkeletonMode");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("CHeight");
                    userType.AddMemberName("CWidtch");
                    userType.AddMemberName("Poster");
                    userType.AddMemberName("IsInScorpioPlus");
                    userType.AddMemberName("IsInChromecast");
                    userType.AddMemberName("IsInHighSpeed");
                    userType.AddMemberName("IsInWatchlist");
                    userType.AddMemberName("Basic");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 331:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.AddMemberName("IMDbId");
                    xamlType = userType;
                }
                break;

            case 332:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 333:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_333_CoverPicControl);
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("TheTitle");
                    userType.AddMemberName("Poster");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 334:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_334_CoverProductionControl);
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("CHeight");
                    userType.AddMemberName("CWidtch");
                    userType.AddMemberName("ShowTitle");
                    userType.AddMemberName("maxItem");
                    userType.AddMemberName("TheParent");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 335:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 336:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_336_DialogControl);
                    userType.AddMemberName("Items");
                    userType.AddMemberName("NeedDispather");
                    userType.AddMemberName("DeviceName");
                    userType.AddMemberName("Error");
                    userType.AddMemberName("DeviceCode");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 337:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_337_DocumentPage);
                    userType.AddMemberName("HideSelf");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 338:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("Item");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 339:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 340:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("CloseCallback");
                    userType.AddMemberName("Page");
                    userType.AddMemberName("Parameter");
                    userType.AddMemberName("Payload");
                    userType.AddMemberName("Frame");
                    userType.AddMemberName("Scroller");
                    userType.AddMemberName("CanGoBackFrame");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 341:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 342:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_342_DroidRootPage);
                    userType.AddMemberName("IsDark");
                    userType.AddMemberName("TheParent");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 343:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_343_DropdownControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 344:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_344_ProgressRingControl);
                    userType.AddMemberName("IsActive");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 345:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_345_EditProfilesPage);
                    userType.AddMemberName("HideSelf");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("CurrentTitle");
                    userType.AddMemberName("PageTitle");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 346:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_346_EpisodeControl);
                    userType.AddMemberName("Item");
                    userType.AddMemberName("TheParent");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 347:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 348:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_348_ExploreAvatarPage);
                    userType.AddMemberName("HideSelf");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("CurrentTitle");
                    userType.AddMemberName("PageTitle");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 349:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_349_ExploreByTypeControl);
                    userType.AddMemberName("Indicator");
                    userType.AddMemberName("ExploreCommand");
                    userType.AddMemberName("Id");
                    userType.AddMemberName("CreateView");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 350:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_350_FlipPictureControl);
                    userType.AddMemberName("IsSkeletonMode");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("IconHorizontalAlignment");
                    userType.AddMemberName("IconVerticalAlignment");
                    userType.AddMemberName("IconOpacity");
                    userType.AddMemberName("IconSize");
                    userType.AddMemberName("TheTitle");
                    userType.AddMemberName("Basic");
                    userType.AddMemberName("Poster");
                    userType.AddMemberName("CHeight");
                    userType.AddMemberName("CWidtch");
                    userType.AddMemberName("ShowTitle");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 351:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_351_GenreControl);
                    userType.AddMemberName("IsSkeletonMode");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Spotlight");
                    userType.AddMemberName("AllGenres");
                    userType.AddMemberName("ShowSeeAll");
                    userType.AddMemberName("Items");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("IsExplore");
                    userType.AddMemberName("CircleSize");
                    userType.AddMemberName("AllSpotlights");
                    userType.AddMemberName("ItemSpotlight");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 352:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_352_IdValue);
                    userType.AddMemberName("Id");
                    userType.AddMemberName("Value");
                    xamlType = userType;
                }
                break;

            case 353:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Array"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 354:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Array"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 355:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Array"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 356:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_356_PlaylistSpotlight);
                    userType.AddMemberName("Logo");
                    userType.AddMemberName("Items");
                    userType.AddMemberName("Title");
                    userType.AddMemberName("OrderIndex");
                    xamlType = userType;
                }
                break;

            case 357:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_357_HeaderdHListControl);
                    userType.AddMemberName("IsSkeletonMode");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("HeaderText");
                    userType.AddMemberName("ShowSeeAll");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("LoadAll");
                    userType.AddMemberName("ItemSize");
                    userType.AddMemberName("PageSizeOverride");
                    userType.AddMemberName("PageSizeOverride2");
                    userType.AddMemberName("PageSize");
                    userType.AddMemberName("WaitingList");
                    userType.AddMemberName("Items");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 358:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetBoxedType(GetXamlTypeByName("Windows.Foundation.Size"));

                    userType.BoxInstance = new BoxInstanceMethod(userType.BoxType<global::Windows.Foundation.Size>);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 359:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 360:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetBoxedType(GetXamlTypeByName("Int32"));

                    userType.BoxInstance = new BoxInstanceMethod(userType.BoxType<global::System.Int32>);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 361:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 362:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<MoviesFinder.IItem>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_362_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 363:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_363_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_363_Collection);
                    xamlType = userType;
                }
                break;

            case 364:
                {
                    xamlType = new XamlUserType(this, typeName, type, null);
                }
                break;

            case 365:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_365_AssistantMaxChatPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 366:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_366_Llama2ChatPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 367:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_367_LoginPage);
                    userType.AddMemberName("HideSelf");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 368:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_368_LogoToolControl);
                    userType.AddMemberName("Title");
                    userType.AddMemberName("HideLink");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("ContextSource");
                    userType.AddMemberName("Link");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 369:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_369_MediaInfoPagePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 370:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_370_MediaInfoSrtPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 371:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_371_MediaPlayerFFControl);
                    userType.AddMemberName("VideoPath");
                    userType.AddMemberName("VideoPosition");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 372:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_372_MegaZoomPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 373:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_373_MembershipControl);
                    userType.AddMemberName("Item");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 374:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 375:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_375_MessageBarPage);
                    userType.AddMemberName("MaxLines");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 376:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_376_ModelsPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 377:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_377_NullToVisiblityConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 378:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_378_IMDbMetaStringToTextBlockConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 379:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_379_IMDbToRatingsConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 380:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_380_SplitToLinesConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 381:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_381_BoolToGlyphConverter);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 382:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_382_MovieSpecControl);
                    userType.AddMemberName("Item");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 383:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 384:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_384_MovieDetailPage);
                    userType.AddMemberName("HideSelf");
                    userType.AddMemberName("TheParent");
                    userType.AddMemberName("TheModalParent");
                    userType.AddMemberName("IsCasting");
                    userType.AddMemberName("AddWatchlistCommand");
                    userType.AddMemberName("ChangeSeasonCommand");
                    userType.AddMemberName("IMDbID");
                    userType.AddMemberName("Casts");
                    userType.AddMemberName("NeedDispather");
                    userType.AddMemberName("DownloadProgress");
                    userType.AddMemberName("BestFile");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 385:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<dalnefen.ScorpioPlayer.Core.IMDb.Crew>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_385_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 386:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_386_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_386_Collection);
                    xamlType = userType;
                }
                break;

            case 387:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_387_Crew);
                    userType.AddMemberName("Id");
                    userType.AddMemberName("Tconst");
                    userType.AddMemberName("Ordering");
                    userType.AddMemberName("Nconst");
                    userType.AddMemberName("Category");
                    userType.AddMemberName("Job");
                    userType.AddMemberName("Characters");
                    userType.AddMemberName("Name");
                    userType.AddMemberName("TMDbPersonId");
                    userType.AddMemberName("PersonDetail");
                    userType.AddMemberName("LocalName");
                    userType.AddMemberName("Description");
                    userType.AddMemberName("Poster");
                    xamlType = userType;
                }
                break;

            case 388:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 389:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 390:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_390_MultiplePickerControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 391:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_391_NetworkPage);
                    userType.AddMemberName("HideSelf");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 392:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("SuppressClick");
                    userType.AddMemberName("ImageMargin");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 393:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 394:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_394_NewProjectControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 395:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_395_NoDataControl);
                    userType.AddMemberName("Command");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 396:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_396_PathsControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 397:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    userType.Activator = new Activator(Activate_397_PDFConvertDialog);
                    userType.AddMemberName("RelativeProgress");
                    userType.AddMemberName("PrimaryCallback");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 398:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 399:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 400:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_400_PDFHomePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 401:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_401_PersonPage);
                    userType.AddMemberName("HideSelf");
                    userType.AddMemberName("TheModalParent");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 402:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_402_PhoneStorageControl);
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("UsedSize");
                    userType.AddMemberName("TotalSize");
                    userType.AddMemberName("AppSize");
                    userType.AddMemberName("FreeSize");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 403:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("IsCasting");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 404:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_404_PlaylistSwitherControl);
                    userType.AddMemberName("TextTitle");
                    userType.AddMemberName("Id");
                    userType.AddMemberName("Indicator");
                    userType.AddMemberName("CreateView");
                    userType.AddMemberName("UIElementPresenter");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 405:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 406:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("CHeight");
                    userType.AddMemberName("CWidtch");
                    userType.AddMemberName("SuppressClick");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 407:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Item");
                    userType.AddMemberName("CanDelete");
                    userType.AddMemberName("CHeight");
                    userType.AddMemberName("CWidtch");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 408:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_408_ProfileEditPage);
                    userType.AddMemberName("HideSelf");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("CurrentTitle");
                    userType.AddMemberName("PageTitle");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 409:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_409_QuestionsPresetTile);
                    userType.AddMemberName("ClickCommand");
                    userType.AddMemberName("Title");
                    userType.AddMemberName("BadgeString");
                    userType.AddMemberName("Subtitle");
                    userType.AddMemberName("Description");
                    userType.AddMemberName("Source");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 410:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_410_RAGReferencesControl);
                    userType.AddMemberName("References");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 411:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_411_List);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 412:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.AddMemberName("Page");
                    userType.AddMemberName("TotalPage");
                    userType.AddMemberName("Text");
                    userType.AddMemberName("TextHashId");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("Vectors");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 413:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 414:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Array"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 415:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 416:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Media.XamlCompositionBrushBase"));
                    userType.Activator = new Activator(Activate_416_AcrylicBrush);
                    userType.AddMemberName("TintColor");
                    userType.AddMemberName("TintLuminosityOpacity");
                    userType.AddMemberName("TintOpacity");
                    userType.AddMemberName("AlwaysUseFallback");
                    userType.AddMemberName("TintTransitionDuration");
                    xamlType = userType;
                }
                break;

            case 417:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 418:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                }
                break;

            case 419:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_419_RootPage);
                    userType.AddMemberName("TheParent");
                    userType.AddMemberName("HideSelf");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 420:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_420_SettingsPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 421:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_421_SettingsSMSPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 422:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_422_ShellIWPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 423:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_423_ShellMainPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 424:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_424_ShellPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 425:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userType.Activator = new Activator(Activate_425_NavigationView);
                    userType.AddMemberName("IsSettingsVisible");
                    userType.AddMemberName("PaneDisplayMode");
                    userType.AddMemberName("IsPaneToggleButtonVisible");
                    userType.AddMemberName("MenuItems");
                    userType.AddMemberName("PaneFooter");
                    userType.AddMemberName("AlwaysShowHeader");
                    userType.AddMemberName("AutoSuggestBox");
                    userType.AddMemberName("CompactModeThresholdWidth");
                    userType.AddMemberName("CompactPaneLength");
                    userType.AddMemberName("ContentOverlay");
                    userType.AddMemberName("DisplayMode");
                    userType.AddMemberName("ExpandedModeThresholdWidth");
                    userType.AddMemberName("FooterMenuItems");
                    userType.AddMemberName("FooterMenuItemsSource");
                    userType.AddMemberName("Header");
                    userType.AddMemberName("HeaderTemplate");
                    userType.AddMemberName("IsBackButtonVisible");
                    userType.AddMemberName("IsBackEnabled");
                    userType.AddMemberName("IsPaneOpen");
                    userType.AddMemberName("IsPaneVisible");
                    userType.AddMemberName("IsTitleBarAutoPaddingEnabled");
                    userType.AddMemberName("MenuItemContainerStyle");
                    userType.AddMemberName("MenuItemContainerStyleSelector");
                    userType.AddMemberName("MenuItemTemplate");
                    userType.AddMemberName("MenuItemTemplateSelector");
                    userType.AddMemberName("MenuItemsSource");
                    userType.AddMemberName("OpenPaneLength");
                    userType.AddMemberName("OverflowLabelMode");
                    userType.AddMemberName("PaneCustomContent");
                    userType.AddMemberName("PaneHeader");
                    userType.AddMemberName("PaneTitle");
                    userType.AddMemberName("PaneToggleButtonStyle");
                    userType.AddMemberName("SelectedItem");
                    userType.AddMemberName("SelectionFollowsFocus");
                    userType.AddMemberName("SettingsItem");
                    userType.AddMemberName("ShoulderNavigationEnabled");
                    userType.AddMemberName("TemplateSettings");
                    xamlType = userType;
                }
                break;

            case 426:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Auto", Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Auto);
                    userType.AddEnumValue("Left", Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Left);
                    userType.AddEnumValue("Top", Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Top);
                    userType.AddEnumValue("LeftCompact", Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftCompact);
                    userType.AddEnumValue("LeftMinimal", Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftMinimal);
                    xamlType = userType;
                }
                break;

            case 427:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 428:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Minimal", Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Minimal);
                    userType.AddEnumValue("Compact", Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Compact);
                    userType.AddEnumValue("Expanded", Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Expanded);
                    xamlType = userType;
                }
                break;

            case 429:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Collapsed", Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Collapsed);
                    userType.AddEnumValue("Visible", Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Visible);
                    userType.AddEnumValue("Auto", Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Auto);
                    xamlType = userType;
                }
                break;

            case 430:
                {
                    xamlType = new XamlSystemBaseType(typeName, type);
                }
                break;

            case 431:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("MoreLabel", Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.MoreLabel);
                    userType.AddEnumValue("NoLabel", Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.NoLabel);
                    xamlType = userType;
                }
                break;

            case 432:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Disabled", Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Disabled);
                    userType.AddEnumValue("Enabled", Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Enabled);
                    xamlType = userType;
                }
                break;

            case 433:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("WhenSelectionFollowsFocus", Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.WhenSelectionFollowsFocus);
                    userType.AddEnumValue("Always", Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Always);
                    userType.AddEnumValue("Never", Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Never);
                    xamlType = userType;
                }
                break;

            case 434:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 435:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase"));
                    userType.Activator = new Activator(Activate_435_NavigationViewItem);
                    userType.AddMemberName("Icon");
                    userType.AddMemberName("CompactPaneLength");
                    userType.AddMemberName("HasUnrealizedChildren");
                    userType.AddMemberName("InfoBadge");
                    userType.AddMemberName("IsChildSelected");
                    userType.AddMemberName("IsExpanded");
                    userType.AddMemberName("MenuItems");
                    userType.AddMemberName("MenuItemsSource");
                    userType.AddMemberName("SelectsOnInvoked");
                    xamlType = userType;
                }
                break;

            case 436:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userType.AddMemberName("IsSelected");
                    xamlType = userType;
                }
                break;

            case 437:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_437_ShellPSPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 438:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_438_SkeletonHomeControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 439:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_439_SoftDeckButtonControl);
                    userType.AddMemberName("Title");
                    userType.AddMemberName("Source");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 440:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_440_SoftDeckIconPickerControl);
                    userType.AddMemberName("Title");
                    userType.AddMemberName("Source");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 441:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Button"));
                    userType.Activator = new Activator(Activate_441_DropDownButton);
                    xamlType = userType;
                }
                break;

            case 442:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userType.Activator = new Activator(Activate_442_ColorPicker);
                    userType.AddMemberName("Color");
                    userType.AddMemberName("ColorSpectrumComponents");
                    userType.AddMemberName("ColorSpectrumShape");
                    userType.AddMemberName("IsAlphaEnabled");
                    userType.AddMemberName("IsAlphaSliderVisible");
                    userType.AddMemberName("IsAlphaTextInputVisible");
                    userType.AddMemberName("IsColorChannelTextInputVisible");
                    userType.AddMemberName("IsColorPreviewVisible");
                    userType.AddMemberName("IsColorSliderVisible");
                    userType.AddMemberName("IsColorSpectrumVisible");
                    userType.AddMemberName("IsHexInputVisible");
                    userType.AddMemberName("IsMoreButtonVisible");
                    userType.AddMemberName("MaxHue");
                    userType.AddMemberName("MaxSaturation");
                    userType.AddMemberName("MaxValue");
                    userType.AddMemberName("MinHue");
                    userType.AddMemberName("MinSaturation");
                    userType.AddMemberName("MinValue");
                    userType.AddMemberName("Orientation");
                    userType.AddMemberName("PreviousColor");
                    xamlType = userType;
                }
                break;

            case 443:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("HueValue", Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.HueValue);
                    userType.AddEnumValue("ValueHue", Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.ValueHue);
                    userType.AddEnumValue("HueSaturation", Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.HueSaturation);
                    userType.AddEnumValue("SaturationHue", Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.SaturationHue);
                    userType.AddEnumValue("SaturationValue", Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.SaturationValue);
                    userType.AddEnumValue("ValueSaturation", Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.ValueSaturation);
                    xamlType = userType;
                }
                break;

            case 444:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                    userType.AddEnumValue("Box", Microsoft.UI.Xaml.Controls.ColorSpectrumShape.Box);
                    userType.AddEnumValue("Ring", Microsoft.UI.Xaml.Controls.ColorSpectrumShape.Ring);
                    xamlType = userType;
                }
                break;

            case 445:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                    userType.SetBoxedType(GetXamlTypeByName("Windows.UI.Color"));

                    userType.BoxInstance = new BoxInstanceMethod(userType.BoxType<global::Windows.UI.Color>);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 446:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_446_SoftDeckPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 447:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_447_SoftDeckPluginCloseControl);
                    userType.AddMemberName("Id");
                    userType.AddMemberName("Title");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("Link");
                    userType.AddMemberName("ForceQuit");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 448:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_448_SoftDeckPluginOpenControl);
                    userType.AddMemberName("Id");
                    userType.AddMemberName("Title");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("Link");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 449:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_449_SoftDeckPluginPowershellControl);
                    userType.AddMemberName("Id");
                    userType.AddMemberName("Title");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("PressedScript");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 450:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_450_SoftDeckPluginWebsiteControl);
                    userType.AddMemberName("Id");
                    userType.AddMemberName("Title");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("Link");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 451:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_451_SpotlightControl);
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("Spotlight");
                    userType.AddMemberName("AllSpotlights");
                    userType.AddMemberName("ShowSeeAll");
                    userType.AddMemberName("Items");
                    userType.AddMemberName("Source");
                    userType.AddMemberName("IsSkeletonMode");
                    userType.AddMemberName("CircleSize");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 452:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_452_StableDiffusionPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 453:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_453_SubhubPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 454:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_454_SubscriptionPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 455:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_455_SubtitleGeneratorPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 456:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_456_TCPIPPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 457:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    userType.Activator = new Activator(Activate_457_TheContentDialog);
                    userType.AddMemberName("DeviceName");
                    userType.AddMemberName("Error");
                    userType.AddMemberName("DeviceCode");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 458:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_458_TimeSpanDouble);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 459:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_459_TimeSpanTick);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 460:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NonVirtualizingLayout"));
                    userType.Activator = new Activator(Activate_460_ZStackLayout);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 461:
                {
                    xamlType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Layout"));
                    ((XamlUserType)xamlType).Activator = new Activator(Activate_461_NonVirtualizingLayout);
                }
                break;

            case 462:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_462_TranscribePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 463:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_463_TranslateGPTPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 464:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_464_TranslatePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 465:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_465_UTCNowPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 466:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_466_DownloadStationForSynologyPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 467:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_467_TSQLFormatterPage);
                    userType.AddMemberName("VM");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 468:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("dalnefen.Toolkit14.ViewModelBase"));
                    userType.SetIsReturnTypeStub();
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 469:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_469_TranslateProPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 470:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_470_TTSBlockControl);
                    userType.AddMemberName("TTSItem");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 471:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_471_TTSCreateVoiceControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 472:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_472_TTSHomePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 473:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_473_TTSShellPage);
                    userType.AddMemberName("MainGrid");
                    userType.AddMemberName("Root");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 474:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_474_TTSSpeakerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 475:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_475_TTSVoicePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 476:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_476_UINavigationPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 477:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_477_UserPage);
                    userType.AddMemberName("HideSelf");
                    userType.AddMemberName("VersionStr");
                    userType.AddMemberName("Menus");
                    userType.AddMemberName("Items");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 478:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<WhisperUI.UserPageMenu>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_478_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 479:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_479_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_479_Collection);
                    xamlType = userType;
                }
                break;

            case 480:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_480_UserPageMenu);
                    userType.AddMemberName("Label");
                    userType.AddMemberName("Action");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 481:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Microsoft.UI.Xaml.UIElement>"));
                    userType.CollectionAdd = new AddToCollection(VectorAdd_481_ObservableCollection);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 482:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.Activator = new Activator(Activate_482_Collection);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_482_Collection);
                    xamlType = userType;
                }
                break;

            case 483:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.Activator = new Activator(Activate_483_UserProfilesControl);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 484:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_484_VideoUpscalerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 485:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_485_VoiceClonePage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 486:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_486_VoiceMakerPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 487:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                    userType.Activator = new Activator(Activate_487_WebView2);
                    userType.AddMemberName("CanGoBack");
                    userType.AddMemberName("CanGoForward");
                    userType.AddMemberName("CoreWebView2");
                    userType.AddMemberName("DefaultBackgroundColor");
                    userType.AddMemberName("Source");
                    xamlType = userType;
                }
                break;

            case 488:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 489:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 490:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_490_WebViewPage);
                    userType.AddMemberName("HideSelf");
                    userType.AddMemberName("IsBusy");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 491:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userType.AddMemberName("BottomMargin");
                    userType.AddMemberName("IsBusy");
                    userType.AddMemberName("HeaderText");
                    userType.AddMemberName("ShowSeeAll");
                    userType.AddMemberName("PageSize");
                    userType.AddMemberName("InitSize");
                    userType.AddMemberName("WaitingList");
                    userType.AddMemberName("LoadAll");
                    userType.AddMemberName("Items");
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 492:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;

            case 493:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userType.Activator = new Activator(Activate_493_YtDlpPage);
                    userType.SetIsLocalType();
                    xamlType = userType;
                }
                break;

            case 494:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userType.Activator = new Activator(Activate_494_TreeViewNode);
                    userType.AddMemberName("Children");
                    userType.AddMemberName("Content");
                    userType.AddMemberName("Depth");
                    userType.AddMemberName("HasChildren");
                    userType.AddMemberName("HasUnrealizedChildren");
                    userType.AddMemberName("IsExpanded");
                    userType.AddMemberName("Parent");
                    userType.SetIsBindable();
                    xamlType = userType;
                }
                break;

            case 495:
                {
                    XamlUserType userType = new XamlUserType(this, typeName, type, null);
                    userType.CollectionAdd = new AddToCollection(VectorAdd_495_IList);
                    userType.SetIsReturnTypeStub();
                    xamlType = userType;
                }
                break;
            }
            return xamlType;
        }
    }
}
