
/*
 * Builds a grid of deck buttons sized by the view model's row count, column count and button size,
 * and rebuilds it whenever those values or its Deleted flag change. Each button holds a handler
 * with its grid location. A plugin item dropped from the category list, or a saved JSON file for
 * that location in the current profile folder, has its editor control created from a type name and
 * shown in the edit panel. Editor changes, clicks, deletes and icon picks read, rewrite or delete
 * the "{Id}.json" files, and saves and deletes for an Id share one lock.
 */
using dalnefen.ScorpioPlayer;
using dalnefen.Toolkit;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;

using Newtonsoft.Json.Linq;

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Calls.Background;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Graphics.Capture;
using Windows.Management.Deployment;
using Windows.Storage;
using Windows.System;

namespace WhisperUI;

public sealed partial class SoftDeckPage : Page
{

	/// <summary>
	/// Field initializers run before this body, so VM and ThemeColorVM already exist when the grid
	/// is first built here.
	/// </summary>
	public SoftDeckPage()
	{
		InitializeComponent();
		this.ReloadPopulateGridWithButtons();
		this.Loaded += ChatLLMPage_Loaded;
		this.VM.GetXamlRootCallback = () => base.XamlRoot;
		this.VM.PropertyChanged += (a, b) =>
		{
			if (b.PropertyName == nameof(VM.RowsCount) ||
				b.PropertyName == nameof(VM.ColumnsCount) ||
				b.PropertyName == nameof(VM.ButtonSize) ||
				b.PropertyName == nameof(VM.Deleted))
			{
				this.ReloadPopulateGridWithButtons();
			}
		};
		// Only the first plugin editor in the edit panel is updated. Its saved JSON gets IconPath
		// set to the picked path, and the grid is rebuilt so the button shows the new image. If
		// nothing has been saved for that Id yet, the pick is ignored.
		this.picker.PropertyChanged += async (a, b) =>
		{
			// Icon picker was changed.
			if (a is SoftDeckIconPickerPackage package)
			{
				ISoftDeckPluginItem ctrl = this.editPanel.Children.OfType<ISoftDeckPluginItem>().FirstOrDefault();
				if (ctrl != null)
				{
					string folderPath = this.GetCurrentProfileSaveFolder();
					string jsonPath = Path.Combine(folderPath, $"{ctrl.Id}.json");
					if (File.Exists(jsonPath) == false)
					{
						return;
					}

					JObject json = (await File.ReadAllTextAsync(jsonPath)).FromJObject();
					json.AddPropertyValue("IconPath", package.Path);
					await File.WriteAllTextAsync(jsonPath, json.ToJSONString(true, true));
					this.ReloadPopulateGridWithButtons();
				}
			}
		};

		// The RGB tuples give the dark and light page backgrounds, which reach the page through
		// BrushCallback; this is only set up when the Uno5 flag is on.
		if (AppGlobalSettings.IsUno5App == true)
		{
			this.ThemeColorVM.GetXamlRootCallback = () => base.XamlRoot;
			this.ThemeColorVM.DarkThemeColor = (41, 43, 48);
			this.ThemeColorVM.LightThemeColor = (219, 219, 219);
			this.ThemeColorVM.BrushCallback = c =>
			{
				base.Background = c;
			};
			this.ThemeColorVM.ReloadThemeColor();
		}
	}

	public SoftDeckPageViewModel VM = IOC.Container.GetInstance<SoftDeckPageViewModel>();
	public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();

	/// <summary>
	/// Only the first dragged item is sent, as JSON text, so a drop target can rebuild the plugin
	/// item from it.
	/// </summary>
	private void ListView_DragItemsStarting(object sender, DragItemsStartingEventArgs e)
	{
		SoftDeckPluginItem plugin = e.Items[0] as SoftDeckPluginItem;
		if (plugin != null)
		{
			e.Data.SetText(plugin?.ToJSONString());
			e.Data.RequestedOperation = DataPackageOperation.Move;
		}
	}

