/*
 * Abstract base for the video tool view models. It collects paths from file dialogs and hands each
 * one to the derived AddFileWithVideoInfo. It keeps the export folder persisted in OutPath.ini
 * next to the executable, fills the option lists the pickers bind to, and opens Explorer on
 * output. The constructor wires the commands, builds the lists and then loads or seeds the ini
 * path, so ExportCustomPath holds the saved folder before any command runs. OpenVipView gates paid
 * features through PayHelp.
 */
using FFMpegCore;

using FormatFactoryModel.ClassEntity;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using HandyControl.Tools.Extension;

using Infrastructure;
using Infrastructure.Service;

using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using WMMediaPlayer.Pay;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.ViewModel
{
    public abstract class VideoViewModelBase : ViewModelBase, IDialogResultable<bool>
    {
        #region 是否vip
        /// <summary>
        /// 视频数量
        /// </summary>
        private int videoInfosCount;

        /// <summary>
        /// Notifies on every set, even when the count is unchanged.
        /// </summary>
        public int VideoInfosCount
        {
            get { return videoInfosCount; }
            set
            {
                videoInfosCount = value;
                RaisePropertyChanged(nameof(VideoInfosCount));
            }
        }

        #endregion

        #region 私有属性
        private IniFile iniFile;
        /// <summary>
        /// 所有支持的视频文件格式
        /// </summary>
        public Regex VideoFormatRegx = new Regex(@"\.(gif|mp4|avi|mkv|webm|flv|mov|rm|rmvb|ts|m4v|ogg|ogv|dv|mxf|aif)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// 所有支持的音频文件格式
        /// </summary>
        public Regex AudioFormatRegx = new Regex(@"\.(mp3|wav|ogg|flac|mp2|m4a|awb|ac3|arm|wma|aac|ape)$", RegexOptions.IgnoreCase);

        private IToastService mToastService { get; set; }

        /// <summary>
        /// Default export folder is WMVideoPlay\Videos under SpecialFolder.Personal. The
        /// constructor replaces it when OutPath.ini already holds a path.
        /// </summary>
        private string exportCustomPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "WMVideoPlay", "Videos");
        #endregion

        #region 属性
        public string ExportCustomPath
        {
            get
            {
                // Every read re-creates the folder if it is missing. A failed create is swallowed,
                // so the getter can still return a path that does not exist, and
                // OpenOutPutFileMethod's Directory.Exists check then makes that method do nothing.
                if (!Directory.Exists(exportCustomPath))
                    try
                    {
                        Directory.CreateDirectory(exportCustomPath);
                    }
                    catch (System.Exception)
                    {
                        // ignored 文件夹创建失败
                    }
                return exportCustomPath;
            }
            // MvvmLight's Set writes and notifies only when the value differs. It does not touch
            // the ini file, so a caller that must persist the path writes it itself, as
            // ChangeExportPath does.
            set => Set(ref exportCustomPath, value);
        }

        public IniFile _IniFile
        {
            get
            {
                return iniFile;
            }
        }

        string _filePath;

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Notifies only on a real change, unlike the other setters here, which raise on
                // every assignment.
                if (_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged(() => FilePath);
                }
            }
        }

        private string migrationText;

        public string MigrationText { get => migrationText; set { migrationText = value; RaisePropertyChanged(nameof(MigrationText)); } }
        private bool isSuccess;

        public bool IsSuccess { get => isSuccess; set { isSuccess = value; RaisePropertyChanged(nameof(IsSuccess)); } }

        /// <summary>
        /// 视频格式类型
        /// </summary>
        public ObservableCollection<AudioDecodeFormatType> VideoFormats { get; set; } = new ObservableCollection<AudioDecodeFormatType>();

        /// <summary>
        /// 视频帧率
        /// </summary>
        public ObservableCollection<AudioDecodeFormatType> VideoFrameRates { get; set; } = new ObservableCollection<AudioDecodeFormatType>();

        /// <summary>
        /// 视频比特率
        /// </summary>
        public ObservableCollection<AudioBitRate> VideoBitRates { get; set; } = new ObservableCollection<AudioBitRate>();

        /// <summary>
        /// 视频压缩比列表
        /// </summary>
        public ObservableCollection<AudioOutPutCode> Proportions { get; set; } = new ObservableCollection<AudioOutPutCode>();
        #endregion


        #region 窗体操作
        /// <summary>
        /// Close hook of the IDialogResultable contract. CloseUserControl invokes it before closing
        /// _window.
        /// </summary>
        public Action CloseAction { get; set; }

        #endregion

        #region 命令
        private string buttonText;

        public string ButtonText
        {
            get { return buttonText; }
            set { buttonText = value; RaisePropertyChanged(nameof(ButtonText)); }
        }
        private double scheduleValue;

        public double ScheduleValue
        {
            get { return scheduleValue; }
            set { scheduleValue = value; RaisePropertyChanged(nameof(ScheduleValue)); }
        }

        /// <summary>
        /// 选择输出目录命令
        /// </summary>
        public RelayCommand SelectPathCommand { get; set; }

        /// <summary>
        /// 打开输出文件夹并选中位置命令
        /// </summary>
        public RelayCommand OpenOutPutFileSelectCommand { get; set; }

        /// <summary>
        /// 打开输出文件夹命令
        /// </summary>
        public RelayCommand OpenOutPutFileCommand { get; set; }

        /// <summary>
        /// 开始转换
        /// </summary>
        public RelayCommand ConvertCommand { get; set; }

        /// <summary>
        /// 清空列表
        /// </summary>
        public RelayCommand EmptyCommand { get; set; }

        /// <summary>
        /// 添加视频文件
        /// </summary>
        public RelayCommand AddFileCommand { get; set; }
        /// <summary>
        /// 添加音频文件
        /// </summary>
        public RelayCommand AddAudioFileCommand { get; set; }

        /// <summary>
        /// 关闭程序
        /// </summary>
        public RelayCommand CloseCommand { get; set; }
        /// <summary>
        /// 关闭提醒消息
        /// </summary>
        public RelayCommand TipCloseCommand { get; set; }

        /// <summary>
        /// 最小化程序
        /// </summary>
        public RelayCommand MinimizeWindowCommand { get; set; }

        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand CancellationCommand { get; set; }

        /// <summary>
        /// 拖拽文件列表
        /// </summary>
        public RelayCommand<DragEventArgs> DropCommand { get; set; }

        #endregion

        /// <summary>
        /// Seven commands are created here. ConvertCommand, EmptyCommand, TipCloseCommand,
        /// CancellationCommand, DropCommand and OpenOutPutFileSelectCommand stay null until a
        /// derived class or other caller assigns them.
        /// </summary>
        public VideoViewModelBase()
        {
            CloseCommand = new RelayCommand(CloseUserControl, false);
            AddFileCommand = new RelayCommand(AddFileMethon, false);
            AddAudioFileCommand = new RelayCommand(AddAudioFileMethon, false);

            SelectPathCommand = new RelayCommand(ChangeExportPath, false);
            // The lambda reads ExportCustomPath when it runs, not when it is built. It therefore
            // follows later path changes, and the getter re-creates a missing folder before
            // Explorer is started.
            OpenOutPutFileCommand = new RelayCommand(() => OpenOutPutFileMethod(ExportCustomPath), false);
            MinimizeWindowCommand = new RelayCommand(MinimizeWindowMethod, false);
            // LoadedCommand expects the hosting Window as its parameter; OnLoadedMethod returns at
            // once when it gets null.
            LoadedCommand = new RelayCommand<Window>(OnLoadedMethod, false);
            SetList();

            iniFile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "OutPath.ini");
            // On first run there is no OutPath/Path key, so the default folder is written, and
            // reading ExportCustomPath also creates it. On later runs the saved path, such as one
            // picked through ChangeExportPath, replaces the default.
            if (iniFile.KeyExists("OutPath", "Path"))
            {
                ExportCustomPath = iniFile.Read("OutPath", "Path");
            }
            else
                iniFile.Write("OutPath", "Path", ExportCustomPath);
        }

        /// <summary>
        /// Window used by the minimize and close methods; null means neither has anything to act
        /// on.
        /// </summary>
        public Window _window;
        /// <summary>
        /// 最小化窗口方法
        /// </summary>
        public void MinimizeWindowMethod()
        {
            if (_window != null)
                _window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 关闭UserControl控件方法
        /// </summary>
        public virtual void CloseUserControl()
        {
            // CloseAction is invoked before the window closes, so a dialog host is signalled
            // first.
            CloseAction?.Invoke();
            _window?.Close();
            // Cleared after closing, so a later minimize or close call finds null and skips the
            // closed window.
            _window = null;
        }

        /// <summary>
        /// 文件方法
        /// </summary>
        public virtual async void AddFileMethon()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = App.Current.Resources["VideoFormat"] + "|*.gif; *.mp4; *.avi; *.mkv; *.webm; *.flv; *.mov; *.rm; *.rmvb; *.ts; *.m4v;*.vob;*.wmv;*.ogg;*.ogv;*.f4v;*.dv;*.mxf;*.aif;",
                Multiselect = true//是否选择多个文件
            };

            // Multiselect lets FileNames carry several paths, which the loop handles one by one.
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                var filePaths = openFileDialog.FileNames;
                // Each file is awaited before the next one starts. AddFileWithVideoInfo therefore
                // runs on a thread-pool thread for one path at a time, in the order the dialog
                // returns them, and the UI thread stays free between files.
                foreach (var fileName in filePaths)
                    await Task.Run(() =>
                    {
                        AddFileWithVideoInfo(fileName);
                    });
            }
        }

        /// <summary>
        /// 音频文件方法
        /// </summary>
        public virtual async void AddAudioFileMethon()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = App.Current.Resources["mVideoConvert"] + " (*.mp3, *.wav, *.ogg, *.flac, *.mp2, *.m4a, *.awb, *.ac3, *.arm, *.wma, *.aac, *.ape)|*.mp3;*.wav;*.ogg;*.flac;*.mp2;*.m4a;*.awb;*.ac3;*.arm;*.wma;*.aac;*.ape|All Files (*.*)|*.*",
                Multiselect = true//是否选择多个文件
            };
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                var filePaths = openFileDialog.FileNames;
                // Same sequential thread-pool loop as AddFileMethon.
                foreach (var fileName in filePaths)
                    await Task.Run(() =>
                    {
                        AddFileWithVideoInfo(fileName);
                    });
            }
        }

        /// <summary>
        /// Ready-made audio filter text that lacks a leading label, so a caller prepends its own
        /// text, as AddAudioFileMethon does inline with the mVideoConvert resource.
        /// </summary>
        public static string Mp3String = $@"(*.mp3, *.wav, *.ogg, *.flac, *.mp2, *.m4a, *.awb, *.ac3, *.arm, *.wma, *.aac, *.ape)|*.mp3;*.wav;*.ogg;*.flac;*.mp2;*.m4a;*.awb;*.ac3;*.arm;*.wma;*.aac;*.ape|All Files (*.*)|*.*";

        /// <summary>
        /// Begins with the "|" separator, so it has to follow a description: resource text +
        /// Mp4String yields the same filter AddFileMethon builds inline.
        /// </summary>
        public static string Mp4String = @"|*.gif; *.mp4; *.avi; *.mkv; *.webm; *.flv; *.mov; *.rm; *.rmvb; *.ts; *.m4v;*.vob;*.wmv;*.ogg;*.ogv;*.f4v;*.dv;*.mxf;*.aif;";


        /// <summary>
        /// Called on a thread-pool thread from the two add-file methods, but on the UI thread from
        /// OnLoadedMethod.
        /// </summary>
        public abstract void AddFileWithVideoInfo(string fileName);

        /// <summary>
        /// On window load it asks for one file, using the filter held by the OpenFiles view model.
        /// A chosen file is added and stored in FilePath. Cancelling closes the window, so the tool
        /// window does not stay open without input.
        /// </summary>
        public virtual void OnLoadedMethod(Window obj)
        {
            if (obj == null) return;
            OpenFileDialog openFile = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = App.Locator.OpenFiles.diaLogFilter,
                RestoreDirectory = true
            };
            openFile.Title = "选择文件";
            if (openFile.ShowDialog(obj).GetValueOrDefault())
            {
                AddFileWithVideoInfo(openFile.FileName);
                // FilePath is set only after AddFileWithVideoInfo returns, so an override still
                // sees the previous value there.
                FilePath = openFile.FileName;
            }
            else
            {
                obj?.Close();
            }
        }

        /// <summary>
        /// 修改默认输出路径
        /// </summary>
        public void ChangeExportPath()
        {
            try
            {
                using (CommonOpenFileDialog dialog = new CommonOpenFileDialog
                {
                    Title = GetXamlResources.GetXamlString("Key8"),
                    IsFolderPicker = true,
                })
                {
                    // Cancel leaves both the path and the ini file untouched.
                    if (dialog.ShowDialog() != CommonFileDialogResult.Ok) return;
                    ExportCustomPath = dialog.FileName;
                    // Persisting here is what the constructor's ini read picks up on the next
                    // start.
                    iniFile.Write("OutPath", "Path", ExportCustomPath);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Replaces all four collections with new instances and then raises PropertyChanged for
        /// each. Their auto-property setters do not notify, so without these raises, bindings would
        /// keep the empty collections from the initializers.
        /// </summary>
        private void SetList()
        {
            // Holds a localized Key48 entry followed by the numeric strings 24, 30 and 60;
            // TypeName and Name are identical in each entry.
            VideoFormats = new ObservableCollection<AudioDecodeFormatType>
            {
                new AudioDecodeFormatType ()
                {
                    TypeName = GetXamlResources.GetXamlString("Key48"),
                    Name = GetXamlResources.GetXamlString("Key48"),
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "24",
                    Name = "24",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "30",
                    Name = "30",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "60",
                    Name = "60",
                },
            };

            // Each entry pairs a label in TypeName with a width:height string in Name, for example
            // "720p(1280*720)" maps to "1280:720". The first and last entries use localized text
            // for both fields.
            VideoFrameRates = new ObservableCollection<AudioDecodeFormatType>
            {
                new AudioDecodeFormatType ()
                {
                    TypeName = GetXamlResources.GetXamlString("Key48"),
                    Name = GetXamlResources.GetXamlString("Key48"),
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "360p(480*360)",
                    Name = "480:360",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "480p(640*480)",
                    Name = "640:480",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "720p(1280*720)",
                    Name = "1280:720",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "1080p(1920*1080)",
                    Name = "1920:1080",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "2k(2560*1440)",
                    Name = "2560:1440",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = "4k(4096*2160)",
                    Name = "4096:2160",
                },
                new AudioDecodeFormatType ()
                {
                    TypeName = GetXamlResources.GetXamlString("Key87"),
                    Name = GetXamlResources.GetXamlString("Key87"),
                },
            };

            // Description is the shown label and Name the short form, for example "1200kbps" maps
            // to "1200k". The first entry again uses the Key48 text for both fields.
            VideoBitRates = new ObservableCollection<AudioBitRate>
            {
                new AudioBitRate (){ Description = GetXamlResources.GetXamlString("Key48"), Name= GetXamlResources.GetXamlString("Key48") },
                new AudioBitRate (){ Description= "128kbps", Name= "128k"},
                new AudioBitRate (){ Description= "256kbps", Name= "256k"},
                new AudioBitRate (){ Description= "384kbps", Name= "384k"},
                new AudioBitRate (){ Description= "512kbps", Name= "512k"},
                new AudioBitRate (){ Description= "768kbps", Name= "768k"},
                new AudioBitRate (){ Description= "1200kbps", Name= "1200k"},
                new AudioBitRate (){ Description= "1600kbps", Name= "1600k"},
                new AudioBitRate (){ Description= "2400kbps", Name= "2400k"},
                new AudioBitRate (){ Description= "3600kbps", Name= "3600k"},
                new AudioBitRate (){ Description= "5000kbps", Name= "5000k"},
                new AudioBitRate (){ Description= "7500kbps", Name= "7500k"},
                new AudioBitRate (){ Description= "10000kbps", Name= "10000k"},
                new AudioBitRate (){ Description= "20000kbps", Name= "20000k"},
            };

            // Three entries map localized descriptions to the numeric strings 18, 23 and 28.
            Proportions = new ObservableCollection<AudioOutPutCode>
            {
                new AudioOutPutCode(){
                    Description = GetXamlResources.GetXamlString("Key88"),
                    Name = "18"
                },
                new AudioOutPutCode(){
                    Description =GetXamlResources.GetXamlString("Key89"),
                    Name = "23"
                },
                new AudioOutPutCode(){
                    Description =  GetXamlResources.GetXamlString("Key90"),
                    Name = "28"
                }
            };

            RaisePropertyChanged(nameof(VideoFormats));
            RaisePropertyChanged(nameof(VideoFrameRates));
            RaisePropertyChanged(nameof(VideoBitRates));
            RaisePropertyChanged(nameof(Proportions));
        }

        /// <summary>
        /// 打开输出文件夹
        /// </summary>
        public void OpenOutPutFileMethod(string OutPutPtah)
        {
            // Does nothing when the folder is missing. For OutPutPtah = C:\Out the arguments
            // become /select,C:\Out\.
            if (Directory.Exists(OutPutPtah))
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = "explorer",
                    Arguments = "/select," + OutPutPtah + "\\"
                });
            }
        }

        /// <summary>
        /// 打开输出文件夹并选中文件
        /// </summary>
        public void OpenOutPutFileSelectMethod(string OutPutFilePtah)
        {
            // A null or empty path returns early, and a path to a missing file also does nothing.
            // For C:\Out\a.mp4 the arguments are /select, "C:\Out\a.mp4", which opens the
            // containing folder with that file highlighted.
            if (string.IsNullOrEmpty(OutPutFilePtah)) return;
            if (File.Exists(OutPutFilePtah))
            {
                Process.Start(new ProcessStartInfo()
                {
                    Arguments = " /select, \"" + OutPutFilePtah + "\"",
                    FileName = "explorer.exe"
                });
            }
        }

        /// <summary>
        /// Result of the IDialogResultable contract; nothing in this class assigns it.
        /// </summary>
        public bool Result { get; set; }
        /// <summary>
        /// 判断是否为vip
        /// </summary>
        /// <returns></returns>
        public async Task<bool> OpenVipView(string token)
        {
            // An existing VIP skips the payment window. Otherwise the result of ShowVIPWindow,
            // opened with the VideoCompile payment path and the given token, decides.
            if (PayHelp.Instance.IsVip)
            {
                return true;
            }
            return await PayHelp.Instance.ShowVIPWindow(AnalysisReportEnum.PaymentPath.VideoCompile, token);
        }
    }
}
