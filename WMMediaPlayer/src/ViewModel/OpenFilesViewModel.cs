/*
 * Backs the open-media menu with commands: file and folder commands go to base-class handlers,
 * others open the tool cabinet window, take a URL or show an online-watch tip. URL commands show a
 * dialog on the "Main" host, check the link with an HTTP HEAD request on a worker thread and, if
 * the server answers, add a network MediaFileModel to the base class's mediaFileList; otherwise
 * they show an invalid-link tip. OpenUrlMethod also requires a known extension and a file name
 * before checking the server. The cabinet window is kept in a property, so later requests reuse it
 * until it closes.
 */
using GalaSoft.MvvmLight.CommandWpf;
using NetPowerZip.FileAssociation;
using HandyControl.Tools.Extension;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Control;
using WMMediaPlayer.Core;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.View.Component.Dialog;
using WMMediaPlayer.View.Transition;
using IO = System.IO;

namespace WMMediaPlayer.ViewModel
{
    public class OpenFilesViewModel : OpenFileViewModelBase
    {
        /// <summary>
        /// Starts collapsed; Set raises change notification only when the value actually changes.
        /// </summary>
        private Visibility isVisibility = Visibility.Collapsed;

        public Visibility IsVisibility { get => isVisibility; set => Set(ref isVisibility, value); }

        private bool _IsPopupOpen = false;
        /// <summary>
        /// Only ShowPopupOpen writes this here, and only ever to true.
        /// </summary>
        public bool IsPopupOpen { get => _IsPopupOpen; set => Set(ref _IsPopupOpen, value); }
        /// <summary>
        /// Holds the open tool cabinet window, or null when none is open; the Closing handler
        /// clears it so the next request builds a fresh one.
        /// </summary>
        private ToolCabinetMainView CabinetMainView { get; set; }

        public RelayCommand OpenFileCommand { get; set; }

        public RelayCommand OpenFolderCommand { get; set; }

        public RelayCommand OpenUrlCommand { get; set; }

        public RelayCommand OpenWorkBoxCommand { get; set; }

        public RelayCommand WatchOnlineCommand { get; set; }

        public System.Windows.Input.ICommand ShowPopupOpen { get; set; }

        public OpenFilesViewModel(IMediaFileList mediaFileList, IPermissionCheck permissionCheck) : base(mediaFileList, permissionCheck)
        {
            // None of these commands takes a parameter or a can-execute condition, so they are
            // always enabled.
            OpenFileCommand = new RelayCommand(SelectedMediaFiles);
            OpenFolderCommand = new RelayCommand(SelectedMediaFolder);
            OpenUrlCommand = new RelayCommand(OpenUrlCommandHandler);
            WatchOnlineCommand = new RelayCommand(WatchOnlineCommandHandler);
            OpenWorkBoxCommand = new RelayCommand(OpenWorkBoxMethod);
            ShowPopupOpen = new RelayCommand(() =>
            {
                IsPopupOpen = true;
            });
        }

        public void OpenWorkBoxMethod()
        {

            AnalysisReportHelper.Report_OpenFile("打开工具箱");
            // An existing window, even a minimized one, is restored and focused instead of being
            // created twice.
            if (CabinetMainView is not null)
            {
                CabinetMainView.WindowState = WindowState.Normal;
                CabinetMainView.Activate();
                return;
            }
            CabinetMainView = new ToolCabinetMainView();
            CabinetMainView.Owner = Application.Current.MainWindow;
            CabinetMainView.Closing += (sender, args) =>
            {
                CabinetMainView = null;
            };
            // ShowDialog blocks until the window closes, so by the time it returns the Closing
            // handler has already reset the property to null.
            CabinetMainView.ShowDialog();
        }

        /// <summary>
        /// 打开URL
        /// </summary>
        public async void OpenUrlCommandHandler()
        {
            AnalysisReportHelper.Report_OpenFile("打开URL");
            // A null or empty result means nothing was entered, and the method then does nothing.
            string result = await HandyControl.Controls.Dialog.Show(new OpenUrlDialog(), "Main")
                           .GetResultAsync<string>();

            if (!string.IsNullOrEmpty(result))
            {
                // The check runs on a worker thread, so the window stays responsive while it waits
                // up to 5000 ms for the server.
                if (await Task.Run(() => GetWebStatusCode(result, 5000)))
                {
                    // Unlike OpenUrlMethod, this path checks neither the extension nor the file
                    // name and leaves Name unset.
                    mediaFileList.AddMediaFile(new MediaFileModel() { Path = result, IsNetworkUrl = true }); //使用类型初始化器
                }
                else
                {
                    await HandyControl.Controls.Dialog.Show(new UserTipText2(), "Main")
                          .Initialize<UserTipTextViewModel>(v =>
                          {
                              // An empty tip is shown if the resource key is missing.
                              v.TextTip = GetXamlResources.GetXamlString("LinkIsInvalid") ?? "";
                              v.TextType = true;
                          })
                          .GetResultAsync<bool>();
                }
            }
        }

