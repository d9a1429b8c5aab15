/*
 * Describes one entry of the tool cabinet: a numeric type, a localized name, three icons and the
 * page shown when the entry is selected. ToolCabinetMainViewModel creates the entries, binds its
 * selected entry to one of them, and uses ItemType to find an entry and the page's DataContext to
 * reach that tool's view model. Every setter raises a change notification, even for an unchanged
 * value, so bound icons and the hosted page update at once.
 */
using GalaSoft.MvvmLight;
using HandyControl.Tools.Extension;
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WMMediaPlayer.Pay.EntityClass;
using WMMediaPlayer.Util;
using WMMediaPlayer.View.Transition;

namespace WMMediaPlayer.ViewModel.TransitionModel
{
    public class ToolCabinetList : ViewModelBase
    {
        /// <summary>
        /// 功能类型
        /// </summary>
        private int _ItemType;
        /// <summary>
        /// 功能类型
        /// </summary>
        public int ItemType
        {
            get { return _ItemType; }
            set
            {
                // Values 1–4 are assigned in ToolCabinetMainViewModel's constructor, and
                // ShowFunction finds entries by them.
                _ItemType = value;
                RaisePropertyChanged("ItemType");
            }
        }
        /// <summary>
        /// 功能名称
        /// </summary>
        private string _ItemName;
        /// <summary>
        /// 功能名称
        /// </summary>
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                _ItemName = value;
                RaisePropertyChanged("ItemName");
            }
        }
        /// <summary>
        /// 正常图标
        /// </summary>
        private ImageSource _ItemImg;
        /// <summary>
        /// 正常图标
        /// </summary>
        public ImageSource ItemImg
        {
            get { return _ItemImg; }
            set
            {
                _ItemImg = value;
                RaisePropertyChanged("ItemImg");
            }
        }
        /// <summary>
        /// 选中图标
        /// </summary>
        private ImageSource _SelectItemImg;
        /// <summary>
        /// 选中图标
        /// </summary>
        public ImageSource SelectItemImg
        {
            get { return _SelectItemImg; }
            set
            {
                _SelectItemImg = value;
                RaisePropertyChanged("SelectItemImg");
            }
        }
        /// <summary>
        /// 选中图标
        /// </summary>
        private ImageSource _SelectItemImg_b;
        /// <summary>
        /// 选中图标
        /// </summary>
        public ImageSource SelectItemImgB
        {
            // A third icon, loaded from a different image folder than the other two.
            get { return _SelectItemImg_b; }
            set
            {
                _SelectItemImg_b = value;
                RaisePropertyChanged("SelectItemImgB");
            }
        }
        /// <summary>
        /// 显示页面
        /// </summary>
        private UserControl _userControl;
        /// <summary>
        /// 显示页面
        /// </summary>
        public UserControl UserControl
        {
            get { return _userControl; }
            set
            {
                // One page instance per entry. ShowFunction casts its DataContext to the tool's
                // view model, so that page must carry the matching one.
                _userControl = value;
                RaisePropertyChanged("UserControl");
            }
        }
    }
}
