/*
 * Draws an analog UTC clock by turning three hand rotations to times the view model raises through
 * ClockUpdated. The page subscribes once loading finishes, and on unload it detaches and stops the
 * view model's timer.
 */
using CommunityToolkit.WinUI.UI;
using Microsoft.Extensions.Logging;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Text;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using System;
using Windows.System;
using Windows.UI.Popups;

namespace WhisperUI {
    public sealed partial class UTCNowPage : Microsoft.UI.Xaml.Controls.Page {
        public UTCNowPageViewModel VM = IOC.Container.GetInstance<UTCNowPageViewModel>();

        public UTCNowPage() {
            this.InitializeComponent();

            this.Loaded += UTCNowPage_Loaded;
            this.Unloaded += UTCNowPage_Unloaded;
        }

        private async void UTCNowPage_Loaded(object sender, RoutedEventArgs e) {
            // The handler is attached only after LoadAsync completes, so no update reaches the
            // hands before the view model has loaded.
            await this.VM.LoadAsync();

            this.VM.ClockUpdated += UpdateClockHands; // 链接事件（UI层订阅ViewModel数据）
            // Draws the current time at once instead of waiting for the first event.
            this.UpdateClockHands(DateTime.UtcNow);
        }

        private void UTCNowPage_Unloaded(object sender, RoutedEventArgs e) {
            this.VM.ClockUpdated -= UpdateClockHands; // 解除事件链接
            this.VM.StopTimer();
        }

        private void UpdateClockHands(DateTime utcTime) {
            var secondAngle = (utcTime.Second) * 6;
            var minuteAngle = (utcTime.Minute * 6) + (utcTime.Second * 0.1);
            // The hour hand moves 30 degrees per hour plus half a degree per minute, so 15:30
            // gives 3*30 + 15 = 105 degrees.
            var hourAngle = ((utcTime.Hour % 12) * 30) + (utcTime.Minute * 0.5);
            this.SecondHandRotation.Angle = secondAngle;
            this.MinuteHandRotation.Angle = minuteAngle;
            this.HourHandRotation.Angle = hourAngle;
        }
    }
}
