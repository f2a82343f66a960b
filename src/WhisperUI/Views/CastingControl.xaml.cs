/*
 * When the control loads, it fetches a device code off the UI thread and stores it in global
 * settings. If the code is non-empty and remote control is allowed, it shows the code and then
 * tries to start a device tunnel.
 */
namespace WhisperUI;

using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;


public sealed partial class CastingControl : UserControl
{
    public NewHomePageViewModel VM = IOC.Container.GetInstance<NewHomePageViewModel>();
    public CastingControl()
    {
        InitializeComponent();
        Loaded += CastingControl_Loaded;
    }
    private void CastingControl_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        // The Loaded handler returns without waiting for this background work.
        Task.Run(async () =>
        {
            var code = AppGlobalSettings.DeviceCode = await VM.GetCodeAsync();

            if (code.IsNotEmptyItems() && AppGlobalSettings.AllowRemoteControl)
            {
                // The work runs on a thread-pool thread, so the controls are updated through the
                // UI-thread dispatcher.
                IOC.RunAtUI(() =>
                {
                    DeviceCodeUI.Text = code;
                    DeviceCodeUI.Visibility = Visibility.Visible;
                });

                await VM.TryStartDeviceTunnelAsync();
            }
        });
    }
}
