/*
 * Drives the audio menu for the shared FFME media element: a channel mode chosen as a code from 0
 * to 4, and a list of the audio streams of the open file. Each MediaOpening resets the channel to
 * default, keeps that open's options and info, lists the audio streams and selects the first.
 * Choosing a channel writes an FFmpeg pan filter into those options, and choosing another stream
 * writes its AudioStream. Either way ChangeMedia reloads the media so the change takes effect.
 * Until a file has opened, OptionsAudio is null and channel choices only show a toast.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Util;
using Unosquare.FFME;
using Unosquare.FFME.Common;

namespace WMMediaPlayer.ViewModel.ToolModel
{
    /// <summary>
    /// One selectable audio stream: the FFME stream to play plus the texts shown for it.
    /// </summary>
    public class AudioTrack
    {
        public StreamInfo stream { get; set; }

        public string Description { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Equal when the runtime types match and the Name strings match; stream and Description
        /// are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            AudioTrack a = (AudioTrack)obj;
            return this.Name == a.Name;
        }

        public override int GetHashCode()
        {
            return this.Description.GetHashCode();
        }
    }

    public class SoundTrackViewModel : ViewModelBase
    {
        /// <summary>
        /// 选择声道
        /// 0: 默认声道
        /// 1: 左声道
        /// 2: 右声道
        /// 3: 混合声道
        /// 4: 立体声
        /// </summary>
        private int _SelectTrack;
        /// <summary>
        /// 选择声道
        /// 0: 默认声道
        /// 1: 左声道
        /// 2: 右声道
        /// 3: 混合声道
        /// 4: 立体声
        /// </summary>
        public int SelectTrack
        {
            get { return _SelectTrack; }
            set
            {
                // Set notifies SelectTrack only when the value changes, but the five flags below
                // are notified on every assignment, so every radio button re-reads its state.
                Set(() => SelectTrack, ref _SelectTrack, value);
                RaisePropertyChanged("DefaultTrack");
                RaisePropertyChanged("LeftTrack");
                RaisePropertyChanged("RightTrack");
                RaisePropertyChanged("MixtureTrack");
                RaisePropertyChanged("StereoscopicTrack");
            }
        }

        /// <summary>
        /// A read-only flag for binding: the empty setter lets a two-way binding write without
        /// effect, so the checked state always comes from SelectTrack.
        /// </summary>
        public bool DefaultTrack
        {
            get => SelectTrack == 0;
            set { }
        }
        public bool LeftTrack
        {
            get => SelectTrack == 1;
            set { }
        }
        public bool RightTrack
        {
            get => SelectTrack == 2;
            set { }
        }
        public bool MixtureTrack
        {
            get => SelectTrack == 3;
            set { }
        }
        public bool StereoscopicTrack
        {
            get => SelectTrack == 4;
            set { }
        }

        public ICommand SelcetTrackCommand { get; set; }

        private MediaElement mediaElement { get; set; }

        private AudioTrack _VideoFormat;

        public AudioTrack VideoFormat
        {
            get { return _VideoFormat; }
            set
            {
                // AudioTrack does not overload !=, so this compares references. The stream is
                // switched and the media reloaded only when a track was already chosen and a
                // different object arrives; the first assignment is only stored.
                if (this._VideoFormat != value && _VideoFormat != null)
                {
                    this._VideoFormat = value;
                    this.RaisePropertyChanged("VideoFormat");
                    if (_VideoFormat == null) { return; }
                    if (OptionsAudio != null)
                    {
                        OptionsAudio.AudioStream = _VideoFormat.stream;
                        AnalysisReportHelper.Report_VideoFilter_Track("视频音轨选择");
                    }
                    mediaElement.ChangeMedia();
                }
                else
                {
                    this._VideoFormat = value;
                    this.RaisePropertyChanged("VideoFormat");
                }
            }
        }

        private MediaOptions OptionsAudio { get; set; }

        private MediaInfo MediaInfoAudio { get; set; }

        public ObservableCollection<AudioTrack> VideoClearnes { get; set; } = new ObservableCollection<AudioTrack>();

        public SoundTrackViewModel()
        {
            this.SelcetTrackCommand = new RelayCommand<string>(SelcetTrackMethod);
            // If the locator gives no media element, no handler is attached and the track list
            // stays empty.
            this.mediaElement = App.Locator.MediaElement;
            //媒体打开时触发
            if (mediaElement != null)
            {
                // Removing before adding keeps this instance's handler attached once.
                mediaElement.MediaOpening -= MediaElement_MediaOpening;
                mediaElement.MediaOpening += MediaElement_MediaOpening;
            }
        }

        public void SelcetTrackMethod(string method)
        {
            if (string.IsNullOrEmpty(method) || OptionsAudio == null)
            {
                ToastView.Show(LanguageHelper.GetValue("Key156"));
                return;
            }
            // method must be numeric. A code outside 0–4 still updates SelectTrack and reloads,
            // but leaves AudioFilter as it was and sends no report.
            SelectTrack = int.Parse(method);
            switch (method)
            {
                case "0":
                    OptionsAudio.AudioFilter = "";
                    break;
                case "1":
                    // FFmpeg pan filter: the left output keeps the left input and the right output
                    // is multiplied by zero, so only the left channel is heard.
                    OptionsAudio.AudioFilter = "pan=stereo|c0=c0|c1=0*c1";
                    break;
                case "2":
                    OptionsAudio.AudioFilter = "pan=stereo|c0=0*c0|c1=c1";
                    break;
                case "3":
                    // Averages both input channels into one mono channel, half of each.
                    OptionsAudio.AudioFilter = "pan=mono|c0=0.5*c0+0.5*c1";
                    break;
                case "4":
                    // Maps front-left and front-right to the two output channels.
                    OptionsAudio.AudioFilter = "pan=stereo|c0=FL|c1=FR";
                    break;
                default:
                    break;
            }
            // MediaOptions take effect when the media reloads.
            mediaElement.ChangeMedia();
            var operateType = GetTrackString(method);
            if (!string.IsNullOrEmpty(operateType))
            {
                AnalysisReportHelper.Report_VideoFilter_Track("视频声道-" + operateType);
            }
        }

        private string GetTrackString(string method)
        {
            switch (method)
            {
                case "0":
                    return "默认";
                case "1":
                    return "左声道";
                case "2":
                    return "右声道";
                case "3":
                    return "混合声道";
                case "4":
                    return "立体声";
            }
            // Unknown codes give an empty string, which suppresses the report in
            // SelcetTrackMethod.
            return string.Empty;
        }

        /// <summary>
        /// 如果当前没有播放视频，那么应该重置画质管理的页面效果
        /// </summary>
        public void ResetDataMethod()
        {
            // Only resets the selection shown by the flags; AudioFilter is not touched here.
            SelectTrack = 0;
        }

        private void MediaElement_MediaOpening(object sender, MediaOpeningEventArgs e)
        {
            //初始化当前页面数据
            ResetDataMethod();
            OptionsAudio = e.Options;
            MediaInfoAudio = e.Info;
            try
            {
                // Audio streams are picked out on the raising thread, and the bound collection is
                // then changed on the UI dispatcher.
                List<StreamInfo> Audios = MediaInfoAudio.Streams.Values.Where(s => s.CodecType == FFmpeg.AutoGen.AVMediaType.AVMEDIA_TYPE_AUDIO).ToList();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    VideoClearnes.Clear();
                    if (Audios != null && Audios.Count > 0)
                    {
                        for (int i = 0; i < Audios.Count; i++)
                        {
                            // Example: the third audio stream gets Description "10003" and Name
                            // "内置音轨3".
                            VideoClearnes.Add(new AudioTrack() { Description = $"1000{i + 1}", stream = Audios[i], Name = $"内置音轨{i + 1}" });
                        }
                    }
                    if (VideoClearnes.Count > 0)
                    {
                        // Entries are new objects on each open. So if a track was chosen before,
                        // this passes the setter's reference check, writes AudioStream and
                        // reloads.
                        VideoFormat = VideoClearnes[0];
                    }
                });
            }
            catch { }
        }
    }
}
