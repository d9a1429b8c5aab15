/*
 * Shows a one-line ticker that, while the control is loaded, swaps in a randomly generated masked
 * phone number with a purchase message. The constructor fills the current line and Loaded starts a
 * cancellable loop. Each pass slides the current text down and the next text in from above, then
 * copies the new text into the current line. Unloaded cancels the loop through the shared token
 * source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// CouponCollectionVIPView.xaml 的交互逻辑
    /// </summary>
    public partial class CouponCollectionVIPView : UserControl
    {
        private readonly Random _random = new Random();
        private CancellationTokenSource _cts;

        public CouponCollectionVIPView()
        {
            this.InitializeComponent();
            CurrentText.Text = Generate();

            this.Loaded += Window_Loaded;
            this.Unloaded += Window_Unloaded;
        }

        // 生成：3位号段 + 掩码 + 4位尾号
        public string Generate()
        {
            string[] prefixes = new string[] {
            "130", "131", "132", "133", "135", "136", "137", "138", "139",
            "150", "151", "152", "153", "155", "156", "157", "158", "159",
            "170", "171", "172", "173", "175", "176", "177", "178",
            "180", "181", "182", "183", "185", "186", "187", "188", "189"
        };

            string prefix = prefixes[_random.Next(prefixes.Length)];
            // Next's upper bound is exclusive, so tail runs from 1000 to 9998 and is always four
            // digits.
            int tail = _random.Next(1000, 9999);

            return $"{prefix}****{tail:D4} 刚刚购买了会员";
        }

        #region 动画与生命周期控制

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A new source is made on every Loaded, so the loop can start again after the control
            // is unloaded and loaded again.
            _cts = new CancellationTokenSource();
            try
            {
                // On Unloaded, the cancelled delay throws OperationCanceledException, which is
                // caught below so the loop ends quietly.
                await RunAutoScrollLoop(_cts.Token);
            }
            catch (OperationCanceledException) { }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            _cts?.Cancel();
            _cts?.Dispose();
        }

        private async Task RunAutoScrollLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Passing the token lets a pending wait end at once on cancel rather than after
                // the full second.
                await Task.Delay(1000, token);
                var nextContent = Generate();
                await StartWaterfallAnimation(nextContent);
            }
        }

        private async Task StartWaterfallAnimation(string newData)
        {
            double height = 50;
            TimeSpan duration = TimeSpan.FromMilliseconds(900);

            NextText.Text = newData;
            // Any held animation must be cleared first; otherwise it would override the local Y
            // set next.
            NextTransform.BeginAnimation(TranslateTransform.YProperty, null);
            NextTransform.Y = -height;

            // 顺滑曲线
            var ease = new QuadraticEase { EasingMode = EasingMode.EaseInOut };

            var moveOut = new DoubleAnimation(height, duration) { EasingFunction = ease };
            var moveIn = new DoubleAnimation(0, duration) { EasingFunction = ease };

            CurrentTransform.BeginAnimation(TranslateTransform.YProperty, moveOut);
            NextTransform.BeginAnimation(TranslateTransform.YProperty, moveIn);

            // This waits out the 900 ms slide, so each pass takes about 1.9 s.
            await Task.Delay(duration);

            // 状态重置
            CurrentTransform.BeginAnimation(TranslateTransform.YProperty, null);
            NextTransform.BeginAnimation(TranslateTransform.YProperty, null);

            // Once the animations are removed, Y shows local values again. The current line then
            // shows the new text at 0, and the next line goes back to -50 for the next pass.
            CurrentText.Text = newData;
            CurrentTransform.Y = 0;
            NextTransform.Y = -height;
        }

        #endregion
    }
}
