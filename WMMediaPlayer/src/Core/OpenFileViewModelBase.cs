/*
 * A base view model that turns files or folders picked by the user into MediaFileModel entries in
 * the shared playlist. A path with a supported extension is looked up by identity key, first in
 * the in-memory list and then in the database. It is probed with FFProbe and thumbnailed only when
 * both lookups miss. New models are saved, appended to the list on the UI dispatcher and recorded
 * as playlist rows. Opening single files selects each one as it is added, while a folder load
 * appends quietly on a worker thread and selects the last list item at the end.
 */
using FFMpegCore;
using GalaSoft.MvvmLight;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Util;
using NetPowerZip.FileAssociation;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = HandyControl.Controls.MessageBox;
using Path = System.IO.Path;
using MessageBoxResult = System.Windows.MessageBoxResult;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Application = System.Windows.Application;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Control;
using System.IO;
using FFmpegTool;

namespace WMMediaPlayer.Core
{
    /// <summary>
    /// 核心相关的操作
    /// </summary>
   public class OpenFileViewModelBase: ViewModelBase
    {
        /// <summary>
        /// The playlist that every open path appends to and selects in.
        /// </summary>
        protected IMediaFileList mediaFileList;

        protected IPermissionCheck permissionCheck;

        


        /// <summary>
        /// Dialog filter made of label|patterns pairs. The first pair lists all media types and the
        /// last matches any file. SelectedMediaFolder also reuses this text for a substring test on
        /// extensions.
        /// </summary>
        public string diaLogFilter = "媒体文件(所有类型)|*.asf;*.avi;*.wm;*.wmp;*.wmv;*.ram;*.rm;*.rmvb;*.rp;*.rpm;*.rt;*.smi;*.smil;*.m4b;*.m4p;*.m4v;*.mp4;*.mpeg4;*.3g2;*.3gp;*.3gp2;*.3gpp;*.mov;*.qt;*.f4v;*.flv;*.hlv;*.swf;*.ifo;*.vob;*.iso;*.mp3;*.aac;*.ac3;*.amr;*.ape;*.cda;*.dts;*.flac;*.mla;*.m2a;*.m4a;*.mid;*.mka;*.mp2;*.mpa;*.ogg;*.ra;*.tak;*.ttk;*.wav;*.wma;*.wv;*.dff;*.amv;*.bik;*.csf;*.divx;*.evo;*.ivm;*.mkv;*.mod;*.mts;*.ogm;*.pmp;*.scm;*.tod;*.vp6;*.webm;*.xlmv*.pva;*.ogv;*.m1v;*.m2p;*.m2v;*.m2t;*.m2ts;*.tp;*.264;*.h264;*.hevc;|windos媒体|*.asf;*.avi;*.wm;*.wmp;*.wmv|real媒体|*.ram;*.rm;*.rmvb;*.rp;*.rpm;*.rt;*.smi;*.smil|MPEG4媒体|*.m4b;*.m4p;*.m4v;*.mp4;*.mpeg4|3GPP媒体|*.3g2;*.3gp;*.3gp2;*.3gpp|APPLE媒体|*.mov;*.qt|Flash媒体|*.f4v;*.flv;*.hlv;*.swf|DVD媒体|*.ifo;*.vob;*.iso|其他音频文件|*.mp3;*.aac;*.ac3;*.amr;*.ape;*.cda;*.dts;*.flac;*.mla;*.m2a;*.m4a;*.mid;*.mka;*.mp2;*.mpa;*.ogg;*.ra;*.tak;*.ttk;*.wav;*.wma;*.wv;*.dff|其他视频文件|*.amv;*.bik;*.csf;*.divx;*.evo;*.ivm;*.mkv;*.mod;*.mts;*.ogm;*.pmp;*.scm;*.tod;*.vp6;*.webm;*.xlmv|所有文件|*.*";
        /// <summary>
        /// File.Exists returns false instead of throwing for missing files, directories, bad paths,
        /// or paths the process may not read.
        /// </summary>
        public bool CheckFileIsExit(string fileName)
        {
            return System.IO.File.Exists(fileName);
        }

