// Stand-in for the maker's UI library under its LantanexUI name: the same view-model base and
// the message box / language-text helpers (texts come from the program's language resources).
using System.Windows;

namespace LantanexUI
{
    public class UIVm : Netpower.UI.Mvvm.UIVm
    {
    }

    public static class CUI
    {
        /// <summary>按键取界面文本（应用资源中的字符串），找不到时返回键本身</summary>
        public static string GetLang(string key) => Application.Current?.TryFindResource(key) as string ?? key;

        public static void ShowWarningMessageBox(string message)
        {
            MessageBox.Show(message, GetLang("L_Msg_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
