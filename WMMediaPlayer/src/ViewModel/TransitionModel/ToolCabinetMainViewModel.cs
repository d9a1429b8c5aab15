/*
 * Backs the tool cabinet dialog: a fixed list of four tool entries, each with its own page created
 * once in the constructor, and the selected entry whose page is shown. ShowFunction opens a tool
 * by name from outside. It selects the matching entry, casts that page's DataContext to the tool's
 * view model, and passes the file path to it on the thread pool. The close command closes the
 * given window, and the minimize command minimizes the application's main window. Result and
 * CloseAction meet HandyControl's IDialogResultable<bool> contract.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.Pay.EntityClass;
using WMMediaPlayer.Util;
using WMMediaPlayer.View.Transition;

namespace WMMediaPlayer.ViewModel.TransitionModel
{
    public class ToolCabinetMainViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// This class never sets Result or invokes CloseAction itself.
        /// </summary>
        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        /// <summary>
        /// 选择的功能
        /// </summary>
        private ToolCabinetList toolCabinet;
        /// <summary>
        /// 选择的功能
        /// </summary>
        public ToolCabinetList ToolCabinet
        {
            get { return toolCabinet; }
            set
            {
                // The notification fires on every set, so the shown page is refreshed whenever
                // ShowFunction picks an entry, even the current one.
                toolCabinet = value;
                RaisePropertyChanged("ToolCabinet");
            }
        }

        /// <summary>
        /// 工具列表
        /// </summary>
        public ObservableCollection<ToolCabinetList> CabinetLists { get; set; } = new ObservableCollection<ToolCabinetList>();

        public RelayCommand<Window> CloseToolWindowCommand { get; set; }

        public RelayCommand<Window> MinimizeWindowCommand { get; set; }

        public ToolCabinetMainViewModel()
        {
            CloseToolWindowCommand = new RelayCommand<Window>(CloseToolWindowMethod);
            MinimizeWindowCommand = new RelayCommand<Window>(MinimizeWindowMethod);
            CabinetLists = null;
            // Each page and its view model are built once here and keep their state while the
            // dialog lives. The first entry is selected by default.
            CabinetLists = new ObservableCollection<ToolCabinetList>()
            {
                new ToolCabinetList(){ItemType = 1,UserControl=new FormatViewUserControl(),ItemName=LanguageHelper.GetValue("Key50"),ItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/FormatNo.png"),SelectItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/Format.png"),SelectItemImgB=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image3.0/BlackImg/格式转换_B.png")},
                new ToolCabinetList(){ItemType = 2,UserControl=new CutOutUserControl(),ItemName=LanguageHelper.GetValue("Key51"),ItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/CutOutNo.png"),SelectItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/CutOut.png"),SelectItemImgB=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image3.0/BlackImg/视频截取_B.png")},
                new ToolCabinetList(){ItemType = 3,UserControl=new CompressUserControl(),ItemName=LanguageHelper.GetValue("Key52"),ItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/CompressNo.png"),SelectItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/Compress.png"),SelectItemImgB=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image3.0/BlackImg/视频压缩_B.png")},
                new ToolCabinetList(){ItemType = 4,UserControl=new VideoMergeUserControl(),ItemName=LanguageHelper.GetValue("Key53"),ItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/VideoMergeNo.png"),SelectItemImg=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image2.0/VideoMerge.png"),SelectItemImgB=ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer;component/Resource/Image3.0/BlackImg/视频合并_B.png")},
            };
            ToolCabinet = CabinetLists[0];
        }

        public void CloseToolWindowMethod(Window window)
        {
            // A null command parameter closes nothing.
            window?.Close();
        }

        public void MinimizeWindowMethod(Window window)
        {
            if (window != null)
            {
                // The passed window only gates the call; the application's main window is the one
                // minimized.
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
        }

        public async Task ShowFunction(string typeName, string path)
        {
            try
            {
                // typeName maps to an ItemType: transition 1, cut 2, compress 3, merge 4; any
                // other name does nothing. The entry is selected before the await, so the page
                // switches first, and the file is loaded on the thread pool.
                switch (typeName)
                {
                    case "transition":
                        // If no entry has this type, indexing [0] throws. If the page's
                        // DataContext is another type, the as cast yields null and the call inside
                        // Task.Run throws. Both end in the catch below.
                        ToolCabinet = CabinetLists.Where(e => e.ItemType == 1).ToList()[0];
                        var fModel = ToolCabinet.UserControl.DataContext as FormatViewModel;
                        await Task.Run(() =>
                        {
                            fModel.AddFileWithVideoInfo(path);
                        });
                        break;
                    case "cut":
                        ToolCabinet = CabinetLists.Where(e => e.ItemType == 2).ToList()[0];
                        var cModel = ToolCabinet.UserControl.DataContext as CutOutViewModel;
                        await Task.Run(() =>
                        {
                            cModel.AddFileWithVideoInfo(path);
                        });
                        break;
                    case "compress":
                        ToolCabinet = CabinetLists.Where(e => e.ItemType == 3).ToList()[0];
                        var pModel = ToolCabinet.UserControl.DataContext as CompressViewModel;
                        await Task.Run(() =>
                        {
                            pModel.AddFileWithVideoInfo(path);
                        });
                        break;
                    case "merge":
                        ToolCabinet = CabinetLists.Where(e => e.ItemType == 4).ToList()[0];
                        var vModel = ToolCabinet.UserControl.DataContext as VideoMergeViewModel;
                        await Task.Run(() =>
                        {
                            vModel.AddFileWithVideoInfo(path);
                        });
                        break;
                    default: break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
