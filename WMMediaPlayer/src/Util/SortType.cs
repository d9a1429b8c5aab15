/*
 * A menu entry for one playlist sort option. Each setter goes through MvvmLight's Set, which
 * raises PropertyChanged only when the new value differs, so bound menu checks update with no
 * extra calls.
 */
using GalaSoft.MvvmLight;

namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 播放列表排序方式（右键菜单项）
    /// </summary>
    public class SortType : ObservableObject
    {
        private string _Codekey;
        public string Codekey { get { return _Codekey; } set { Set(ref _Codekey, value); } }

        private string _Name;
        public string Name { get { return _Name; } set { Set(ref _Name, value); } }

        /// <summary>
        /// 当前选用的排序方式
        /// </summary>
        private bool _IsChecked;
        public bool IsChecked { get { return _IsChecked; } set { Set(ref _IsChecked, value); } }

        /// <summary>
        /// 排序方向：true 升序，false 降序
        /// </summary>
        private bool _ItemIsChecked;
        public bool ItemIsChecked { get { return _ItemIsChecked; } set { Set(ref _ItemIsChecked, value); } }
    }
}
