/*
 * Backs the prompt window that FileMonitoringHelper shows through its userSprite, where
 * TipPathText holds a file path. One command dismisses the prompt, and the other launches the
 * player executable on that path with the "play" argument. Both first apply the don't-ask-again
 * checkbox by storing a flag and stopping the folder monitor, then hide the sprite and report
 * which choice was made.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Netpower.AppBase;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Input;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Stores;

namespace WMMediaPlayer.ViewModel
{
    public class ShowTextViewModel : ViewModelBase
    {
        private string _TipText = "发现一个新的视频文件，是否立即播放？";
        public string TipText
        {
            get
            {
                return _TipText;
            }
            set
            {
                _TipText = value;
                RaisePropertyChanged("TipText");
            }
        }

        private string _TipPathText = "";
        public string TipPathText
        {
            get
            {
                return _TipPathText;
            }
            set
            {
                _TipPathText = value;
                RaisePropertyChanged("TipPathText");
            }
        }

        private bool _IsCheckBox;
        public bool IsCheckBox
        {
            get
            {
                return _IsCheckBox;
            }
            set
            {
                _IsCheckBox = value;
                RaisePropertyChanged("IsCheckBox");
            }
        }

        public ICommand CloseCommand { get; set; }

        public ICommand OpenCommand { get; set; }

        public ShowTextViewModel()
        {
            CloseCommand = new RelayCommand(CloseMethod);
            OpenCommand = new RelayCommand(OpenMethod);
        }

        private void CloseMethod()
        {
            AbsentPromptMethod();
            FileMonitoringHelper.Instance.userSprite.Hide();
            AnalysisReportHelper.Report_ShowRelevanceWindow("桌面关联关闭窗口");
        }

        private void OpenMethod()
        {
            AbsentPromptMethod();
            // The path is quoted so it arrives as a single argument even with spaces, followed by
            // "play"; the executable is WMMediaPlayer.exe in the application base directory.
            StartProcess(exePath, QuoteArgument(this.TipPathText) + " play");
            FileMonitoringHelper.Instance.userSprite.Hide();
            AnalysisReportHelper.Report_ShowRelevanceWindow("桌面关联播放视频");
        }

        private void AbsentPromptMethod()
        {
            // Only a ticked checkbox stores NoMorePromptPlayer as "1" in local storage and stops
            // the folder monitor; unticked, monitoring continues.
            if (this.IsCheckBox)
            {
                AppManager.Current.DataManager.LocalStore.Set("NoMorePromptPlayer", "1");
                FileMonitoringHelper.Instance.StopFolderMonitor();
            }
        }

        private static string exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WMMediaPlayer.exe");

        /// <summary>
        /// Quotes one argument by the Windows command-line rules: a run of backslashes is written
        /// unchanged before an ordinary character, doubled plus one before a double quote so the
        /// quote stays literal, and doubled at the end so it cannot escape the closing quote.
        /// Examples: a\"b becomes "a\\\"b", C:\dir\ becomes "C:\dir\\", and null is treated as
        /// empty, giving "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? "")
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Starts the program through the shell, with null arguments treated as empty; success or
        /// failure is written only to the console, and exceptions are caught. The returned Process
        /// handle is disposed at once, which releases the handle but leaves the started program
        /// running.
        /// </summary>
        public static void StartProcess(string exePath, string arguments)
        {
            try
            {
                Process process = Process.Start(new ProcessStartInfo
                {
                    FileName = exePath,
                    Arguments = arguments ?? "",
                    UseShellExecute = true,
                    CreateNoWindow = false
                });

                if (process != null)
                {
                    Console.WriteLine($"已启动进程: {process.Id}");
                }
                else
                {
                    Console.WriteLine("启动失败");
                }
                process?.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine("启动进程出错: " + ex.Message);
            }
        }

    }
}
