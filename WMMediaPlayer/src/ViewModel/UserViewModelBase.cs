/*
 * Base view model for dialogs that return a bool through HandyControl's IDialogResultable
 * contract. CloseMethod sets Result to false and ConfirmMethod sets it to true, and each does so
 * before invoking CloseAction, so whoever awaits the dialog reads the final value once it closes.
 */
using GalaSoft.MvvmLight;

using HandyControl.Tools.Extension;

using System;
using System.Windows.Input;

namespace WMMediaPlayer.ViewModel
{
    public class UserViewModelBase : ViewModelBase, IDialogResultable<bool>
    {
        #region 属性
        public bool Result { get; set; }

        #endregion


        #region 窗体操作
        public Action CloseAction { get; set; }
        #endregion

        #region 命令
        public ICommand CloseCommand { get; set; }

        public ICommand ConfirmCommand { get; set; }

        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        public virtual void CloseMethod()
        {
            Result = false;
            // With no CloseAction assigned, Result still changes but nothing closes.
            CloseAction?.Invoke();
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public virtual void ConfirmMethod()
        {
            Result = true;
            CloseAction?.Invoke();
        }
        #endregion
    }
}
