// Stand-in for HandyControl's MessageBox window type; the player only names it in a using alias.
using System.Windows;

namespace HandyControl.Controls
{
    public sealed class MessageBox : Window
    {
        private MessageBox()
        {
        }
    }
}
