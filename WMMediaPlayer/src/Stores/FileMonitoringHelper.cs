/*
 * Watches the desktop and the user's Downloads folder for video files that are created or renamed
 * into them, and names each one in a single corner tip. StartFolderMonitor disposes any earlier
 * watchers first, so calling it twice does not double the events. Watcher events arrive off the UI
 * thread, so the window work is sent to the dispatcher. The tip window and its view model are
 * created once and reused; each later file only replaces the path shown.
 */
using NetPowerZip.FileAssociation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using WMMediaPlayer.Control.Tool;
using WMMediaPlayer.Control.View;
using WMMediaPlayer.ViewModel;

namespace WMMediaPlayer.Stores
{
    /// <summary>
    /// 监视桌面与下载文件夹，出现新的视频文件时在桌面右下角提示播放
    /// </summary>
    public class FileMonitoringHelper
    {
        public static FileMonitoringHelper Instance { get; } = new FileMonitoringHelper();

        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();

        private ShowTextViewModel prompt;

        /// <summary>
        /// 提示窗口
        /// </summary>
        public UserSpriteWindow userSprite { get; private set; }

        public void StartFolderMonitor()
        {
            StopFolderMonitor();
            var folders = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"),
            };
            // Folders that do not exist are skipped, since FileSystemWatcher rejects a path that
            // does not exist.
            foreach (var folder in folders.Where(Directory.Exists))
            {
                var watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = false };
                watcher.Created += OnCreated;
                // Renames go through the same handler. RenamedEventArgs derives from
                // FileSystemEventArgs, so FullPath is the new name.
                watcher.Renamed += OnCreated;
                watcher.EnableRaisingEvents = true;
                watchers.Add(watcher);
            }
        }

        public void StopFolderMonitor()
        {
            foreach (var watcher in watchers)
            {
                watcher.Dispose();
            }
            watchers.Clear();
        }

        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            // The extension is lower-cased before the lookup, so Movie.MP4 is checked as .mp4.
            // Files without an extension give an empty string.
            if (!FileExtensionsHelper.ExtDefaultApp_All.Contains(Path.GetExtension(e.FullPath).ToLower()))
            {
                return;
            }
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (userSprite == null)
                {
                    prompt = new ShowTextViewModel();
                    userSprite = new UserSpriteWindow();
                    userSprite.GetNewUserSpriteWindow(new ShowTextView { DataContext = prompt }, 20, 20);
                }
                prompt.TipPathText = e.FullPath;
                userSprite.Show();
            }));
        }
    }
}
