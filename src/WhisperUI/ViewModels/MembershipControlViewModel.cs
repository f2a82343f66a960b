/*
 * View model for one membership entry: it holds the membership Item, a translated description and
 * an expand flag for its manage section. The constructor creates the commands before storing its
 * dependencies, and the commands only touch view-model state. LoadAsync records a page view inside
 * a named operation and then builds the description from Item.Type, so Item must be assigned
 * before loading.
 */
using dalnefen.Toolkit14;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WhisperUI;

public class MembershipControlViewModel : ViewModelBase
{
    #region 字段
    private readonly IPageAccessor _pageAccessor;
    private readonly IAppSettings appSettings;
    #endregion
    #region 命令列表
    public SimpleCommand MoreCommand;
    public SimpleCommand ToggleManageCommand;
    #endregion
    #region 构造函数
    public MembershipControlViewModel(IPageAccessor pageAccessor, IAppSettings appSettings, ICustomEvent customEvent)
    {
        this.UseLocalDispather = true;

        InitCommands();
        this._pageAccessor = pageAccessor;

        this.appSettings = appSettings;
        CustomEvent = customEvent;
    }
    #endregion

    #region 方法
    /// <summary>
    /// 初始化命令
    /// </summary>
    private void InitCommands()
    {
        MoreCommand = new SimpleCommand(p => { });

        // Each run flips ManageExpanded, so two runs bring the section back to its first state.
        ToggleManageCommand = new SimpleCommand(async _ =>
        {
            ManageExpanded = !ManageExpanded;
        });
    }

    #endregion
    #region 属性
    Membership _item;
    public Membership Item { get => _item; set => Set(ref _item, value); }

    private string _desc;
    public string Desc { get => _desc; set => Set(ref _desc, value); }
    private bool _expanded;
    public bool ManageExpanded { get => _expanded; set => Set(ref _expanded, value); }

    /// <summary>
    /// Unlike the other properties, Title does not go through Set.
    /// </summary>
    public string Title { get; set; }

    public dalnefen.Toolkit14.ICustomEvent CustomEvent { get; }

    public IPageAccessor PageAccessor => _pageAccessor;

    #endregion

    public override async Task LoadAsync()
    {
        using (CustomEvent.StartOp(nameof(MembershipControlViewModel) + "_" + nameof(LoadAsync)))
        {
            CustomEvent.TrackView(CustomPageViewNames.MembershipControlViewModel, new Dictionary<string, string>());
            // The lookup key ends with the text of Item.Type, so a type printing as Gold ends the
            // key in "_Gold"; a null Item throws here.
            Desc = $"IXREVIK_Code_MembershipControlDesc_{Item.Type}".Translate();
        }
    }
}
