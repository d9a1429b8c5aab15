// Stand-in for the Windows API Code Pack's CommonOpenFileDialog. The player uses it only as a
// folder picker (IsFolderPicker), shown here with the framework's folder dialog; FileName is the
// chosen folder.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel,
    }

    public class CommonOpenFileDialog : System.IDisposable
    {
        public string Title { get; set; }

        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Title })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;
                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }

        /// <summary>The framework dialog above is released after each ShowDialog, so nothing is left to free.</summary>
        public void Dispose()
        {
        }
    }
}
