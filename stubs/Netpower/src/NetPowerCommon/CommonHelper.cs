// Stand-in for the maker's common helpers (NetPowerCommon): the "contact us" view, here a plain
// message box.
using System.Windows;

namespace NetPowerCommon
{
    public static class CommonHelper
    {
        public static void ShowContactUsView()
        {
            MessageBox.Show("联系我们", "联系我们");
        }
    }
}
