/*
 * Popup that gives a true or false answer through HandyControl's IDialogResultable: each mouse
 * handler sets Result, then calls CloseAction, which whoever shows the popup assigns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HandyControl.Tools.Extension;

namespace WMMediaPlayer.View.Component.Dialog
{
    /// <summary>
    /// TryOutPopupView.xaml 的交互逻辑
    /// </summary>
    public partial class TryOutPopupView : UserControl,IDialogResultable<bool>

    {
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public TryOutPopupView()
        {
            InitializeComponent();
            // Binds the XAML to this control's own properties.
            this.DataContext = this;
        }

        private void ImageCloseBtn(object sender, MouseButtonEventArgs e)
        {
            // Result is set before CloseAction so it is ready when the caller reads it after the
            // close.
            this.Result = false;
            // If no CloseAction was assigned, the click only records Result.
            this.CloseAction?.Invoke();
        }

        private void BorderCloseBtn(object sender, MouseButtonEventArgs e)
        {
            this.Result = true;
            this.CloseAction?.Invoke();
        }
    }
}
