/*
 * Describes one media file for both the UI and the database: path, name, size, creation time,
 * video size, codec, duration, thumbnail bytes, position, play time and subtitle paths. Name,
 * Duration, mPosition, PlayTime and InvalidValse raise change notifications when set, while the
 * other properties do not. Models are stored and found through LiteDBHelper, with IdentityKey as
 * the lookup key that OpenFileViewModelBase builds before deciding whether a file is already
 * known.
 */
using GalaSoft.MvvmLight;
using System;
using WMMediaPlayer.Util;
using System.IO;

namespace WMMediaPlayer.Infrastructure
{
    public class MediaFileModel : ViewModelBase, DBModel
    {
        public int Id { get; set; }

        public string Path { get; set; }

        public byte[] Preview { get; set; }
        string _Name;
        public string Name 
        {
            get { return _Name; }
            set {
                _Name = value;
                RaisePropertyChanged("Name");
            }
        }
        public long FileSize { get; set; }
        public bool IsNetworkUrl { get; set; }
        public System.DateTime CreateTime { get; set; }

        public TimeSpan _Duration { get; set; }
        public TimeSpan Duration
        {
            get { return _Duration; }
            set {
                _Duration = value;
                this.RaisePropertyChanged("Duration");
            }
        }

        /// <summary>
        /// Whole seconds, truncated: 90.9 seconds gives 90.
        /// </summary>
        public long Duration_TotalSeconds {
            get { return (long)_Duration.TotalSeconds;  }
        }
        public int VideoWidth { get; set; }
        public int VideoHeight { get; set; }

        public string Decodec { get; set; }


        TimeSpan _Position;
        public TimeSpan mPosition 
        {
            get
            {
                return  _Position;
            }
            set
            {
                _Position = value;
                this.RaisePropertyChanged("mPosition");
            }
        }

        public string IdentityKey { get; set; }

        TimeSpan _PlayTime { get; set; }
        public TimeSpan PlayTime
        {
            get { return _PlayTime; }
            set {
              _PlayTime = value;
                this.RaisePropertyChanged("PlayTime");
            }
        }

        public long PlayTime_TotalSeconds {
            get { return (long)_PlayTime.TotalSeconds; }
        }
        bool _InvalidValse { get; set; }
        public bool InvalidValse { get { return _InvalidValse; }  set {
                _InvalidValse = value;
                this.RaisePropertyChanged("InvalidValse");
            } }

        public string SubtitlePaths { get; set; }

        /// <summary>
        /// Joins the creation time to the second, the path and the byte size with no separators. It
        /// must be called after those three fields are filled, as CreateNewMediaFileModel does
        /// before storing the result in IdentityKey.
        /// </summary>
        public string GetIdentityKey() {
            return CreateTime.ToString("yyyyMMddHHmmss") + Path + FileSize.ToString();
        }


        /// <summary>
        /// Returns whatever LiteDBHelper finds for the key. Callers treat null as not stored.
        /// </summary>
        public static MediaFileModel GetMediaFileModel(string identityKey)
        {
           return  LiteDBHelper.GetMediaFileByIdentityKey(identityKey);
        }

        public void Save()
        {
             LiteDBHelper.SaveMediaFile(this);
        }

        public string SuffixFormat {
            get {

                // Taken from Name, not Path, so "clip.mp4" gives ".mp4".
                return System.IO.Path.GetExtension(Name);

            }
        }
    }
}
