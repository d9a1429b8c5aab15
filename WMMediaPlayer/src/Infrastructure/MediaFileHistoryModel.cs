/*
 * A stored record that pairs a media file with a start time and a duration, keyed by Id.
 */
using System;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.Infrastructure
{
    public class MediaFileHistoryModel:DBModel
    {
        public int Id { get; set; }

        public MediaFileModel MediaFile { get; set; } 

        public DateTime StartTime { get; set; }

        public TimeSpan Duration { get; set; }


    }
}
