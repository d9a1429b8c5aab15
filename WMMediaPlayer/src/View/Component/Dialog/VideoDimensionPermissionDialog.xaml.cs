/*
 * Dialog that asks for a yes or no and reports it through IDialogResultable: one button handler
 * sets Result true, the other false, and both then call CloseAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using HandyControl.Tools.Extension;

namespace WMMediaPlayer.View.Component.Dialog
{
    /// <summary>
    /// VideoDimensionPermissionDialog.xaml 的交互逻辑
    /// </summary>
    public partial class VideoDimensionPermissionDialog : UserControl,IDialogResultable<bool>
    {
        public bool Result { get; set; }
        public Action CloseAction { get; set; }

        public VideoDimensionPermissionDialog()
        {
            InitializeComponent();
            // The control is its own binding source, so XAML binds directly to its properties.
            this.DataContext = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Result must be set before CloseAction runs, because the code that closes the dialog
            // reads it afterwards.
            this.Result = true;
            this.CloseAction?.Invoke();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Result = false;
            // Does nothing if CloseAction is unset.
            this.CloseAction?.Invoke();
        }
    }
}
