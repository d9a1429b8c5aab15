/*
 * Drives the picture menu for an FFME media element: brightness, contrast and saturation sliders,
 * quarter-turn rotation, and a display ratio. Colour and rotation become one FFmpeg VideoFilter
 * string, rotation first, then an eq filter. Each change writes the string into the Options
 * captured at the last MediaOpening and reloads with ChangeMedia. The ratio filters nothing; it
 * resizes the player control on the main page and sets the element's stretch. It needs the loaded
 * command to have supplied that page. Each MediaOpening resets all of this state.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.View;
using Unosquare.FFME;
using Unosquare.FFME.Common;

namespace WMMediaPlayer.ViewModel.VideoFilterModel
{
    public class VideoAdjustViewModel : ViewModelBase
    {
        /// <summary>
        /// 亮度单位
        /// </summary>
        private const string Luminance = "brightness";
        /// <summary>
        /// 对比度单位
        /// </summary>
        private const string Contrast = "contrast";
        /// <summary>
        /// 饱和度单位
        /// </summary>
        private const string Saturability = "saturation";

        /// <summary>
        /// media must be non-null. Hooking MediaOpening here makes Options available once a file
        /// opens, and removing the handler first keeps it attached once.
        /// </summary>
        public VideoAdjustViewModel(MediaElement media)
        {
            LoadedCommand = new RelayCommand(LadedMethod);
            mediaElement = media;
            mediaElement.MediaOpening -= MediaElement_MediaOpening; ;
            mediaElement.MediaOpening += MediaElement_MediaOpening;
            RotateCommand = new RelayCommand<string>(RotateMethod);
            ScalingCommand = new RelayCommand<string>(ScalingMethod);
            ResetColorCommand = new RelayCommand(ResetColorMethod);
            LuminanceSliderCommand = new RelayCommand(LuminanceSliderMethod);
            ContrastSliderCommand = new RelayCommand(ContrastSliderMethod);
            SaturabilitySliderCommand = new RelayCommand(SaturabilitySliderMethod);
            DimensionScaleCommand = new RelayCommand<string>(DimensionScaleMethod);
        }

        /// <summary>
        /// 视频宽高比
        /// </summary>
        private int _Proportion;
        /// <summary>
        /// 视频宽高比
        /// </summary>
        public int Proportion
        {
            get { return _Proportion; }
            set
            {
                // Codes: 0 default, 1 gives 4:3, 2 gives 16:9, 3 BespreadRatio. The four flags are
                // notified on every assignment so each radio button refreshes.
                Set(() => Proportion, ref _Proportion, value);
                RaisePropertyChanged("DefaultRatio");
                RaisePropertyChanged("FourToThreeRatio");
                RaisePropertyChanged("SixteenToNineRatio");
                RaisePropertyChanged("BespreadRatio");
            }
        }

        public bool DefaultRatio
        {
            // A read-only radio flag; the empty setter lets a two-way binding write without
            // effect.
            get => Proportion == 0;
            set { }
        }

        public bool FourToThreeRatio
        {
            get => Proportion == 1;
            set { }
        }

        public bool SixteenToNineRatio
        {
            get => Proportion == 2;
            set { }
        }

        public bool BespreadRatio
        {
            get => Proportion == 3;
            set { }
        }
        /// <summary>
        /// 亮度
        /// </summary>
        private double _luminance = 0;
        /// <summary>
        /// 亮度
        /// </summary>
        public double LuminanceValue
        {
            get { return _luminance; }
            // Default 0; passed to the eq filter unchanged.
            set { Set(() => LuminanceValue, ref _luminance, value); }
        }
        /// <summary>
        /// 对比度
        /// </summary>
        private double _Contrast = 100;
        /// <summary>
        /// 对比度
        /// </summary>
        public double ContrastValue
        {
            get { return _Contrast; }
            // Stored as a percentage; the eq filter gets it divided by 100, so the default 100
            // means 1.0.
            set { Set(() => ContrastValue, ref _Contrast, value); }

        }
        /// <summary>
        /// 饱和度
        /// </summary>
        private double _saturability = 100;
        /// <summary>
        /// 饱和度
        /// </summary>
        public double SaturabilityValue
        {
            get { return _saturability; }
            // Same scale as contrast: 100 means 1.0 in the eq filter.
            set { Set(() => SaturabilityValue, ref _saturability, value); }
        }

        private MediaElement mediaElement { get; set; }

        private MediaOptions Options { get; set; }

        public ICommand LoadedCommand { get; set; }

        public ICommand RotateCommand { get; set; }

        public ICommand ScalingCommand { get; set; }

        public ICommand ResetColorCommand { get; set; }

        public ICommand LuminanceSliderCommand { get; set; }

        public ICommand ContrastSliderCommand { get; set; }

        public ICommand SaturabilitySliderCommand { get; set; }

        public ICommand DimensionScaleCommand { get; set; }

        public void ResetDataMethod()
        {
            ResetMethod();
            // The media element and the player control are changed on the UI dispatcher. NaN width
            // and height let the player size itself again, and AngleType is cleared without a
            // reload.
            Application.Current.Dispatcher.Invoke(() =>
            {
                mediaElement.Stretch = System.Windows.Media.Stretch.Uniform;
                Proportion = 0;
                AngleType = 0;
                if (mainPage != null)
                {
                    mainPage.player.Height = double.NaN;
                    mainPage.player.Width = double.NaN;
                }
            });
        }

        public void ResetMethod()
        {
            LuminanceValue = 0;
            ContrastValue = 100;
            SaturabilityValue = 100;
        }

        /// <summary>
        /// Set only by the loaded command; SetViedioSize and ResetDataMethod depend on it.
        /// </summary>
        private MainPage mainPage { get; set; } = null;
        /// <summary>
        /// 加载事件
        /// </summary>
        private void LadedMethod()
        {
            // Takes the main page from MainPageViewModel's _window and re-subscribes to its
            // SizeChanged, so resizing re-applies a fixed ratio.
            var vm = ServiceLocator.Current.GetInstance<MainPageViewModel>();
            mainPage = vm._window as MainPage;
            mainPage.SizeChanged -= _window_SizeChanged;
            mainPage.SizeChanged += _window_SizeChanged;
        }

        private void _window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Default and Bespread ratios leave the player sized automatically, so only 4:3 and
            // 16:9 are recomputed on resize.
            if (BespreadRatio || DefaultRatio) { return; };
            SetViedioSize();
        }

        private async Task<string> IsOperateAngleType()
        {
            if (AngleType != 0)
            {
                // Returns the transpose chain when rotated, otherwise an empty string.
                return await SetOptionsTranspose();
            }
            return string.Empty;
        }

        private bool IsOperateSlider()
        {
            //判断是否为原始数据
            var luminance = Math.Round(LuminanceValue, 3);
            var contrast = Math.Round(ContrastValue, 3);
            var saturability = Math.Round(SaturabilityValue, 3);
            // True when, after rounding to three places, all colour values are still at their
            // defaults: brightness 0–0.005, and contrast and saturation 100–100.5.
            if (luminance >= 0 && luminance <= 0.005 && contrast >= 100.0 && contrast <= 100.5 && saturability >= 100.0 && saturability <= 100.5)
            {
                return true;
            }
            return false;
        }

        private async void SaturabilitySliderMethod()
        {
            // Each slider rebuilds the whole filter, rotation first, then the colour part. Nothing
            // happens before media has opened, because JointFfmpegMethod then returns empty.
            var filter = JointFfmpegMethod();
            if (!string.IsNullOrEmpty(filter))
            {
                var angle = await IsOperateAngleType();
                if (!string.IsNullOrEmpty(angle))
                {
                    filter = $"{angle},{filter}";
                }
                Options.VideoFilter = filter;
                await mediaElement.ChangeMedia();
                AnalysisReportHelper.Report_VideoFilter_Frames("饱和度");
            }
        }

        private async void ContrastSliderMethod()
        {
            var filter = JointFfmpegMethod();
            if (!string.IsNullOrEmpty(filter))
            {
                var angle = await IsOperateAngleType();
                if (!string.IsNullOrEmpty(angle))
                {
                    filter = $"{angle},{filter}";
                }
                Options.VideoFilter = filter;
                await mediaElement.ChangeMedia();
                AnalysisReportHelper.Report_VideoFilter_Frames("对比度");
            }
        }

        private async void LuminanceSliderMethod()
        {
            var filter = JointFfmpegMethod();
            if (!string.IsNullOrEmpty(filter))
            {
                var angle = await IsOperateAngleType();
                if (!string.IsNullOrEmpty(angle))
                {
                    filter = $"{angle},{filter}";
                }
                Options.VideoFilter = filter;
                await mediaElement.ChangeMedia();
                AnalysisReportHelper.Report_VideoFilter_Frames("亮度");
            }
        }

        private string JointFfmpegMethod()
        {
            // Example: brightness 0.2, contrast 150 and saturation 100 give
            // "eq=brightness=0.200:contrast=1.500". With all defaults the result is "eq=" with no
            // options.
            if (Options == null) { return string.Empty; }
            var filter = $"eq=";
            if (LuminanceValue != 0)
            {
                filter += $"brightness={LuminanceValue.ToString("f3")}:";
            }
            if (ContrastValue != 100)
            {
                filter += $"contrast={(ContrastValue / 100).ToString("f3")}:";
            }
            if (SaturabilityValue != 100)
            {
                filter += $"saturation={(SaturabilityValue / 100).ToString("f3")}:";
            }
            // Drops the colon left after the last option.
            filter = filter.Trim(':');
            return filter;
        }

        private async void ResetColorMethod()
        {
            // Colour values reset even with no media open. With media open, only the rotation
            // chain is kept, and the media reloads.
            ResetMethod();
            if (Options == null) { return; }
            var angle = await IsOperateAngleType();
            if (!string.IsNullOrEmpty(angle))
            {
                Options.VideoFilter = angle ?? "";
            }
            else
            {
                Options.VideoFilter = "";
            }
            await mediaElement.ChangeMedia();
        }

        /// <summary>
        /// 旋转角度类型
        /// </summary>
        private int AngleType { get; set; }

        private void ScalingMethod(string obj)
        {
            if (string.IsNullOrEmpty(obj)) { return; }
            // obj must be numeric; only the ratio state changes here, and the player is not
            // resized.
            Proportion = int.Parse(obj);
        }

        private async void RotateMethod(string obj)
        {
            // 1 turns clockwise and 2 counterclockwise; 3 undoes rotation, and only when there is
            // one.
            switch (obj)
            {
                case "1":
                    ClockwiseRotation();
                    break;
                case "2":
                    Contrarotate();
                    break;
                case "3":
                    if (AngleType != 0)
                    {
                        await SetOptionsTranspose(0);
                    }
                    break;
            }
        }

        /// <summary>
        /// 顺时针旋转
        /// </summary>
        private async void ClockwiseRotation()
        {
            if (Options == null) { return; }
            // AngleType counts clockwise quarter turns from 0 to 3 and wraps from 3 back to 0.
            if (AngleType == 3)
            {
                AngleType = 0;
            }
            else
            {
                AngleType++;
            }
            var filter = JointFfmpegMethod();
            var angle = await SetOptionsTranspose();
            // With colours at default, the filter is only the transpose chain; at AngleType 0 that
            // is empty, which clears every video filter.
            if (!IsOperateSlider())
            {
                filter = string.IsNullOrEmpty(angle) ? filter : $"{angle},{filter}";
            }
            else
            {
                filter = angle;
            }
            Options.VideoFilter = filter;
            await mediaElement.ChangeMedia();
            AnalysisReportHelper.Report_VideoFilter_Frames("顺时针旋转");
        }

        private async Task<string> SetOptionsTranspose(int type = -1)
        {
            // Any argument other than -1 resets: AngleType 4 reloads with only the colour filter
            // and then returns to 0. Otherwise the result is AngleType copies of transpose=1, each
            // a 90° clockwise turn in FFmpeg, so 2 gives 180°.
            if (type != -1)
            {
                AngleType = 4;
            }
            var filter = JointFfmpegMethod();
            switch (AngleType)
            {
                case 0:
                    return "";
                case 1:
                    return "transpose=1";
                case 2:
                    return "transpose=1,transpose=1";
                case 3:
                    return "transpose=1,transpose=1,transpose=1";
                case 4:
                    Options.VideoFilter = "";
                    if (!string.IsNullOrEmpty(filter))
                    {
                        Options.VideoFilter = filter;
                    }
                    await mediaElement.ChangeMedia();
                    AngleType = 0;
                    break;
            }
            return "";
        }

        /// <summary>
        /// 逆时针旋转
        /// </summary>
        private async void Contrarotate()
        {
            if (Options == null) { return; }
            if (AngleType == 0)
            {
                // Counterclockwise is expressed in clockwise turns: from 0 this goes to 3, three
                // clockwise quarter turns.
                AngleType = 3;
            }
            else
            {
                AngleType--;
            }
            var filter = JointFfmpegMethod();
            var angle = await SetOptionsTranspose();
            if (!IsOperateSlider())
            {
                filter = string.IsNullOrEmpty(angle) ? filter : $"{angle},{filter}";
            }
            else
            {
                filter = angle;
            }
            Options.VideoFilter = filter;
            await mediaElement.ChangeMedia();
            AnalysisReportHelper.Report_VideoFilter_Frames("逆时针旋转");
        }

        private void DimensionScaleMethod(string obj)
        {
            // Choosing the current ratio again does nothing: no resize and no report.
            if (Proportion == int.Parse(obj))
            {
                return;
            }
            Proportion = int.Parse(obj);
            SetViedioSize();
            AnalysisReportHelper.Report_VideoFilter_Frames($"视频比例-{Proportion}");
        }

        /// <summary>
        /// 根据视频比例设置视频大小
        /// </summary>
        private void SetViedioSize()
        {
            // Fits the ratio to the border height first. With 16:9, a height of 540 gives width
            // 960; if that exceeds the page width, the height comes from the border width instead,
            // so 800 gives 450. For codes 0 and 3 the width is NaN, the comparison is false, and
            // both sizes become NaN.
            var width = CalculateWidthMethod(mainPage.playBorder.ActualHeight, Proportion);
            if (width > mainPage.ActualWidth)
            {
                var height = CalculateHeightMethod(mainPage.playBorder.ActualWidth, Proportion);
                mainPage.player.Height = height;
                mainPage.player.Width = double.NaN;
                return;
            }
            mainPage.player.Width = width;
            mainPage.player.Height = double.NaN;
        }

        private double CalculateHeightMethod(double width, int aspectRatio)
        {
            // Also sets the stretch: Uniform for the default ratio and Fill for the others, so the
            // picture fills the computed box.
            switch (aspectRatio)
            {
                case 0:
                    mediaElement.Stretch = Stretch.Uniform;
                    return double.NaN;
                case 1:
                    mediaElement.Stretch = Stretch.Fill;
                    return width * 3 / 4;
                case 2:
                    mediaElement.Stretch = Stretch.Fill;
                    return width * 9 / 16;
                case 3:
                    mediaElement.Stretch = Stretch.Fill;
                    return double.NaN;
            }
            return double.NaN;
        }

        private double CalculateWidthMethod(double height, int aspectRatio)
        {
            // Same codes and stretch rule as CalculateHeightMethod, with the ratio inverted to get
            // a width.
            switch (aspectRatio)
            {
                case 0:
                    mediaElement.Stretch = Stretch.Uniform;
                    return double.NaN;
                case 1:
                    mediaElement.Stretch = Stretch.Fill;
                    return height * 4 / 3;
                case 2:
                    mediaElement.Stretch = Stretch.Fill;
                    return height * 16 / 9;
                case 3:
                    mediaElement.Stretch = Stretch.Fill;
                    return double.NaN;
            }
            return double.NaN;
        }

        private void MediaElement_MediaOpening(object sender, MediaOpeningEventArgs e)
        {
            //初始化当前页面数据
            ResetDataMethod();
            Options = e.Options;
        }
    }
}
