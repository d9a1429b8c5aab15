/*
 * Drives a countdown dialog that runs to 23:59:59 today. Once Loaded fires, a Render-priority
 * DispatcherTimer ticking every 41 ms recomputes the time left and splits it into four bound
 * strings. Closing stops the timer. When the button passes "1", it also sets Result to true before
 * invoking CloseAction, which the dialog host supplies through IDialogResultable<bool>.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;
using System.Windows;
using System.Windows.Threading;
namespace WMMediaPlayer.Pay.ViewModel
{
    public class DiscountsViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// 41 ms gives about 24 updates a second, so the three-digit millisecond field visibly
        /// changes. The field is public, so other code can also stop the timer.
        /// </summary>
        public DispatcherTimer _dispatcherTimer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(41) };
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand<string> CloseCommand { get; set; }
        /// <summary>
        /// The four fields start as zero strings, which are shown until the first tick replaces
        /// them.
        /// </summary>
        private string _firstNum = "00";
        public string FirstNum
        {
            get { return _firstNum; }
            set
            {
                if (_firstNum != value)
                {
                    _firstNum = value;
                    RaisePropertyChanged("FirstNum");
                }

            }
        }
        private string _secondNum = "00";
        public string SecondNum
        {
            get { return _secondNum; }
            set
            {
                if (_secondNum != value)
                {
                    _secondNum = value;
                    RaisePropertyChanged("SecondNum");
                }
            }
        }
        private string _thirdNum = "00";
        public string ThirdNum
        {
            get { return _thirdNum; }
            set
            {
                if (_thirdNum != value)
                {
                    _thirdNum = value;
                    RaisePropertyChanged("ThirdNum");
                }
            }
        }
        private string _fourthNum = "000";
        public string FourthNum
        {
            get { return _fourthNum; }
            set
            {
                if (_fourthNum != value)
                {
                    _fourthNum = value;
                    RaisePropertyChanged("FourthNum");
                }
            }
        }
        public void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            CaculateTime();
        }
        private void CaculateTime()
        {
            // The target is today's 23:59:59, so from any moment before it the span is less than
            // one day.
            DateTime time = DateTime.Today.Add(new TimeSpan(23, 59, 59));
            // 得到当前时间
            DateTime nowTime = DateTime.Now;

            //获取时间差
            TimeSpan dateSpan = (time - nowTime);

            //对时间空间赋值 
            int day = dateSpan.Days;
            int hour = dateSpan.Hours;
            int minute = dateSpan.Minutes;
            int second = dateSpan.Seconds;
            int milliseconds = dateSpan.Milliseconds;
            // Because the span is under a day, this is the branch taken, showing hours, minutes,
            // seconds and milliseconds. For example, at 20:30:15.250 the span is 3:29:43.750,
            // giving "03", "29", "43" and "750".
            if (day < 2)
            {
                hour += day * 24;
                FirstNum = string.Format("{0:D2}", hour);
                SecondNum = string.Format("{0:D2}", minute);
                ThirdNum = string.Format("{0:D2}", second);
                FourthNum = string.Format("{0:D3}", milliseconds);
            }
            else
            {
                // This day-based layout applies to spans of two days or more, and it cuts the last
                // field to two digits.
                FirstNum = string.Format("{0:D2}", day);
                SecondNum = string.Format("{0:D2}", hour);
                ThirdNum = string.Format("{0:D2}", minute);
                FourthNum = string.Format("{0:D2}", second);
            }

        }

        public DiscountsViewModel()
        {
            LoadedCommand = new RelayCommand(LoadedMethod);
            CloseCommand = new RelayCommand<string>(CloseMethod);
        }

        /// <summary>
        /// Reports that the dialog opened, then starts the countdown; the timer stays idle until
        /// this runs.
        /// </summary>
        private void LoadedMethod()
        {
            AnalysisReport.AnalysisReportHelper.Report_OtherOperations("弹出优惠券窗口");
            _dispatcherTimer.Tick += DispatcherTimer_Tick;
            _dispatcherTimer?.Start();
        }
        /// <summary>
        /// Any value other than "1" leaves Result as it was, false by default, so the dialog then
        /// closes with Result false.
        /// </summary>
        private void CloseMethod(string IsOpen)
        {
            _dispatcherTimer?.Stop();
            if (IsOpen == "1")
            {
                Result = true;
                AnalysisReport.AnalysisReportHelper.Report_OtherOperations("优惠券-立即领取");
            }
            CloseAction?.Invoke();
        }
    }
}
