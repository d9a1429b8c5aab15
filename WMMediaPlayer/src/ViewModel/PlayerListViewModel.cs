/*
 * Runs the play-list panel. It shares the MediaFiles collection owned by the injected media file
 * list, fills it from stored records at construction, and exposes commands for the list context
 * menu: add, clear, remove, rename, reorder, sort, reveal in Explorer and play order. Most
 * handlers first report the action through AnalysisReportHelper and then act. Removals go to both
 * MediaFileListModel storage and the collection. List visibility is synced with other modules
 * through the messenger. The media element's position events write the current position back into
 * the selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Core;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.IO;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System.Diagnostics;
using WMMediaPlayer.View.Component.Dialog;
using WMMediaPlayer.Util;
using GalaSoft.MvvmLight.Messaging;
using WMMediaPlayer.Stores;
using WMMediaPlayer.AnalysisReport;

namespace WMMediaPlayer.ViewModel
{
    public class PlayerListViewModel : OpenFileViewModelBase, IShowListController
    {
        /// <summary>
        /// The same instance as mediaFileList.MediaFiles, assigned in the constructor, so adds and
        /// removes made here are seen by anything else holding that list.
        /// </summary>
        public ObservableSelectableCollection<MediaFileModel> MediaFiles { get; set; }
        public RelayCommand<int> AddMediaFileCommand { get; set; }
        public RelayCommand<int> RemoveMediaFileCommand { get; set; }
        public RelayCommand RemoveInvalidCommand { get; set; }
        public RelayCommand<MediaFileModel> RechristenCommand { get; set; }
        public RelayCommand<MediaFileModel> RemoveMediaFileItemCommand { get; set; }
        public RelayCommand<MediaFileModel> RemoveMediaFileListItemCommand { get; set; }
        public RelayCommand<MediaFileModel> MoveUpCommand { get; set; }
        public RelayCommand<MediaFileModel> MoveDownCommand { get; set; }
        public RelayCommand<int> PlayerOrderCommand { get; set; }
        public RelayCommand OpenFilePathCommand { get; set; }
        public RelayCommand<Util.SortType> SortTypeDataCommand { get; set; }
        public RelayCommand OpenContextMenuCommand { get; set; }
        public RelayCommand CloseContextMenuCommand { get; set; }
        public RelayCommand SelectedMediaFileChanged { get; set; }
        public RelayCommand ShowCommand { get; set; }
        public RelayCommand ShowHideCommand { get; set; }
        public RelayCommand ShowHideListCommand { get; set; }
        public RelayCommand<MediaFileModel> SelectionChangeCommand { get; set; }
        public RelayCommand SingleLayouteCommand { get; set; }
        /// <summary>
        /// Plain auto-property with no change notification; it is flipped locally or set from
        /// messenger events.
        /// </summary>
        public bool CurrentListVisible { get; set; }

        private MediaFileModel mediaFile;
        public MediaFileModel MediaFile
        {
            get { return mediaFile; }
            set
            {
                if (mediaFile == value)
                    return;
                mediaFile = value;
                RaisePropertyChanged(nameof(MediaFile));
                // Each time a different item is assigned, the header's video name is reset to
                // empty; assigning the same item returns early and leaves the header alone.
                App.Locator.Header.VideoName = "";
            }
        }

        private bool _IsUsable;
        public bool IsUsable
        {
            get { return _IsUsable; }
            set
            {
                // Unlike IsSingleLayout, this raises a change notification on every set, even when
                // the value doesn't change.
                _IsUsable = value;
                RaisePropertyChanged(nameof(IsUsable));
            }
        }


        private bool _IsSingleLayout;
        public bool IsSingleLayout
        {
            get { return _IsSingleLayout; }
            set
            {
                if (_IsSingleLayout == value)
                    return;
                _IsSingleLayout = value;
                RaisePropertyChanged(nameof(IsSingleLayout));
            }
        }
        /// <summary>
        /// Sort options whose Codekey selects the ordering in DataSortListMethod; IsChecked marks
        /// the active option and ItemIsChecked holds its ascending flag.
        /// </summary>
        public ObservableSelectableCollection<SortType> SortLists { get; set; } = new ObservableSelectableCollection<SortType>();

        private readonly AppStore appStore;

        public PlayerListViewModel(MediaElement mediaElement, IMediaFileList mediaFileList, IPermissionCheck permissionCheck, AppStore store)
            : base(mediaFileList, permissionCheck)
        {
            this.mediaFileList = mediaFileList;
            this.MediaFiles = mediaFileList.MediaFiles;
            // The handler is wired before ReadFromDB runs, but it only writes when an item is
            // selected.
            mediaElement.PositionChanged += MediaElement_PositionChanged;
            AddMediaFileCommand = new RelayCommand<int>(AddMediaFileCommandHandler);
            RemoveMediaFileCommand = new RelayCommand<int>(RemoveMediaFileCommandHandler);
            ShowHideListCommand = new RelayCommand(ShowHideListCommandHandler);
            RemoveMediaFileItemCommand = new RelayCommand<MediaFileModel>(RemoveMediaFileCommandItemHandler);
            RemoveMediaFileListItemCommand = new RelayCommand<MediaFileModel>(RemoveMediaFileListItemMethod);
            MessengerInstance.Register<PlayerListVisiableChangedEvent>(this, PlayerListVisiableChanged);
            SelectionChangeCommand = new RelayCommand<MediaFileModel>(SelectionChangeMethod);
            ReadFromDB();
            RemoveInvalidCommand = new RelayCommand(RemoveInvalidMethod);
            RechristenCommand = new RelayCommand<MediaFileModel>(RechristenMethod);
            MoveUpCommand = new RelayCommand<MediaFileModel>(MoveUpMethod);
            MoveDownCommand = new RelayCommand<MediaFileModel>(MoveDownMethod);
            PlayerOrderCommand = new RelayCommand<int>(PlayerOrderMethod);
            OpenFilePathCommand = new RelayCommand(OpenFilePathMethod);
            // These lambdas read appStore only when invoked, so assigning appStore a few lines
            // later still gives them the injected store.
            OpenContextMenuCommand = new RelayCommand(() => { appStore.IsContextMenuOpen = true; });
            CloseContextMenuCommand = new RelayCommand(() => { appStore.IsContextMenuOpen = false; });
            SortTypeDataCommand = new RelayCommand<SortType>(SortTypeDataMethod);
            this.SingleLayouteCommand = new RelayCommand(SingleLayouteMethod);
            this.appStore = store;
            // Option "001" starts active with ItemIsChecked false, so the first click on it
            // toggles to true and sorts ascending by Id.
            this.SortLists = new ObservableSelectableCollection<SortType>()
            {
                 new SortType(){Codekey="001",Name="默认排序",IsChecked=true,ItemIsChecked=false},
                 new SortType(){Codekey="002",Name="名称排序",IsChecked=false,ItemIsChecked=false},
                 new SortType(){Codekey="003",Name="时间排序",IsChecked=false,ItemIsChecked=false},
                 new SortType(){Codekey="004",Name="类型排序",IsChecked=false,ItemIsChecked=false},
            };
        }

        void SingleLayouteMethod()
        {
            IsSingleLayout = !IsSingleLayout;
        }

        /// <summary>
        /// 右键操作-移除单项
        /// </summary>
        void RemoveMediaFileListItemMethod(MediaFileModel model)
        {
            AnalysisReportHelper.Report_PlayOperation("列表右键-删除单项");
            RemoveMediaFileCommandItemHandler(model);
        }

        /// <summary>
        /// Picking a new option clears the old IsChecked and keeps the new option's stored
        /// direction; picking the active option again toggles its direction. Example: with "001"
        /// active, clicking "002" unchecks "001" and sorts descending by Name (ItemIsChecked
        /// false); clicking "002" again sets it true and sorts ascending.
        /// </summary>
        private void SortTypeDataMethod(SortType obj)
        {
            AnalysisReportHelper.Report_PlayOperation("列表右键-排序方式");
            foreach (var item in SortLists)
            {
                if (item.IsChecked)
                {
                    if (item.Codekey == obj.Codekey)
                    {
                        item.ItemIsChecked = !item.ItemIsChecked;
                        // Breaking here is safe because at most one option is checked at a time,
                        // so no other option needs clearing.
                        break;
                    }
                    item.IsChecked = false;
                }
            }
            obj.IsChecked = true;
            DataSortListMethod(obj, obj.ItemIsChecked);
        }

        private async void OpenFilePathMethod()
        {
            AnalysisReportHelper.Report_PlayOperation("列表右键-打开文件位置");
            if (MediaFile != null)
            {
                if (File.Exists(MediaFile.Path))
                {
                    // Splitting the path and joining it again gives back the full path that
                    // Explorer's /select switch needs.
                    string dir = Path.GetDirectoryName(MediaFile.Path);
                    string fileName = Path.GetFileName(MediaFile.Path);
                    // The quotes keep a path containing spaces together as one argument for
                    // Explorer.
                    Process.Start("explorer.exe", "/select," + "\"" + Path.Combine(dir, fileName) + "\"");
                }
                else
                {
                    await ShowUserTipHelper.ShowTrue("文件不存在", "Main");
                }
            }
        }

        private void PlayerOrderMethod(int obj)
        {
            AnalysisReportHelper.Report_PlayOperation("列表右键-播放顺序");
            // The int parameter is cast straight to SwitchMode, so it must match a value defined
            // in that enum.
            App.Locator.PlayerController.ChangedSwitchMethod((SwitchMode)obj);
        }

        private void MoveDownMethod(MediaFileModel model)
        {
            AnalysisReportHelper.Report_PlayOperation("列表右键-下移");
            var oldIndex = MediaFiles.IndexOf(model);
            // The last entry stays in place, and an item not in the list (IndexOf gives -1) is left.
            if (oldIndex >= 0 && oldIndex < MediaFiles.Count - 1)
            {
                MediaFiles.Move(oldIndex, oldIndex + 1);
            }
        }

        private void MoveUpMethod(MediaFileModel model)
        {
            AnalysisReportHelper.Report_PlayOperation("列表右键-上移");
            var oldIndex = MediaFiles.IndexOf(model);
            // The first item (index 0) and an item not in the list (-1) both fail this test, so
            // neither moves.
            if (oldIndex > 0)
            {
                MediaFiles.Move(oldIndex, oldIndex - 1);
            }
        }

        private async void RechristenMethod(MediaFileModel mediaFile)
        {
            AnalysisReportHelper.Report_PlayOperation("列表右键-重命名");
            // Network entries are turned away before the file check, because their path is not a
            // local file.
            if (mediaFile != null && mediaFile.IsNetworkUrl)
            {
                await ShowUserTipHelper.ShowTrue("网络地址暂不支持重命名", "Main");
                return;
            }
            // The null-conditional turns a null model into File.Exists(null), which returns false,
            // so a null argument also shows the tip.
            if (!File.Exists(mediaFile?.Path))
            {
                await ShowUserTipHelper.ShowTrue("数据已损坏", "Main");
                return;
            }
            // The target is handed to the locator's rechristenView before the dialog opens, so the
            // model is in place when the dialog loads.
            App.Locator.rechristenView.MediaFile = mediaFile;
            await Dialog.Show(new RechristenView(), "Main").GetResultAsync<bool>();
        }

        private async void RemoveInvalidMethod()
        {
            // Items are flagged before the confirmation prompt, so DeleteInvalidValse can later
            // pick out exactly the flagged entries.
            SelectInvalidValse();
            bool result = await ShowUserTipHelper.ShowFalse("是否确认删除无效数据", "Main");
            if (result)
            {
                DeleteInvalidValse();
            }
            AnalysisReportHelper.Report_PlayOperation("列表右键-去除无效项");
        }

        private void SelectInvalidValse()
        {
            foreach (var item in MediaFiles)
            {
                // Nulls and network URLs are skipped. Only local paths that are missing, or whose
                // check throws, get InvalidValse set; this method never clears the flag.
                if (item == null) continue;
                if (item.IsNetworkUrl) continue;
                try
                {
                    if (!File.Exists(item.Path))
                    {
                        item.InvalidValse = true;
                    }
                }
                catch
                {
                    item.InvalidValse = true;
                }

            }
        }

        private void DeleteInvalidValse()
        {
            // ToList takes a snapshot first, because each removal changes MediaFiles and would
            // break a live enumeration of it.
            var mediaFiles = MediaFiles.Where(e => e.InvalidValse).ToList();
            // If one removal throws, the catch below ends the loop without reporting, and the
            // remaining flagged items stay in the list.
            try
            {
                foreach (var item in mediaFiles)
                {
                    RemoveMediaFileCommandItemHandler(item);
                }
            }
            catch (Exception)
            {
            }
        }

        internal virtual void SelectionChangeMethod(MediaFileModel fileModel)
        {
            // A null selection event is ignored, so the previous selection is kept.
            if (fileModel != null)
            {
                MediaFiles.Selected = fileModel;
            }
        }

        private void MediaElement_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            if (MediaFiles.Selected != null)
            {
                // The position is read from App.Locator.MediaElement, not from the event
                // arguments, and is stored on the selected item.
                MediaFiles.Selected.mPosition = App.Locator.MediaElement.Position;
            }
        }

        public void ShowHideListCommandHandler()
        {
            CurrentListVisible = !CurrentListVisible;
            // The new value is broadcast so that other modules showing the list can follow it.
            SentListVisibleChanged();
        }

        public void ReceivedListVisibleChanged(bool receviedResult)
        {
            // Only sets the value locally without sending, so a received change is never echoed
            // back.
            CurrentListVisible = receviedResult;
        }
        public void PlayerListVisiableChanged(PlayerListVisiableChangedEvent args)
        {
            // Messages this instance sent itself are skipped, which keeps a toggle from coming
            // back as an incoming change.
            if (args.sender != this)
            {
                Console.WriteLine($"Mudule:{GetType()}   Sender:{args.sender.GetType()}  Value:{args.IsVisiable}");
                ReceivedListVisibleChanged(args.IsVisiable);
            }
        }
        public void SentListVisibleChanged()
        {
            MessengerInstance.Send(new PlayerListVisiableChangedEvent { sender = this, IsVisiable = CurrentListVisible });
        }

        public void ReadFromDB()
        {
            // Stored records are added newest Id first. Entries whose path no longer exists as a
            // file are skipped but stay in storage.
            foreach (var item in MediaFileListModel.GetMediaFileLists().OrderByDescending(e => e.MediaFile.Id).ToList())
            {
                if (File.Exists(item.MediaFile.Path))
                {
                    this.MediaFiles.JustAdd(item.MediaFile);
                }
            }
        }

        /// <summary>
        /// 添加媒体文件
        /// </summary>
        public void AddMediaFileCommandHandler(int _type)
        {
            // A _type of 0 skips the analytics report; any other value reports a context-menu add.
            if (_type != 0)
            {
                AnalysisReportHelper.Report_PlayOperation("列表右键-添加文件");
            }
            SelectedMediaFiles();
        }

        /// <summary>
        /// 移除媒体文件
        /// </summary>
        public async void RemoveMediaFileCommandHandler(int _type)
        {
            if (_type != 0)
            {
                AnalysisReportHelper.Report_PlayOperation("列表右键-清空列表");
            }
            // Nothing is removed unless the user confirms the prompt.
            bool result = await ShowUserTipHelper.ShowFalse(GetXamlResources.GetXamlString("Key113"), "Main");
            if (result)
            {
                // Storage is cleared before the collection. Selected is then set to null so that
                // no removed item stays selected.
                MediaFileListModel.DeleteAllMediaFileList();
                this.MediaFiles.Clear();
                this.MediaFiles.Selected = null;
            }
        }

        /// <summary>
        /// 从列表中移除选中项
        /// </summary>
        public void RemoveMediaFileCommandItemHandler(MediaFileModel mediaItem)
        {
            if (mediaItem != null)
            {
                // Matching is done by Id, so when the item shares its Id with the selection, the
                // Selected instance is removed from storage and from the list, even if it is a
                // different object.
                if (this.MediaFiles.Selected != null && this.MediaFiles.Selected.Id == mediaItem.Id)
                {
                    MediaFileListModel.DeleteMediaFileList(this.MediaFiles.Selected.Id);
                    this.MediaFiles.Remove(this.MediaFiles.Selected);
                    return;
                }
                MediaFileListModel.DeleteMediaFileList(mediaItem.Id);
                this.MediaFiles.Remove(mediaItem);
            }
        }

        /// <summary>
        /// Every case passes a list that ToList has already built. That matters because
        /// AddMediaFiles clears MediaFiles first, and a deferred query over it would then yield
        /// nothing. An unknown Codekey leaves the list unchanged.
        /// </summary>
        private void DataSortListMethod(SortType sortType, bool ascending = true)
        {
            switch (sortType.Codekey)
            {
                case "001":
                    {
                        if (ascending)
                        {
                            AddMediaFiles(this.MediaFiles.OrderBy(e => e.Id).ToList());
                        }
                        else
                        {
                            AddMediaFiles(this.MediaFiles.OrderByDescending(e => e.Id).ToList());
                        }
                    }
                    break;
                case "002":
                    {
                        if (ascending)
                        {
                            AddMediaFiles(this.MediaFiles.OrderBy(e => e.Name).ToList());
                        }
                        else
                        {
                            AddMediaFiles(this.MediaFiles.OrderByDescending(e => e.Name).ToList());
                        }
                    }
                    break;
                case "003":
                    {
                        if (ascending)
                        {
                            // Option "003" orders by Duration.
                            AddMediaFiles(this.MediaFiles.OrderBy(e => e.Duration).ToList());
                        }
                        else
                        {
                            AddMediaFiles(this.MediaFiles.OrderByDescending(e => e.Duration).ToList());
                        }
                    }
                    break;
                case "004":
                    {
                        if (ascending)
                        {
                            // Option "004" orders by SuffixFormat.
                            AddMediaFiles(this.MediaFiles.OrderBy(e => e.SuffixFormat).ToList());
                        }
                        else
                        {
                            AddMediaFiles(this.MediaFiles.OrderByDescending(e => e.SuffixFormat).ToList());
                        }
                    }
                    break;
                default: break;
            }
        }

        private void AddMediaFiles(List<MediaFileModel> mediaFiles)
        {
            if (mediaFiles == null) return;
            // Items are re-added through mediaFileList.JustAddMediaFile, not through MediaFiles
            // directly, so the list's own add logic handles each one.
            this.MediaFiles.Clear();
            foreach (var item in mediaFiles)
            {
                this.mediaFileList.JustAddMediaFile(item);
            }
        }
    }
}
