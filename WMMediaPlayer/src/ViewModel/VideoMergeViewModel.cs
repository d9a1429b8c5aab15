/*
 * Merges several video clips, and optionally audio tracks, into one file by building an FFmpeg
 * command and running it in the background, while keeping a preview player on one clip. Files are
 * probed as they are added: a placeholder entry appears first and is replaced by the probed
 * details, or removed if the file is not valid media. LoadedMethod fills the output options once,
 * and VideoMergeConvert relies on them being set. The preview element, the two clip lists and
 * SelectedVideoInfo are shared by every method. During a merge, SelectedVideoInfo holds the
 * running job, and the close handler and the status callback act on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OutPutCode = FormatFactoryModel.ClassEntity.AudioOutPutCode;
using FFmpegTool;
using HandyControl.Controls;
using HandyControl.Tools;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using Unosquare.FFME;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using WMMediaPlayer.Control;
using WMMediaPlayer.View.Transition;
using FormatFactoryModel;
using FFMpegCore;
using WMMediaPlayer.AnalysisReport;

namespace WMMediaPlayer.ViewModel
{
    public class VideoMergeViewModel : VideoViewModelBase
    {
        /// <summary>
        /// Backing field for MediaElement; the methods below dispose and replace it rather than
        /// reopening the same instance.
        /// </summary>
        private Unosquare.FFME.MediaElement media;

        private FormatFactoryModel.ClassEntity.AudioOutPutCode outPutCode;
        private OutPutCode _CompressProportion;
        private AudioDecodeFormatType _Resolution;

        /// <summary>
        /// Most clips AddFileMethon accepts before it refuses to go on; the same number is shown in
        /// the refusal message.
        /// </summary>
        private const int VideoConutNum = 5;
        private const int AudioConutNum = 3;

        /// <summary>
        /// Public backing store for SelectedVideoInfo; assigning it directly skips the change
        /// notification that the wrapping property raises.
        /// </summary>
        public MediaInfo _SelectedVideoInfo { get; set; }


        public MediaInfo SelectedVideoInfo
        {
            get
            {
                return _SelectedVideoInfo;
            }
            set
            {
                // Any assignment raises the notification, even when the same item is set again.
                _SelectedVideoInfo = value;
                RaisePropertyChanged("SelectedVideoInfo");
            }
        }

        /// <summary>
        /// 视频源
    ///</summary>
        public Unosquare.FFME.MediaElement MediaElement
        {
            get
            {
                return media;
            }
            // IsOpening and IsMediaElementNULL are computed from this element, so they are raised
            // here; bindings on them would not update otherwise.
            set
            {
                media = value;
                RaisePropertyChanged("MediaElement");
                RaisePropertyChanged("IsOpening");
                RaisePropertyChanged("IsMediaElementNULL");
            }
        }

        /// <summary>
        /// Order matters: the first entry is the preview fallback, and it also supplies the output
        /// file name and default dimensions for a merge.
        /// </summary>
        public ObservableCollection<MediaInfo> VideoInfos { get; set; } = new ObservableCollection<MediaInfo>();

        /// <summary>
        /// Audio tracks to lay over the merged video; each entry carries only its source path.
        /// </summary>
        public ObservableCollection<MediaInfo> AudioInfos { get; set; } = new ObservableCollection<MediaInfo>();

        public OutPutCode OutPutCode
        {
            get { return outPutCode; }
            // IsOutPutCode depends on this value, so both notifications are raised together.
            set
            {
                outPutCode = value;
                RaisePropertyChanged("OutPutCode");
                RaisePropertyChanged("IsOutPutCode");
            }
        }
        public OutPutCode CompressProportion
        {
            get
            {
                return _CompressProportion;
            }
            set
            {
                _CompressProportion = value;

                RaisePropertyChanged("CompressProportion");
            }
        }

        public AudioDecodeFormatType Resolution
        {
            get
            {
                return _Resolution;
            }
            set
            {
                _Resolution = value;

                RaisePropertyChanged("Resolution");
            }
        }

        public ObservableCollection<OutPutCode> OutputList { get; set; } = new ObservableCollection<OutPutCode>();


        /// <summary>
        /// True when a preview element exists, whether or not it has opened a file.
        /// </summary>
        public bool IsMediaElementNULL
        {
            get
            {
                return MediaElement != null;
            }
        }

        public bool IsOpening
        {
            get
            {
                return MediaElement != null && MediaElement.IsOpening;
            }
        }

        /// <summary>
        /// Computed from the collection's count, so callers that change AudioInfos raise its
        /// notification by hand.
        /// </summary>
        public bool IsAudioInfosCount
        {
            get
            {
                return AudioInfos.Count > 0;
            }
        }

        public bool IsOutPutCode
        {
            get
            {
                // The && is evaluated before the conditional, so this is true only when an option
                // exists and its Name is "2". In VideoMergeConvert, that option enables the
                // compression and resolution choices.
                return OutPutCode != null && OutPutCode.Name == "2" ? true : false;
            }
        }

        public ICommand RemoveVideoItemCommand { get; set; }

        public ICommand RemoveAudioItemCommand { get; set; }

        public ICommand SelectionChangeCommand { get; set; }


        /// <summary>
        /// ConvertCommand, LoadedCommand and TipCloseCommand are inherited command properties; this
        /// constructor binds them to this view model's handlers.
        /// </summary>
        public VideoMergeViewModel()
        {
            RemoveVideoItemCommand = new RelayCommand<MediaInfo>(RemoveVideoItemMethod);
            RemoveAudioItemCommand = new RelayCommand<MediaInfo>(RemoveAudioItemMethod);
            ConvertCommand = new RelayCommand(VideoMergeConvert);
            LoadedCommand = new RelayCommand(LoadedMethod);
            TipCloseCommand = new RelayCommand(TipCloseMethod);
            SelectionChangeCommand = new RelayCommand(SelectionChangeMethod);
        }

        /// <summary>
        /// Set at the end of the first LoadedMethod call so that reloading the view does not add
        /// the output options again.
        /// </summary>
        private bool Loaded
        {
            get; set;
        }

        /// <summary>
        /// The preview is rebuilt rather than reused: the old element is disposed, and setting null
        /// first raises the dependent flags before the new element appears. It opens the selected
        /// clip if there is one, otherwise the first clip, and with neither it leaves an empty
        /// element.
        /// </summary>
        private async void SetVideoData()
        {
            MediaElement?.Dispose();
            MediaElement = null;
            MediaElement = new Unosquare.FFME.MediaElement();
            if (SelectedVideoInfo != null)
            {
                await MediaElement.Open(new Uri(SelectedVideoInfo.FileSourcePath));
            }
            else if (VideoInfos.Count>0)
            {
                await MediaElement.Open(new Uri(VideoInfos[0].FileSourcePath));
            }
        }

        /// <summary>
        /// A later load only rebuilds the preview, because the options and defaults from the first
        /// load are still in place.
        /// </summary>
        public void LoadedMethod()
        {
            if (Loaded)
            {
                SetVideoData();
                return;
            }

            OutputList.Add(new OutPutCode
            {
                Description = GetXamlResources.GetXamlString("Key86"),
                Name = "1"
            });
            OutputList.Add(new OutPutCode
            {
                Description = GetXamlResources.GetXamlString("Key87"),
                Name = "2"
            });
            // Defaults are the first output option, the third compression proportion and the first
            // frame rate entry; Proportions must hold at least three items or this line throws.
            OutPutCode = OutputList[0];
            CompressProportion = Proportions[2];
            Resolution = VideoFrameRates[0];
            Loaded = true;
        }



        /// <summary>
        /// The old element is disposed here, but the new one is created inside dispatcher work
        /// queued from a pool thread. The try covers only the steps before that work, and
        /// SelectedVideoInfo is read again when the work runs.
        /// </summary>
        private void SelectionChangeMethod()
        {
            try
            {
                if (SelectedVideoInfo == null)
                {
                    return;
                }
                if (MediaElement != null)
                {
                    MediaElement.Dispose();
                }
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MediaElement = new Unosquare.FFME.MediaElement();
                        MediaElement.Open(new Uri(SelectedVideoInfo.FileSourcePath));
                    });
                });
            }
            catch (Exception)
            {
               
            }
        }

        public override async void AddFileMethon()
        {
            try
            {
                // The limit is checked before base.AddFileMethon runs. With five clips listed, the
                // message shows the count and nothing is added.
                if (VideoInfos.Count >= VideoConutNum)
                {
                    await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(dialog =>
                    {
                        dialog.TextTip = $"{GetXamlResources.GetXamlString("Key103")}，{GetXamlResources.GetXamlString("Key104")}【{VideoConutNum}】{GetXamlResources.GetXamlString("Key105")}{GetXamlResources.GetXamlString("Key106")}";
                    }).GetResultAsync<bool>();
                    return;
                }

                base.AddFileMethon();
            }
            catch (Exception)
            {
            }
        }

        public override void AddAudioFileMethon()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = $"{Application.Current.Resources["mVideoConvert"]}{Mp3String}";
                // With multiselect off, FileNames holds at most one path, so the loop adds one
                // entry.
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == true)
                {
                    foreach (var item in openFileDialog.FileNames)
                    {
                        MediaInfo mediaInfo = new MediaInfo();
                        mediaInfo.FileSourcePath = item;
                        // Only the source path is set; no probing happens for audio files.
                        AudioInfos.Add(mediaInfo);
                    }
                    RaisePropertyChanged("AudioInfos");
                    RaisePropertyChanged("IsAudioInfosCount");
                }
            }
            catch (Exception)
            {
            }
        }
        public override void AddFileWithVideoInfo(string fileName)
        {
            MediaInfo mediaInfo = null;
            try
            {
                // The placeholder keeps the file visible in the list while the slower probe runs;
                // list changes are marshalled to the UI thread through the dispatcher.
                FileInfo file = new FileInfo(fileName);
                if (file.Exists)
                {
                    mediaInfo = new MediaInfo();
                    mediaInfo.FileName = file.Name;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        VideoInfos.Add(mediaInfo);
                    });

                    var ret = FFmpegHelper.GetVideoMsg(fileName);
                    // With no audio streams reported, one default entry is supplied and selected,
                    // so the item always has an audio format to show.
                    if (ret.ListAudioDecodeFormat == null || ret.ListAudioDecodeFormat.Count == 0)
                    {
                        ret.ListAudioDecodeFormat = new List<AudioDecodeFormatType>()
                        {
                             new AudioDecodeFormatType() {TypeName = GetXamlResources.GetXamlString("Key8")}
                        };
                        ret._AudioDecodeFormatType = ret.ListAudioDecodeFormat[0];
                    }
                    if (ret.IsValidMediaFile)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ret.PreviewImg = BitmapTool.ToBitmapImage(ret.Preview);
                            // The probed item is appended and the placeholder removed, so list
                            // order follows probe completion. Example: with [A, placeholder B,
                            // placeholder C], if C finishes first the list becomes [A, placeholder
                            // B, C], and B lands after C.
                            VideoInfos.Add(ret);
                            VideoInfos.Remove(mediaInfo);
                            // Only the first valid clip to arrive opens the preview. Later clips
                            // leave it unchanged. The first list entry may still be another
                            // file's placeholder, so this clip's own path is opened.
                            if (MediaElement == null)
                            {
                                MediaElement = new Unosquare.FFME.MediaElement();
                                MediaElement.Open(new Uri(ret.FileSourcePath));
                            }
                        });
                    }
                    else
                    {
                        // An invalid file's placeholder is removed and its name is shown in the
                        // message.
                        Application.Current.Dispatcher.Invoke((async () =>
                        {
                            VideoInfos.Remove(mediaInfo);
                            await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                            {
                                v.TextTip = GetXamlResources.GetXamlString("Key9") + ret.FileName + GetXamlResources.GetXamlString("Key10");
                            }).GetResultAsync<bool>();
                        }));
                    }
                }
            }
            catch (Exception)
            {
                // If the FileInfo step threw, mediaInfo is still null; removing null finds no
                // item, and only the message appears.
                Application.Current.Dispatcher.Invoke((async () =>
                {
                    VideoInfos.Remove(mediaInfo);
                    await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                    {
                        v.TextTip = GetXamlResources.GetXamlString("Key11");
                    }).GetResultAsync<bool>();
                }));
            }
        }




        /// <summary>
        /// After a removal, the preview always moves to the first remaining clip, even if a
        /// different clip was being previewed. With no clips left, it stays null. If no preview
        /// existed, none is created.
        /// </summary>
        private async void RemoveVideoItemMethod(MediaInfo item)
        {
            try
            {
                if (item != null)
                {
                    VideoInfos.Remove(item);
                    if (MediaElement != null)
                    {
                        MediaElement?.Dispose();
                        MediaElement = null;
                        if (VideoInfos.Count > 0)
                        {
                            MediaElement = new Unosquare.FFME.MediaElement();
                            await MediaElement.Open(new Uri(VideoInfos[0].FileSourcePath));
                        }
                    }
                    // Raised by hand, although the collection already signals its own changes.
                    RaisePropertyChanged("VideoInfos");
                }
            }
            catch (Exception)
            {
                await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                {
                    v.TextTip = GetXamlResources.GetXamlString("Key99");
                }).GetResultAsync<bool>();
            }
        }

        private async void RemoveAudioItemMethod(MediaInfo item)
        {
            try
            {
                if (item != null)
                {
                    // IsAudioInfosCount may flip to false here, so it is raised with the list.
                    AudioInfos.Remove(item);
                    RaisePropertyChanged("AudioInfos");
                    RaisePropertyChanged("IsAudioInfosCount");
                }
            }
            catch (Exception)
            {
                await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                {
                    v.TextTip = GetXamlResources.GetXamlString("Key99");
                }).GetResultAsync<bool>();
            }
        }

        /// <summary>
        /// 弹窗关闭
        /// </summary>
        private void TipCloseMethod()
        {
            try
            {
                // Closing during a running merge needs confirmation. On OK, the FFmpeg process is
                // killed, the partial output is deleted and the dialog closes; on Cancel, nothing
                // happens.
                if (SelectedVideoInfo != null && SelectedVideoInfo.IsExecutingInFFmpeg)
                {
                    if (System.Windows.MessageBox.Show(GetXamlResources.GetXamlString("Key91"), GetXamlResources.GetXamlString("Key78"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                    {
                        // When no converter is attached, confirming does not close the dialog.
                        if (SelectedVideoInfo.mNewClassVideo != null)
                        {
                            ((NewClassVideo)SelectedVideoInfo.mNewClassVideo).AbortProcessKill();
                            try
                            {
                                // Deletion errors are swallowed so that a locked or missing file
                                // still lets the dialog close.
                                File.Delete(SelectedVideoInfo.OutPutFilePtah);
                            }
                            catch (Exception)
                            {
                            }
                            CloseAction?.Invoke();
                        }
                    }
                }
                else
                {
                    CloseAction?.Invoke();
                }

            }
            catch (Exception)
            {
                // Any failure in the checks above still closes the dialog.
                CloseAction?.Invoke();
            }
        }

        private async void VideoMergeConvert()
        {
            try
            {
                // The membership check comes first; if it returns false, no state is reset and
                // nothing starts.
                if (!await OpenVipView("ToolCabinetMain"))
                {
                    return;
                }
                // Progress text and button are reset before the clip count is checked, so an empty
                // merge still shows these values behind its message.
                IsSuccess = false;
                MigrationText = GetXamlResources.GetXamlString("Key107");
                ButtonText = GetXamlResources.GetXamlString("Cancel");
                // With no clips there is no command, so the merge stops here with the failure
                // message before the first clip is read.
                if (VideoInfos.Count == 0)
                {
                    await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                    {
                        v.TextTip = GetXamlResources.GetXamlString("Key108");
                    }).GetResultAsync<bool>();
                    return;
                }
                NewClassVideo mNewClassVideo = new NewClassVideo();
                // The first clip stands for the whole merge: its state, progress and output path
                // track the job, and the close handler reads them.
                SelectedVideoInfo = VideoInfos[0];
                SelectedVideoInfo.mNewClassVideo = mNewClassVideo;
                string outFileName = ExportCustomPath;
                string ConvertFileName = Path.Combine(outFileName, "Merge");
                if (!Directory.Exists(ConvertFileName))
                    Directory.CreateDirectory(ConvertFileName);

                // Output goes to a Merge folder under the export path and keeps the first clip's
                // file name. Example: export path C:\Export and first clip a.mp4 give
                // C:\Export\Merge\a.mp4.
                outFileName = Path.Combine(outFileName, "Merge", VideoInfos[0].FileInfo.Name);
                SelectedVideoInfo.OutPutFilePtah = outFileName;

                // By default the first clip's own size is used, such as "1920:1080" for a 1920 by
                // 1080 clip.
                string Resolutions = $"{SelectedVideoInfo.VideoWidth}:{SelectedVideoInfo.VideoHeight}";
                string pro = "18";
                if (IsOutPutCode)
                {
                    pro = CompressProportion.Name;
                    // The resolution is replaced only when the chosen entry's name differs from
                    // the Key48 string; that entry keeps the source size.
                    if (Resolution.Name != GetXamlResources.GetXamlString("Key48"))
                    {
                        Resolutions = Resolution.Name;
                    }
                }
                string cmdString = "";
                // The overload that takes audio tracks is used only when at least one track is
                // listed.
                if (IsAudioInfosCount)
                {
                    cmdString = VideoConvertGIFFunction.Instance.ReturnToMergeFFmepgCMD(VideoInfos.ToList(), AudioInfos.ToList(), outFileName, pro, Resolutions, "30");
                }
                else
                {
                    cmdString = VideoConvertGIFFunction.Instance.ReturnToMergeFFmepgCMD(VideoInfos.ToList(), outFileName, pro, Resolutions, "30");
                }
                SelectedVideoInfo.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;
                SelectedVideoInfo.StartProgress();
                AnalysisReportHelper.Report_FileFormat("视频合并");
                // Subscribed before the background task starts, so the status change is not raised
                // before a handler exists. The handler runs on the dispatcher because it updates
                // bound properties.
                mNewClassVideo.ConvertStatusChanged += (object send, FFmpegCurrent.Enum.VideoFFmepgConvert e) =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (e == FFmpegCurrent.Enum.VideoFFmepgConvert.Executed)
                        {
                            // On success, the finished text and confirm button are shown and the
                            // output file is offered for opening.
                            SelectedVideoInfo.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
                            MigrationText = GetXamlResources.GetXamlString("Key109");
                            ButtonText = GetXamlResources.GetXamlString("Confirm");
                            OpenOutPutFileSelectMethod(SelectedVideoInfo?.OutPutFilePtah);
                        }
                        else
                        {
                            // Any status other than Executed is treated as a failure: the dialog
                            // closes and the failure message appears.
                            SelectedVideoInfo.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                            CloseAction?.Invoke();
                            Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                            {
                                v.TextTip = GetXamlResources.GetXamlString("Key108");
                            }).GetResultAsync<bool>();
                        }
                        // Set in both outcomes, so it marks that the job has ended rather than
                        // that it succeeded.
                        IsSuccess = true;

                        SelectedVideoInfo.IsStartProgress = true;
                    });
                };

                SelectedVideoInfo.SimulateProgressBar(SelectedVideoInfo.progress);

                ScheduleValue = SelectedVideoInfo.ProgressValue;
                // Not awaited, so the loading view stays open while the next line starts the
                // conversion.
                Dialog.Show(new LoadView(this), "ToolCabinetMain").GetResultAsync<bool>();
                new Task(() =>
                {
                   
                    // Runs on a pool thread so the UI stays responsive; results come back only
                    // through ConvertStatusChanged.
                    mNewClassVideo.NewVideoFormatConvert(cmdString, 180);
                }).Start();
            }
            catch (Exception)
            {
                // Only failures in the synchronous setup land here; errors inside the started task
                // do not.
                await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                {
                    v.TextTip = GetXamlResources.GetXamlString("Key108");
                }).GetResultAsync<bool>();
            }
        }
    }
}