        /// <summary>
        /// Subclasses supply the shared playlist and the permission checker.
        /// </summary>
        protected OpenFileViewModelBase(IMediaFileList mediaFileList, IPermissionCheck permissionCheck)
        {
            this.mediaFileList = mediaFileList;
            this.permissionCheck = permissionCheck;
        }

        public bool CheckFileIsValid(string fileName)
        {
            return true;
        }

        /// <summary>
        /// Returns width, height, duration in seconds, codec and the input path, in that order. An
        /// audio-only file has no primary video stream, so its width and height are 0 and its codec
        /// comes from the primary audio stream. Exceptions from FFProbe.Analyse reach the caller.
        /// </summary>
        protected (int,int,double,string,string) FFmepgReadFileExtraInfo(string fileName)
        {

            var video = FFProbe.Analyse(fileName);
            return (video.PrimaryVideoStream?.Width ?? 0, video.PrimaryVideoStream?.Height ?? 0, video.Duration.TotalSeconds, video.PrimaryVideoStream?.CodecName ?? video.PrimaryAudioStream?.CodecName, fileName);

        }

        /// <summary>
        /// 选取要播放的文件
        /// </summary>
        public async void SelectedMediaFiles()
        {
            AnalysisReportHelper.Report_OpenFile("打开文件");

            if (ShowOpenVideoFileDialog(out string[] files))
            {
                // Files are handled one at a time in the dialog's order, and each handled file
                // becomes Selected, so the last file that opens ends up selected. Because this
                // method is async void, an exception escaping it is not seen by the caller.
                foreach (var item in files)
                {
                    //打开文件前，最好先检查一下
                    if (CheckFileIsExit(item))
                    {
                        await AddMediaFileModelByPath(new FileInfo(item));

                    }
                }
            }
        }

        /// <summary>
        /// 创建媒体文件
        /// </summary>
        private MediaFileModel CreateNewMediaFileModel(FileInfo fi)
        {
            if (CheckFileIsValid(fi.FullName))
            {
                // Both callers run this on a worker thread. The 86x48 thumbnail is read from the
                // same path that the probe result passes through.
                var extInfo = FFmepgReadFileExtraInfo(fi.FullName);

                var item = new MediaFileModel()
                {
                    Path = fi.FullName,
                    Name = fi.Name,
                    Preview = ThumbnailHelper.GetThumbnailBytes(extInfo.Item5, 86, 48),
                    CreateTime = fi.CreationTime,
                    FileSize = fi.Length,
                    VideoHeight = extInfo.Item2,
                    VideoWidth = extInfo.Item1,
                    Decodec = extInfo.Item4,
                    Duration = TimeSpan.FromSeconds(extInfo.Item3),
                };

                // CreateTime, Path and FileSize were copied from fi. This key therefore equals the
                // one callers build from the same FileInfo, which lets later lookups find this
                // model.
                item.IdentityKey = item.GetIdentityKey();

                return item;
            }
            return null;
        }