        /// <summary>
        /// 检查 URL 是否为支持的视频格式
        /// </summary>
        public bool IsSupportedVideoUrl(string input)
        {
            // Relative input such as "movie.mp4" fails here and returns false.
            if (!Uri.TryCreate(input, UriKind.Absolute, out Uri uri)) return false;

            // 获取路径中的扩展名（忽略查询参数）
            string ext = IO.Path.GetExtension(uri.AbsolutePath)?.ToLower();
            if (string.IsNullOrEmpty(ext)) return false;

            return FileExtensionsHelper.ExtDefaultApp_All.Contains(ext, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 尝试从 URL 中提取文件名（无扩展名）
        /// </summary>
        public string TryGetFileName(string input)
        {
            // After this check the string is known to parse as an absolute URI, so the constructor
            // below does not throw.
            if (!IsSupportedVideoUrl(input)) return string.Empty;

            Uri uri = new Uri(input);
            // "/a/Film.MKV" gives "Film"; a path of just "/.mp4" has an extension but an empty
            // name, so it returns empty.
            string name = IO.Path.GetFileNameWithoutExtension(uri.AbsolutePath);
            return string.IsNullOrWhiteSpace(name) ? string.Empty : name;
        }

        /// <summary>
        /// Returns a Task, so callers can await it and observe its exceptions, unlike the async
        /// void handlers.
        /// </summary>
        public async Task OpenUrlMethod()
        {
            string result = await HandyControl.Controls.Dialog.Show(new OpenUrlDialog(), "Main")
              .GetResultAsync<string>();

            if (!string.IsNullOrEmpty(result))
            {
                // Checks run cheapest first: format, then name, and only then the network request.
                if (!IsSupportedVideoUrl(result))
                {
                    await ShowTipText("路径错误或者是不支持的链接文件格式！", "Main");
                    return;
                }

                string fileName = TryGetFileName(result);
                if (string.IsNullOrEmpty(fileName))
                {
                    await ShowTipText("未获取到正常的播放文件名称！", "Main");
                    return;
                }

                if (await Task.Run(() => GetWebStatusCode(result, 5000)))
                {
                    mediaFileList.AddMediaFile(new MediaFileModel()
                    {
                        Path = result,
                        IsNetworkUrl = true,
                        Name = fileName
                    }); //使用类型初始化器
                }
                else
                {
                    await ShowTipText(GetXamlResources.GetXamlString("LinkIsInvalid") ?? "", "Main");
                }
            }
        }

        /// <summary>
        /// Returns true only if the HEAD request gets a response within timeout milliseconds; any
        /// exception, including HTTP error statuses, a timeout or a scheme that is not HTTP and so
        /// fails the cast, yields false.
        /// </summary>
        public static bool GetWebStatusCode(string url, int timeout)
        {
            WebRequest myWebRequest = null;
            WebResponse myWebResponse = null;
            try
            {
                myWebRequest = WebRequest.CreateDefault(new Uri(url));
                ((HttpWebRequest)myWebRequest).Method = "HEAD";
                myWebRequest.Timeout = timeout;
                myWebResponse = myWebRequest.GetResponse();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (myWebRequest != null)
                {
                    // Runs on both outcomes, ending the request before the result is returned.
                    myWebRequest.Abort();
                    myWebRequest = null;
                }
            }
        }

        /// <summary>
        /// Only shows a tip dialog and waits for it to close; nothing is opened or added.
        /// </summary>
        public async void WatchOnlineCommandHandler()
        {
            await HandyControl.Controls.Dialog.Show(new UserTipText2(), "Main")
                  .Initialize<UserTipTextViewModel>(v =>
                  {
                      v.TextTip = GetXamlResources.GetXamlString("Key115") ?? "";
                      v.TextType = true;
                  })
                  .GetResultAsync<bool>();
        }
    }
}
