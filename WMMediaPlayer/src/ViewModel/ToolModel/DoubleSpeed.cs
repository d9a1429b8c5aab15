/*
 * Holds one playback-speed option as a display name plus a checked flag, and raises a change
 * notification on every set so bound views refresh, even when the value has not changed.
 */
using GalaSoft.MvvmLight;

namespace WMMediaPlayer.ViewModel.ToolModel
{
    /// <summary>
    /// 倍速
    /// </summary>
    public class DoubleSpeed : ViewModelBase
    {
        public DoubleSpeed()
        {

        }
        /// <summary>
        /// Assigns through the properties, so notifications also fire during construction.
        /// </summary>
        public DoubleSpeed(string _Name, bool _IsChecked)
        {
            this.Name = _Name;
            this.IsChecked = _IsChecked;
        }
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                this._name = value;
                this.RaisePropertyChanged("Name");
            }
        }
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                this._isChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }
    }
}
