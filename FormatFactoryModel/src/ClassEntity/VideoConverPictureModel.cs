/*
 * Holds a time range and three integer settings, and raises PropertyChanged on every property
 * assignment so that bound listeners see each change.
 */
using System;
using System.ComponentModel;

namespace FormatFactoryModel.ClassEntity
{
    public class VideoConverPictureModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional call skips raising the event instead of
            // throwing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public VideoConverPictureModel()
        {
            // Defaults go through the public setters, but no handler can be attached yet, so these
            // raise nothing; the start range is 0 to 1 second.
            StartTime = TimeSpan.Zero;
            EndTime = TimeSpan.FromSeconds(1);
            PerSecond = 1;
            PictureCount = 3;
            Resolution = 0;
        }

        /// <summary>
        /// Each setter stores and notifies without comparing to the old value, so assigning the
        /// same value still raises the event.
        /// </summary>
        TimeSpan starttime { get; set; }
        public TimeSpan StartTime
        {
            get
            {
                return starttime;
            }
            set
            {
                // Values are stored as given; nothing here keeps StartTime before EndTime or
                // rejects negative numbers.
                starttime = value;
                RaisePropertyChanged(nameof(StartTime));
            }
        }
        TimeSpan endtime { get; set; }
        public TimeSpan EndTime
        {
            get
            {
                return endtime;
            }
            set
            {
                endtime = value;
                RaisePropertyChanged(nameof(EndTime));
            }
        }

        int persecond { get; set; }
        public int PerSecond
        {
            get
            {
                return persecond;
            }
            set
            {
                persecond = value;
                RaisePropertyChanged(nameof(PerSecond));
            }
        }
        int picturecount { get; set; }
        public int PictureCount
        {
            get
            {
                return picturecount;
            }
            set
            {
                picturecount = value;
                RaisePropertyChanged(nameof(PictureCount));
            }
        }
        int resolution { get; set; }
        public int Resolution
        {
            get
            {
                return resolution;
            }
            set
            {
                // Resolution starts at 0.
                resolution = value;
                RaisePropertyChanged(nameof(Resolution));
            }
        }
    }
}
