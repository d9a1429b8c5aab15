/*
 * A context menu built as a Grid from XAML, with no behaviour in code.
 */
using Netpower.Models;
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.ViewModel;
using WMMediaPlayer;
namespace WMMediaPlayer.View
{
    /// <summary>
    /// UserContextMenu.xaml 的交互逻辑
    /// </summary>
    public partial class UserContextMenu : Grid
    {
        public UserContextMenu()
        {
            InitializeComponent();
        }
    }
}
