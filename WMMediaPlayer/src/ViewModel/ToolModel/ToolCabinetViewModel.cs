/*
 * Handles a choice from the tool cabinet. The command gets a string key, closes the cabinet, and
 * then either runs the player's capture-image command or opens one of four video tool windows as a
 * modal dialog owned by the main window.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Unosquare.FFME.Common;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Pay.Enums;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Util;
using WMMediaPlayer.View.NewTransition;
using Application = System.Windows.Application;

namespace WMMediaPlayer.ViewModel.ToolModel
{
    public class ToolCabinetViewModel
    {
        public ICommand SelectItemCommand { get; set; }

        public ToolCabinetViewModel()
        {
            SelectItemCommand = new RelayCommand<string>(SelectItemMethod);
        }

        private void SelectItemMethod(string item)
        {
            // A null or empty key returns before the cabinet is closed; an unknown key closes it
            // but does nothing else.
            if (string.IsNullOrEmpty(item))
                return;

            App.Locator.PlayerController.ShowToolCabinet = false;
            switch (item)
            {
                case "0":
                    App.Locator.PlayerController.CaptureMediaFileImageCommand.Execute(null);
                    break;
                case "1":
                    // ShowDialog blocks until the tool window closes.
                    new VideoClipView() { Owner = Application.Current.MainWindow }.ShowDialog();
                    break;
                case "2":
                    new VideoTranscodeView() { Owner = Application.Current.MainWindow }.ShowDialog();
                    break;
                case "3":
                    new VideoCompressionView() { Owner = Application.Current.MainWindow }.ShowDialog();
                    break;
                case "4":
                    new VideoDenoisingView() { Owner = Application.Current.MainWindow }.ShowDialog();
                    break;
            }
        }

    }
}