	private void LeftGrid_DragOver(object sender, DragEventArgs e)
	{
		e.AcceptedOperation = DataPackageOperation.Move;
	}

	/// <summary>
	/// The deferral keeps the drag data readable across the await. Text that fails to parse, or a
	/// plugin with no name, is dropped silently. A null JSON argument makes SetupPluginItemAsync
	/// give the editor a fresh Id.
	/// </summary>
	private async void LeftGrid_Drop(object sender, DragEventArgs e)
	{
		if (e.DataView.Contains(StandardDataFormats.Text))
		{
			DragOperationDeferral deferral = e.GetDeferral();

			string cachedData = await e.DataView.GetTextAsync();
			if (cachedData.IsNotEmptyItems())
			{
				SoftDeckPluginItem plugin = null;
				try
				{
					plugin = cachedData.FromJSONObject<SoftDeckPluginItem>();
				}
				catch (Exception)
				{
				}
				if (plugin?.Name.IsNotEmptyItems() == true)
				{
					if (sender is FrameworkElement panel)
					{
						if (panel.Tag is SoftDeckPluginItemHandler handler)
						{
							await this.SetupPluginItemAsync(plugin, handler, null);
						}
					}
				}
			}

			deferral.Complete();
		}
	}

	/// <summary>
	/// Searches every loaded assembly and takes the first type whose simple name matches, so two
	/// types with the same name resolve to whichever is found first. The type must derive from
	/// Control and is built with its parameterless constructor; an empty name or no match returns
	/// null.
	/// </summary>
	public static Control CreateControlInstance(string controlName)
	{
		Control control = null;
		if (!string.IsNullOrEmpty(controlName))
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(assembly => assembly.GetTypes())
				.FirstOrDefault(type => type.Name == controlName);

			if (type != null && typeof(Control).IsAssignableFrom(type))
			{
				// Create an instance of the control
				control = (Control)Activator.CreateInstance(type);
			}
		}
		return control;
	}

	/// <summary>
	/// With saved JSON, a loader editor restores its own state. Without it, or if the editor is not
	/// a loader, it gets a new Guid Id. Every PropertyChanged on a saver editor triggers a save,
	/// and the edit panel is replaced, so the last item set up is the one shown.
	/// </summary>
	private async Task SetupPluginItemAsync(SoftDeckPluginItem softDeckPluginItem, SoftDeckPluginItemHandler handler, JObject json)
	{
		handler.SetupTextCallback(softDeckPluginItem.Name);
		var ctrl = CreateControlInstance(softDeckPluginItem.EditorControl);
		if (ctrl != null)
		{
			if (json != null && ctrl is ISoftDeckPluginItemLoader loader)
			{
				await loader.LoadAsync(json, handler);
			}
			else
			{
				if (ctrl is ISoftDeckPluginItem id)
				{
					id.Id = Guid.NewGuid().ToString();
				}
			}
			handler.Controller = ctrl;

			if (ctrl is ISoftDeckPluginItemSaver saver)
			{
				saver.PropertyChanged += async (a, b) =>
				{
					await SaveContentAsync(handler, saver, softDeckPluginItem);
				};
			}

			this.editPanel.Children.Clear();
			this.editPanel.Children.Add(handler.Controller);
		}
	}

	/// <summary>
	/// The per-Id AutoResetEvent is awaited on the thread pool so the UI thread does not block. If
	/// it stays unsignalled for 10 seconds the save is skipped. Set in finally lets the next waiter
	/// in, and an empty result writes nothing.
	/// </summary>
	private async Task SaveContentAsync(SoftDeckPluginItemHandler handler, ISoftDeckPluginItemSaver ctrl, SoftDeckPluginItem plugin)
	{
		AutoResetEvent scorpe = StringLockerContainer.GetLocker(ctrl.Id);
		if (await Task.Run(() => scorpe.WaitOne(TimeSpan.FromSeconds(10))))
		{
			try
			{
				handler.SetupTextCallback(ctrl.Title);

				string json = await ctrl.SaveAsync(handler.Location, plugin);
				if (json.IsNotEmptyItems())
				{
					await File.WriteAllTextAsync(Path.Combine(GetCurrentProfileSaveFolder(), $"{ctrl.Id}.json"), json);
				}
			}
			finally
			{
				scorpe.Set();
			}
		}
	}

	/// <summary>
	/// An empty profile name maps to "Default Profile", and the folder is created on demand so
	/// callers can read and write in it directly.
	/// </summary>
	private string GetCurrentProfileSaveFolder()
	{
		string profile = VM.Profile.IfEmptyUse("Default Profile");
		string folderPath = Path.Combine(
			FileSystemService.SoftDeckRootFolder,
			profile);
		if (Directory.Exists(folderPath) == false)
		{
			Directory.CreateDirectory(folderPath);
		}
		return folderPath;
	}

	/// <summary>
	/// Files that do not parse are skipped. Then only the first file per Id is kept, and then only
	/// the first per location key. For example, two files for the same cell leave only the one
	/// GetFiles lists first.
	/// </summary>
	private async void ReloadPopulateGridWithButtons()
	{
		this.gridDynamic.ColumnDefinitions.Clear();
		this.gridDynamic.RowDefinitions.Clear();
		this.gridDynamic.Children.Clear();

		for (int row = 0; row < VM.RowsCount; row++)
		{
			this.gridDynamic.RowDefinitions.Add(new RowDefinition());
		}
		for (int col = 0; col < VM.ColumnsCount; col++)
		{
			this.gridDynamic.ColumnDefinitions.Add(new ColumnDefinition());
		}

		string[] files = Directory.GetFiles(this.GetCurrentProfileSaveFolder(), "*.json");
		Dictionary<string, JObject> objects =
			files
			.Select(c => File.ReadAllText(c).TryFromJObject())
			.Where(c => c != null)
			.DistinctBy(c => c.GetStringValue("Id"))
			.Select(c => new KeyValuePair<SoftDeckLocation, JObject>(c.ToJSONString().FromJSONObject(new { Location = new SoftDeckLocation() }).Location, c))
			.DistinctBy(c => c.Key.ToString())
			.ToDictionary(c => c.Key.ToString(), c => c.Value);

		for (int row = 0; row < VM.RowsCount; row++)
		{
			for (int col = 0; col < VM.ColumnsCount; col++)
			{
				SoftDeckLocation location = new SoftDeckLocation
				{
					RowsCount = VM.RowsCount,
					ColumnsCount = VM.ColumnsCount,
					RowIndex = row,
					ColumnIndex = col,
				};

				// The fixed Width and Height come from ButtonSize, and the right and bottom
				// margins leave 6-pixel gaps between cells.
				SoftDeckButtonControl button = new SoftDeckButtonControl()
				{
					Margin = new Thickness(0, 0, 6, 6),
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch,
					Padding = new Thickness(3, 3, 3, 3),
					Width = VM.ButtonSize,
					Height = VM.ButtonSize
				};

				// The callback captures this button, so plugin titles set through the handler
				// appear on the right cell.
				SoftDeckPluginItemHandler handler = new SoftDeckPluginItemHandler
				{
					SetupTextCallback = c => button.Title = c,
					Location = location,
				};
				button.Tag = handler;

				// Enable drop functionality
				button.AllowDrop = true;
				button.DragOver += LeftGrid_DragOver;
				button.Drop += LeftGrid_Drop;

				// A click runs the plugin, loads its IconPath into the picker and shows its
				// editor. A delete takes the same per-Id lock as saving before it removes the file
				// and rebuilds the grid.
				button.PropertyChanged += async (a, b) =>
				{
					if (b.PropertyName == nameof(SoftDeckButtonControl.Clicked))
					{
						if (button.Tag is SoftDeckPluginItemHandler handler)
						{
							if (handler?.Controller is ISoftDeckPluginItemExecuter executer)
							{
								await executer?.ExecuteAsync();
								JObject json = executer?.GetPayload();
								await this.picker.SetupImageAsync(json?.GetStringValue("IconPath"));
								this.editPanel.Children.Clear();
								this.editPanel.Children.Add(handler.Controller);
							}
						}
					}
					if (b.PropertyName == nameof(SoftDeckButtonControl.Deleted))
					{
						if (button.Tag is SoftDeckPluginItemHandler handler)
						{
							if (handler?.Controller is ISoftDeckPluginItemLoader ctrl)
							{
								AutoResetEvent scorpe = StringLockerContainer.GetLocker(ctrl.Id);
								if (await Task.Run(() => scorpe.WaitOne(TimeSpan.FromSeconds(10))))
								{
									try
									{
										handler.SetupTextCallback(string.Empty);

										string jsonPath = Path.Combine(GetCurrentProfileSaveFolder(), $"{ctrl.Id}.json");
										File.Delete(jsonPath);
										this.ReloadPopulateGridWithButtons();
									}
									finally
									{
										scorpe.Set();
									}
								}
							}
						}
					}
				};

				Grid.SetRow(button, row);
				Grid.SetColumn(button, col);

				this.gridDynamic.Children.Add(button);

				// The stored Plugin section rebuilds the item. IconPath must be an absolute URI
				// string, because the Uri constructor rejects relative text.
				if (objects.TryGetValue(location.ToString(), out JObject jobject))
				{
					SoftDeckPluginItem plugin = jobject.ToJSONString().FromJSONObject(new { Plugin = new SoftDeckPluginItem() }).Plugin;
					SoftDeckPluginItemHandler handler1 = button.Tag as SoftDeckPluginItemHandler;

					if (handler1 != null)
					{
						string icon = jobject.GetStringValue("IconPath");
						if (icon.IsNotEmptyItems())
						{
							Image image = new Image();
							image.Source = new BitmapImage(new Uri(icon));
							button.Source = image;
						}

						// Restores run one after another, and each replaces the edit panel, so
						// after a rebuild the panel shows the last restored item.
						await this.SetupPluginItemAsync(plugin, handler1, jobject);
					}
				}
			}
		}
	}

	/// <summary>
	/// The handler unhooks itself, so the category list is filled only once and grouped by
	/// Catagory.
	/// </summary>
	private async void ChatLLMPage_Loaded(object sender, RoutedEventArgs e)
	{
		this.Loaded -= ChatLLMPage_Loaded;
		this.cvs.Source = CreateItems().GroupBy(c => c.Catagory);
	}

	/// <summary>
	/// Only types in the executing assembly that carry SoftDeckCategoryAttribute are listed.
	/// EditorControl stores the type name that CreateControlInstance later resolves.
	/// </summary>
	public static List<SoftDeckPluginItem> CreateItems()
	{
		List<SoftDeckPluginItem> list = new List<SoftDeckPluginItem>();

		Type[] types = Assembly.GetExecutingAssembly().GetTypes();
		foreach (Type type in types)
		{
			SoftDeckCategoryAttribute cate = type.GetCustomAttribute<SoftDeckCategoryAttribute>();
			if (cate != null)
			{
				string displayName = type.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name;

				SoftDeckPluginItem variable = new SoftDeckPluginItem
				{
					Catagory = cate.Category,
					Name = displayName,
					EditorControl = type.Name,
				};

				list.Add(variable);
			}
		}

		return list;
	}

	private async void ListView_ItemClick(object sender, ItemClickEventArgs e)
	{
		if (e.ClickedItem is dalnefen.Toolkit14.SetttingsGroup.Item)
		{
			_ = this.list.SelectionMode;
		}
	}

	/// <summary>
	/// Waits half a second, then runs the view model's LoadAsync through IOC.RunAtUI.
	/// </summary>
	private async Task tyu()
	{
		await Task.Delay(500);

		IOC.RunAtUI(async () =>
		{
			await this.VM.LoadAsync();
		});
	}
}
