/*
 * A WinUI user control that holds the path of an executable and, when executed, ends every running
 * process whose main module file matches that path. The path and title arrive either through
 * PickFileCommand, from a supplied StorageFile or a file picker, or from stored JSON through
 * LoadAsync. SaveAsync writes them back together with the location and plugin. Changes to Title,
 * Link and ForceQuit are raised as PropertyChanged events, except while supressChanges is set
 * during a pick.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage.Pickers;
using Windows.Storage;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI
{
	// 执行关闭相关 UI 操作
	// 允许用户选择以关闭进程（文件）
	[DisplayName("Close")]
	[SoftDeckCategory("System")]
	// 表示插件组件   
	public sealed partial class SoftDeckPluginCloseControl : UserControl, ISoftDeckPluginItemExecuter, ISoftDeckPluginItemSaver, ISoftDeckPluginItem, INotifyPropertyChanged, ISoftDeckPluginItemLoader
	{
		/// <summary>
		/// The command parameter may be a StorageFile to use directly; any other value, including
		/// null, opens a picker instead.
		/// </summary>
		public SimpleCommand PickFileCommand;

		public SoftDeckPluginCloseControl()
		{
			// 控件初始化
			this.InitializeComponent();

			// 释放 CMD： PickFile 以更改
			PickFileCommand = new SimpleCommand(
				async storageFile =>
				{
					var item = storageFile as StorageFile;
					// The "as" cast yields null for anything that is not a StorageFile, which
					// sends such parameters down the picker path.
					if (item == null)
					{
						var picker = new FileOpenPicker()
						{
							ViewMode = PickerViewMode.Thumbnail,// 显示方式
							SuggestedStartLocation = PickerLocationId.PicturesLibrary,// 推荐打开的位置 【默认图片】
							FileTypeFilter = { "*" }// 筛选全部
						};
						// 将选择器与窗口句柄关联起来
						GlobalApp.Initialize(picker);
						// 选取第一个文件
						item = await picker.PickSingleFileAsync();
					}
					// A cancelled picker returns null, so nothing changes.
					if (item != null)
					{
						// Accepted files set Title and Link while supressChanges is true, so the
						// callbacks below stay silent. A single Link notification then follows,
						// and listeners see one change per pick instead of two.
						if (GlobalApp.IsAvailable(item))
						{
							// 暂不通知
							supressChanges = true;
							// 赋值 变化
							Title = item.DisplayName;
							// 记录
							Link = item.Path;

							// 重启 提示更改
							supressChanges = false;
							// 属性变化
							PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Link"));
						}
					}
				}
			);

			// 注册依赖属性变化
			RegisterPropertyChangedCallback(
				TitleProperty,
				(a, b) =>
				{
					// Each callback turns a dependency property change into a PropertyChanged
					// event, whatever caused the change: binding, code or LoadAsync.
					if (supressChanges) return;// 临时移除
					// 提示变化
					this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
				}
			);
			RegisterPropertyChangedCallback(
				LinkProperty,
				(a, b) =>
				{
					if (supressChanges) return;// 临时移除
					                           // 提示变化
					this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Link)));
				}
			);
			RegisterPropertyChangedCallback(
				ForceQuitProperty,
				(a, b) =>
				{
					if (supressChanges) return;// 临时移除
					                           // 提示变化
					this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ForceQuit)));
				}
			);
		}

		/// <summary>
		/// Id is a plain property with no change notification; it only round-trips through
		/// SaveAsync and LoadAsync.
		/// </summary>
		public string Id { get; set; } // ID

		// 定义依赖属性 Title
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register(
				nameof(Title),  // 属性名字
				typeof(string),  // 返回值类型
				typeof(SoftDeckPluginCloseControl),   // 属性拥有者类型
				new PropertyMetadata(default(string))    // 属性元数据
				);
		public string Title { get => (string)this.GetValue(TitleProperty); set => this.SetValue(TitleProperty, value); }

		// 定义依赖属性 Source
		public static readonly DependencyProperty SourceProperty =
			DependencyProperty.Register(
				nameof(Source),  // 属性名字
				typeof(object),  // 返回值类型 【Image】
				typeof(SoftDeckPluginCloseControl),   // 属性拥有者类型
				new PropertyMetadata(default(object))    // 属性元数据
				);
		public object Source
		{
			get => this.GetValue(SourceProperty);
			set => this.SetValue(SourceProperty, value);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		// 定义依赖属性 Url
		public static readonly DependencyProperty LinkProperty =
			DependencyProperty.Register(
				nameof(Link),  // 属性名字
				typeof(string),  // 返回值类型
				typeof(SoftDeckPluginCloseControl),   // 属性拥有者类型
				new PropertyMetadata(default(string))    // 属性元数据
				);
		public string Link { get => (string)this.GetValue(LinkProperty); set => this.SetValue(LinkProperty, value); }

		// 定义依赖属性 ForceQuit
		public static readonly DependencyProperty ForceQuitProperty =
			DependencyProperty.Register(
				nameof(ForceQuit),  // 属性名字
				typeof(bool),  // 返回值类型
				typeof(SoftDeckPluginCloseControl),   // 属性拥有者类型
				new PropertyMetadata(
					false
				)    // 属性元数据
				);
		/// <summary>
		/// When true, Kill(true) also ends the process's child processes; the default false ends
		/// only the matched process.
		/// </summary>
		public bool ForceQuit { get => (bool)this.GetValue(ForceQuitProperty); set => this.SetValue(ForceQuitProperty, value); }

		// 执行 清理流程
		public async Task ExecuteAsync()
		{
			// 执行 [检测路径是否为空]
			if (Link.IsNotEmptyItems())
			{
				// No result is reported back; failures are only written to the console inside
				// KillProcessByPath.
				KillProcessByPath(Link, ForceQuit);
			}
		}

		// 传入 exe 全路径
		private static void KillProcessByPath(string exePath, bool force)
		{
			try
			{
				// 获取所有运行中的进程
				var processes = Process.GetProcesses();

				// Every match is ended, so two running copies of the same executable both close.
				// The comparison ignores case (C:\App\a.exe matches c:\app\A.EXE) but otherwise
				// needs the exact same path text.
				foreach (var process in processes)
				{
					// Reading MainModule can throw for processes this one cannot inspect; catching
					// per process keeps one refusal from stopping the scan.
					try
					{
						// 检查进程的路径是否与指定路径匹配
						if (string.Equals(process.MainModule.FileName, exePath, StringComparison.OrdinalIgnoreCase))
						{
							// 如果匹配，则结束该进程
							// 连同子进程一起结束
							if (force)
								process.Kill(true);
							else
								process.Kill();
							Console.WriteLine($"Process {process.ProcessName} with ID {process.Id} has been killed.");
						}
					}
					catch (Exception ex)
					{
						// 处理无法访问模块的进程
						Console.WriteLine($"Unable to access process {process.ProcessName}. Reason: {ex.Message}");
					}
				}
			}
			catch (Exception ex)
			{
				// This outer catch covers failures outside the per-process handler, such as
				// GetProcesses itself throwing.
				Console.WriteLine($"An error occurred: {ex.Message}");
			}
		}

		// 保存流程
		public async Task<string> SaveAsync(SoftDeckLocation location, SoftDeckPluginItem plugin)
		{
			// ID，标题，地址，位置，插件
			return (new { Id, Title, Link, ForceQuit, location, plugin }).ToJSONString();
		}

		/// <summary>
		/// Holds the last JSON passed to LoadAsync, returned unchanged by GetPayload; it stays null
		/// until a non-null load.
		/// </summary>
		private JObject _payload;
		// 加载流程 【该 JSON 加载的是 储存的数据内容】
		public async Task LoadAsync(JObject json, SoftDeckPluginItemHandler handler)
		{
			// A null json leaves every property as it was.
			if (json != null)
			{
				_payload = json;
				var link = json.GetStringValue("Link");
				var title = json.GetStringValue("Title");
				var id = json.GetStringValue("Id");
				// supressChanges is not set here, so each assignment that changes a value raises
				// its PropertyChanged event.
				Title = title;
				handler.SetupTextCallback?.Invoke(title);
				Link = link;
				// A missing or null ForceQuit token casts to null and falls back to false.
				ForceQuit = (bool?)json["ForceQuit"] ?? false;
				Id = id;
			}
		}

		public JObject GetPayload() => _payload;

		// 临时移除 更改 通知
		private bool supressChanges;
	}
}
