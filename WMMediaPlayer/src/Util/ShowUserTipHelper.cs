/*
 * Puts a UserTipText2 on the dialog host registered under dialogToken, sets the message and
 * TextType on its UserTipTextViewModel, and returns the task for the dialog's bool result.
 */
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System.Threading.Tasks;
using WMMediaPlayer.Control;

namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 在指定的对话框宿主（token）上弹出提示
    /// </summary>
    public static class ShowUserTipHelper
    {
        /// <summary>
        /// 只有确认按钮的提示，关闭后返回
        /// </summary>
        public static Task ShowTrue(string text, string dialogToken)
        {
            // The only difference from ShowFalse is TextType false; the bool result is still
            // awaited but not handed back.
            return Dialog.Show(new UserTipText2(), dialogToken)
                .Initialize<UserTipTextViewModel>(v => { v.TextTip = text; v.TextType = false; })
                .GetResultAsync<bool>();
        }

        /// <summary>
        /// 确认/取消提示，确认返回 true
        /// </summary>
        public static Task<bool> ShowFalse(string text, string dialogToken)
        {
            return Dialog.Show(new UserTipText2(), dialogToken)
                .Initialize<UserTipTextViewModel>(v => { v.TextTip = text; v.TextType = true; })
                .GetResultAsync<bool>();
        }
    }
}