        /// <summary>
        /// 根据路径添加要播放的文件
        /// </summary>
        public async Task AddMediaFileModelByPath(FileInfo fi)
        {
            if (!CheckFileIsValid(fi.FullName))
            {
                // When the resource is missing, the text is empty and ShowTipText shows nothing.
                await ShowTipText(GetXamlResources.GetXamlString("Key114") ?? string.Empty);
                return;
            }
            try
            {
                // The extension is compared ignoring case, so ".MKV" and ".mkv" are treated alike.
                // An unsupported file returns with a tip and leaves the loading flag untouched.
                if (!FileExtensionsHelper.ExtDefaultApp_All.Contains(fi.Extension, StringComparer.OrdinalIgnoreCase))
                {
                    await ShowTipText("该文件格式不支持！");
                    return;
                }

                AnalysisReportHelper.Report_OpenPlayDamageFile(fi.Extension);

                App.Locator.MainPage.Lodingbool = true;

                // An open player is paused before the new file is prepared.
                if (App.Locator.MediaElement != null&& App.Locator.MediaElement.IsOpen)
                {
                    await  App.Locator.MediaElement.Pause();
                }

                    // Built in the same format as MediaFileModel.GetIdentityKey: the creation time
                    // to the second as 14 digits, then the full path, then the length in bytes.
                    string identityKey = fi.CreationTime.ToString("yyyyMMddHHmmss") + fi.FullName + fi.Length.ToString();

                        MediaFileModel ret = GetMediaFileModelFromList(identityKey);

                        // A file already in the list is only reselected, with no probe, no
                        // database access and no new playlist row.
                        if (ret!=null)
                        {
                          mediaFileList.MediaFiles.Selected = ret;
                        }
                        else
                        {
                            // Probing and thumbnailing run off the UI thread.
                            ret = await Task.Run(() =>
                            {
                                return CreateNewMediaFileModel(fi);
                            });
                            if (ret != null)
                            {                                
                                mediaFileList.MediaFiles.Selected = ret;

                                // This task is not awaited. The method clears the loading flag and
                                // returns before the save finishes, and an exception inside this
                                // task does not reach the catch below.
                                Task.Run(() =>
                                {
                                    var dbMediaFileModel = GetMediaFileModelFromDB(identityKey);
                                    // For a file already stored, the playlist row and the
                                    // in-memory list both take the stored model, so removing it by
                                    // Id deletes that row.
                                    if (dbMediaFileModel != null)
                                    {
                                        // The collection is bound to the UI, so it is changed on
                                        // the dispatcher thread.
                                        App.Current.Dispatcher.Invoke(() => mediaFileList.JustAddMediaFile(dbMediaFileModel));

                                        MediaFileListModel mediaFileListModel = new MediaFileListModel() { MediaFile = dbMediaFileModel };
                                        mediaFileListModel.Save();
                                    }
                                    else
                                    {
                                        // The model itself is saved before a playlist row that
                                        // refers to it is saved.
                                        ret.Save();
                                        App.Current.Dispatcher.Invoke(() => mediaFileList.JustAddMediaFile(ret));

                                        MediaFileListModel mediaFileListModel = new MediaFileListModel() { MediaFile = ret };
                                        mediaFileListModel.Save();
                                    }
                                });
                            }
                        }
                App.Locator.MainPage.Lodingbool = false;
            }

            catch (Exception ex)
            {
                // Any failure in the steps above clears the loading flag and shows a failure tip.
                App.Locator.MainPage.Lodingbool = false;
                App.Locator.PlayerController.ReturnPlayMethod(true);
                await ShowTipText("播放失败");
            }
        }

        private MediaFileModel GetMediaFileModelFromDB(string IdentityKey)
        {
            return MediaFileModel.GetMediaFileModel(IdentityKey);
        }

        private MediaFileModel GetMediaFileModelFromList(string IdentityKey) {

            // Returns the first list entry with the same key, or null when none matches.
            return   mediaFileList.MediaFiles.FirstOrDefault(v=>v.IdentityKey == IdentityKey);

        }

        /// <summary>
        /// 选取要播放的视频文件
        /// </summary>
        public bool ShowOpenVideoFileDialog(out string[] file, bool _Multiselect = true)
        {
            // The out array is filled even when the dialog is cancelled, so callers must check the
            // return value before using it.
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Multiselect = _Multiselect
            };

            openFileDialog.Filter = diaLogFilter;
            var ret = openFileDialog.ShowDialog();
            if (_Multiselect)
            {
                file = openFileDialog.FileNames;
            }
            else
            {
                file = new string[] { openFileDialog.FileName };
            }

            // ShowDialog returns a nullable bool, and null counts as not confirmed.
            return ret.GetValueOrDefault();
        }

        public bool ShowOpenVideoFolderDialog(out string dir)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog()
            {

                ShowNewFolderButton = false
            };

