/*
 * Declares a view model whose only member is an empty parameterless constructor.
 */
using System.Windows;
using System.Windows.Threading;
using WMMediaPlayer.Core;
using WMMediaPlayer.Stores;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.ViewModel
{
    public class PlayerMonitorViewModel
    {
        public PlayerMonitorViewModel() { }
    }
}
