/*
 * Keeps the subtitle list for the media playing in the FFME MediaElement taken from App.Locator,
 * and lets the user add, pick or turn off a subtitle file and shift subtitle timing in 0.1-second
 * steps. The MediaOpening handler captures the MediaOptions object, and every later change is
 * written into it before ChangeMedia is awaited. On MediaOpened the list is rebuilt from the media
 * file's semicolon-separated SubtitlePaths. On MediaClosed the real entries are written back to
 * that field and saved, so the list persists per media file. The first entry is a placeholder
 * whose Description is "1001", and choosing it disables subtitles.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using GalaSoft.MvvmLight;
using Microsoft.VisualBasic.FileIO;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Pay.Enums;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Util;
using WMMediaPlayer.View.NewTransition;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Unosquare.FFME;
using Unosquare.FFME.Common;

namespace WMMediaPlayer.ViewModel.ToolModel
{
    public class SubtitleViewModel : ViewModelBase
    {
        /// <summary>
        /// Entries reuse AudioTrack: Description holds the full subtitle file path, or "1001" for
        /// the placeholder, and Name holds the file name.
        /// </summary>
        public ObservableCollection<AudioTrack> SubtitleClearnes { get; set; }

        private AudioTrack _SubtitleItem;
        /// <summary>
        /// Notifies only when a different instance is assigned; assigning does not apply the
        /// subtitle, since SelectSubtitleCommmand does that.
        /// </summary>
        public AudioTrack SubtitleItem
        {
            get { return _SubtitleItem; }
            set
            {
                if (_SubtitleItem != value)
                {
                    _SubtitleItem = value;
                    RaisePropertyChanged("SubtitleItem");
                }
            }
        }

        private double _delayedTime;
        /// <summary>
        /// Offset in seconds; for example, three plus presses from zero give 0.3, which
        /// SetSubtitleTime applies as a 0.3 s SubtitlesDelay. It has no bounds and can go negative.
        /// </summary>
        public double DelayedTime
        {
            get { return _delayedTime; }
            set
            {
                _delayedTime = value;
                RaisePropertyChanged("DelayedTime");
            }
        }

        public ICommand AddFileCommand { get; set; }
        public ICommand MinusTimeCommmand { get; set; }
        public ICommand PlusTimeCommmand { get; set; }
        public ICommand RenewTimeCommmand { get; set; }
        public ICommand SelectSubtitleCommmand { get; set; }
        private MediaElement mediaElement { get; set; }
        /// <summary>
        /// Null until the first MediaOpening; after that it is the options object of the media
        /// being opened.
        /// </summary>
        private MediaOptions Options { get; set; }
        public SubtitleViewModel()
        {
            AddFileCommand = new RelayCommand(AddFileMethod);
            // Handlers are attached only if the locator already holds a MediaElement; otherwise
            // this instance subscribes to no media events.
            mediaElement = App.Locator.MediaElement;
            if (mediaElement != null)
            {
                mediaElement.MediaOpening -= MediaElement_MediaOpening;
                mediaElement.MediaOpening += MediaElement_MediaOpening;
                mediaElement.MediaOpened += MediaElement_MediaOpened;
                mediaElement.MediaClosed += MediaElement_MediaClosed;
            }
            MinusTimeCommmand = new RelayCommand(MinusTimeMethod);
            PlusTimeCommmand = new RelayCommand(PlusTimeMethod);
            RenewTimeCommmand = new RelayCommand(RenewTimeMethod);
            SelectSubtitleCommmand = new RelayCommand(SelectSubtitleMethod);


            // Seeds the placeholder so the list and selection are valid before any media opens;
            // MediaOpened rebuilds the same starting state.
            SubtitleClearnes = new ObservableCollection<AudioTrack>();
            SubtitleClearnes.Clear();
            SubtitleClearnes.Add(new AudioTrack()
            {
                Description = "1001",
                Name = "无字幕"
            });
            SubtitleItem = SubtitleClearnes[0];
        }

        /// <summary>
        /// 当MediaElement控件关闭时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaElement_MediaClosed(object sender, EventArgs e)
        {
            var subtitlePaths = "";
            // Writes back only when the list holds more than the placeholder; with the placeholder
            // alone, the stored SubtitlePaths is left as it was.
            if (SubtitleClearnes.Count > 1 && App.Locator.PlayerList.MediaFile != null)
            {
                foreach (var item in SubtitleClearnes)
                {
                    if (item.Description != "1001")
                    {
                        subtitlePaths += item.Description + ";";
                    }
                }
                // Example: with the entries a.srt and b.ass, the loop builds "a.srt;b.ass;", and
                // Trim removes the trailing separator.
                subtitlePaths = subtitlePaths.Trim(';');
                App.Locator.PlayerList.MediaFile.SubtitlePaths = subtitlePaths;
                App.Locator.PlayerList.MediaFile.Save();
            }

        }

        /// <summary>
        /// MeidaElement完全加载完成视频
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void MediaElement_MediaOpened(object sender, MediaOpenedEventArgs e)
        {
            // Resets to the placeholder first so entries from the previous media don't carry over.
            SubtitleClearnes.Clear();
            SubtitleClearnes.Add(new AudioTrack()
            {
                Description = "1001",
                Name = "无字幕"
            });
            SubtitleItem = SubtitleClearnes[0];
            var media = App.Locator.PlayerList.MediaFile;
            if (media != null)
            {
                if (!string.IsNullOrEmpty(media.SubtitlePaths))
                {
                    // Paths whose files no longer exist are skipped, and an exception on one path
                    // is swallowed so the rest still load. Because MediaClosed saves only the
                    // loaded entries, such paths drop out of the stored value.
                    var subtitlePaths = media.SubtitlePaths.Split(';');
                    if (subtitlePaths != null && subtitlePaths.Length > 0)
                    {
                        foreach (var item in subtitlePaths)
                        {
                            try
                            {
                                if (File.Exists(item))
                                {
                                    var info = new FileInfo(item);
                                    var tempTrack = new AudioTrack()
                                    {
                                        Description = info.FullName,
                                        Name = info.Name
                                    };
                                    SubtitleClearnes.Add(tempTrack);
                                }
                            }
                            catch { }
                        }
                    }
                }
                // Playback is started only when the player list has a current media file record.
                await mediaElement.Play();
            }
        }

        /// <summary>
        /// 当用户想要重置字幕偏移时间
        /// </summary>
        private void RenewTimeMethod()
        {
            DelayedTime = 0;
            SetSubtitleTime();
        }

        /// <summary>
        /// 当用户想要增加时间时
        /// </summary>
        private void PlusTimeMethod()
        {
            DelayedTime += 0.1;
            SetSubtitleTime();
            AnalysisReportHelper.Report_VideoFilter_Subtitle("增加时间");
        }

        /// <summary>
        /// 当用户想要减少时间时
        /// </summary>
        private void MinusTimeMethod()
        {
            DelayedTime -= 0.1;
            SetSubtitleTime();
            AnalysisReportHelper.Report_VideoFilter_Subtitle("减少时间");
        }

        /// <summary>
        /// 设置字幕的延迟时间
        /// </summary>
        private void SetSubtitleTime()
        {
            // Converts seconds to a TimeSpan; for example, -0.2 gives a negative delay of 200 ms.
            TimeSpan time = TimeSpan.FromSeconds(DelayedTime);
            // Options is only assigned in MediaElement_MediaOpening; before a media has started
            // opening there is nothing to apply the delay to.
            if (Options != null)
                Options.SubtitlesDelay = time;
        }

        /// <summary>
        /// 当用户修改字幕文件
        /// </summary>
        private async void SelectSubtitleMethod()
        {
            // Nothing can be applied before a media has started opening.
            if (Options == null) return;
            // A null SubtitleItem matches neither branch: the null-conditional yields null, and
            // File.Exists(null) returns false, so nothing changes.
            if (SubtitleItem?.Description == "1001")
            {
                Options.IsSubtitleDisabled = true;
                Options.SubtitlesSource = "";
                // ChangeMedia is awaited so the current media takes up the edited Options.
                await mediaElement.ChangeMedia();
            }
            else if (File.Exists(SubtitleItem?.Description))
            {
                Options.IsSubtitleDisabled = false;
                Options.SubtitlesSource = SubtitleItem?.Description;
                await mediaElement.ChangeMedia();
                AnalysisReportHelper.Report_VideoFilter_Subtitle("切换字幕文件");
            }
        }


        /// <summary>
        /// 用户点击添加字幕按钮
        /// </summary>
        public async void AddFileMethod()
        {
            try
            {
                // StaysOpen stays true for the whole operation and is reset to false on every exit
                // below: cancel, the success path and the catch block.
                App.Locator.PlayerController.ShowVideoFilter = true;
                App.Locator.PlayerController.StaysOpen = true;
                if (!OpenSelectFile(out var newPath))
                {
                    App.Locator.PlayerController.StaysOpen = false;
                    return;
                }

                if (string.IsNullOrEmpty(newPath))
                {
                    App.Locator.PlayerController.StaysOpen = false;
                    ToastView.Show(LanguageHelper.GetValue("Key157"), ToastIcons.Warning);
                }

                // The full path becomes the entry's key, in the same form that MediaClosed saves.
                // Adding the same file twice gives two entries.
                var info = new FileInfo(newPath);
                var tempTrack = new AudioTrack()
                {
                    Description = info.FullName,
                    Name = info.Name
                };
                SubtitleClearnes.Add(tempTrack);

                // Selects and applies the new file directly, without going through
                // SelectSubtitleMethod.
                SubtitleItem = tempTrack;
                Options.IsSubtitleDisabled = false;
                Options.SubtitlesSource = newPath;
                await mediaElement.ChangeMedia();

                App.Locator.PlayerController.StaysOpen = false;
                AnalysisReportHelper.Report_VideoFilter_Subtitle("选择字幕文件成功");
                ToastView.Show(LanguageHelper.GetValue("Key158"),ToastIcons.Success);
            }
            catch (Exception e)
            {
                App.Locator.PlayerController.StaysOpen = false;
                ToastView.Show(LanguageHelper.GetValue("Key159"), ToastIcons.Warning);

            }
           
           
        }

        /// <summary>
        /// MediaElement控件当打开时发生事件（第一步）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaElement_MediaOpening(object sender, MediaOpeningEventArgs e)
        {
            // Later edits to this object by SetSubtitleTime, SelectSubtitleMethod and
            // AddFileMethod act on the media now opening. Subtitles are re-enabled on each
            // opening.
            Options = e.Options;
            Options.IsSubtitleDisabled = false;
        }

        /// <summary>
        /// 用于打开文件目录选择工具
        /// </summary>
        /// <returns></returns>
        private bool OpenSelectFile(out string path)
        {
            AnalysisReportHelper.Report_VideoFilter_Subtitle("打开选择字幕文件");
            path = string.Empty;
            OpenFileDialog file = new OpenFileDialog();
            file.Title = "选择一个文件";
            // The first filter lists common subtitle extensions; the second lets any file be
            // chosen.
            file.Filter = "字幕文件 (*.ass;*.ssa;*.srt;*.sub;*.idx;*.vtt;*.txt;*.smi;*.sami)|*.ass;*.ssa;*.srt;*.sub;*.idx;*.vtt;*.txt;*.smi;*.sami|所有文件 (*.*)|*.*";
            file.Multiselect = false;
            if (file.ShowDialog() == true)
            {
                path = file.FileName;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