            var ret=  folderDialog.ShowDialog();
            // Only OK or Yes count as a choice. Any other result gives a null dir and false.
            if ((ret == DialogResult.OK) || (ret == DialogResult.Yes))
            {
                dir = folderDialog.SelectedPath;
                return true;
            }
            else
            {
                dir = null;
                return false;
            }
        }

        /// <summary>
        /// 选取文件夹
        /// </summary>
        protected async void SelectedMediaFolder()
        {
            // Brings the main window forward so the folder dialog opens over it.
            Application.Current.MainWindow.Activate();

           
            AnalysisReportHelper.Report_OpenFile("打开文件夹");

            if (ShowOpenVideoFolderDialog(out string dir))
            {
                App.Locator.MainPage.Lodingbool = true;
                try
                {
                    DirectoryInfo di = new DirectoryInfo(dir);
                    if (di.Exists)
                    {
                        // AllDirectories walks every subfolder, so a deep tree is listed in full
                        // before any filtering.
                        FileInfo[] FileArray = di.GetFiles("*.*", SearchOption.AllDirectories);


                        // A substring test against the filter text, whose extensions are lower case,
                        // so a ".MP4" file is kept too.
                        FileArray = FileArray.Where(v => diaLogFilter.Contains(v.Extension.ToLower())).ToArray();
                        // Files are processed one after another on a worker thread, in the order
                        // GetFiles returned them, without changing the selection.
                        await Task.Run(async () =>
                        {
                            foreach (var item in FileArray)
                            {
                                //打开文件前，最好先检查一下
                                if (CheckFileIsExit(item.FullName))
                                {
                                    AnalysisReportHelper.Report_OpenPlayDamageFile(item.Extension);
                                    if (CheckFileIsValid(item.FullName))
                                    {

                                        await PlayTheFilesInTheFolder(item);
                                    }
                                }
                            }
                        });
                        // After the scan, the last list item is selected. With an empty list,
                        // GetMediaFileItem returns null, and a null selection resets the main page
                        // state.
                        mediaFileList.MediaFiles.Selected = mediaFileList.GetMediaFileItem(mediaFileList.MediaFiles.Count - 1);

                        App.Locator.PlayerController.ReceivedListVisibleChanged(true);
                        App.Locator.PlayerController.SentListVisibleChanged();

                        App.Locator.MainPage.Lodingbool = false;
                    }
                }
                catch (Exception)
                {
                    // An unreadable subfolder, or a file whose probe or save throws, ends the load
                    // here with the loading flag cleared.
                    App.Locator.MainPage.Lodingbool = false;
                }

            }

        }

        public  async Task ShowTipText(string text, string name = "Main")
        {
            if (string.IsNullOrEmpty(text)) {
                return;
            }
           // The dialog goes to the "Main" token, and the await finishes only when the dialog
           // returns its bool result.
           await HandyControl.Controls.Dialog.Show(new UserTipText2(),"Main").Initialize<UserTipTextViewModel>(v=> 
            {
                v.TextTip = text;
                v.TextType = true;
            }).GetResultAsync<bool>();
        }

        /// <summary>
        /// 播放在文件夹里面的文件
        /// </summary>
        public async Task PlayTheFilesInTheFolder(FileInfo fi)
        {
                // This runs on a worker thread, so the window is shown through the dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.MainWindow.Show();
                });
                // Unsupported extensions are skipped silently here, with no tip.
                if (!FileExtensionsHelper.ExtDefaultApp_All.Contains(fi.Extension, StringComparer.OrdinalIgnoreCase))
                {
                    return;
                }
                string identityKey = fi.CreationTime.ToString("yyyyMMddHHmmss") + fi.FullName + fi.Length.ToString();

                // Follows the same order as AddMediaFileModelByPath (list, then database, then
                // probe), but nothing here changes the selection. A file already in the list is
                // left alone.
                var dbMediaFileModel = GetMediaFileModelFromList(identityKey);

                if (dbMediaFileModel==null)
                {
                    dbMediaFileModel = GetMediaFileModelFromDB(identityKey);

                    if (dbMediaFileModel != null)
                    {
                        App.Current.Dispatcher.Invoke(() => mediaFileList.JustAddMediaFile(dbMediaFileModel));

                        MediaFileListModel mediaFileListModel = new MediaFileListModel() { MediaFile = dbMediaFileModel };
                        mediaFileListModel.Save();
                    }
                    else
                    {
                        MediaFileModel ret = await Task.Run(() =>
                        {
                            return CreateNewMediaFileModel(fi);
                        });

                        if (ret != null)
                        {
                            ret.Save();
                            App.Current.Dispatcher.Invoke(() => mediaFileList.JustAddMediaFile(ret));

                            MediaFileListModel mediaFileListModel = new MediaFileListModel() { MediaFile = ret };
                            mediaFileListModel.Save();
                        }
                    }
                }
          
        }
    }
}
