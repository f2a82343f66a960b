using Microsoft.UI.Xaml;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WhisperUI.Services;
using dalnefen.Toolkit14;

namespace WhisperUI;

/// <summary>
/// AI Excel 表格问答页面 ViewModel
/// 继承自 DocumentQnAViewModelBase，实现 XLSX 特定的文档处理逻辑
/// </summary>
public class AIXLSXQnAPageViewModel : DocumentQnAViewModelBase<XLSXFileItem, XLSXQnAChatMessage, IAIXLSXQnAService>
{
    /// <summary>
    /// Relays the base class's change notice for IsDocumentLoaded so that bindings on the
    /// IsXLSXLoaded alias refresh too.
    /// </summary>
    public AIXLSXQnAPageViewModel(INavigation navigation, ICustomEvent customEvent, IAIXLSXQnAService xlsxQnAService)
        : base(navigation, customEvent, xlsxQnAService)
    {
        // 监听 IsDocumentLoaded 属性变化，同步更新 IsXLSXLoaded
        PropertyChanged += (s, e) =>
        {
            // IsXLSXLoaded is a computed alias that raises nothing itself; without this relay, UI
            // bound to it would keep its first value.
            if (e.PropertyName == nameof(IsDocumentLoaded))
            {
                RaisePropertyChanged(nameof(IsXLSXLoaded));
            }
        };
    }

    /// <summary>
    /// 获取支持的文件扩展名（XLSX/XLS）
    /// </summary>
    protected override string[] GetFileExtensions()
    {
        // Both extensions include the leading dot, and both the newer and older Excel formats are
        // accepted.
        return new[] { ".xlsx", ".xls" };
    }

    /// <summary>
    /// 获取文档类型名称
    /// </summary>
    protected override string GetDocumentTypeName()
    {
        return "XLSX";
    }

    /// <summary>
    /// 获取本地化键前缀
    /// </summary>
    protected override string GetLocalizationKeyPrefix()
    {
        return "AIXLSXQnA";
    }

    /// <summary>
    /// 获取遥测事件前缀
    /// </summary>
    protected override string GetTelemetryPrefix()
    {
        // Returned as the prefix for telemetry event names, so renaming it splits event history
        // under two names.
        return "AIXLSXQnAPageViewModel";
    }

    #region 兼容性属性（保持与原有代码的兼容）

    /// <summary>
    /// XLSX 文件列表（兼容性别名，指向基类的 DocumentFiles）
    /// </summary>
    public ObservableCollection<XLSXFileItem> XLSXFiles => DocumentFiles;

    /// <summary>
    /// XLSX 是否已加载（兼容性别名，指向基类的 IsDocumentLoaded）
    /// </summary>
    public bool IsXLSXLoaded => IsDocumentLoaded;

    /// <summary>
    /// 选择 XLSX 文件命令（兼容性别名）
    /// </summary>
    public SimpleCommand PickXLSXCommand => PickDocumentCommand;

    /// <summary>
    /// 删除 XLSX 文件命令（兼容性别名）
    /// </summary>
    public XamlCommand<XLSXFileItem> RemoveXLSXCommand => RemoveDocumentCommand;

    /// <summary>
    /// 加载页面（兼容性方法）
    /// </summary>
    public async Task LoadAsync()
    {
        // 这里保留此方法仅为兼容性
        await Task.CompletedTask;
    }

    #endregion
}
