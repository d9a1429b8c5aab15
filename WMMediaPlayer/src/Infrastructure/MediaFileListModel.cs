/*
 * One playlist row as stored in the database, pointing at a MediaFileModel. Instances are saved
 * one at a time through LiteDBHelper. The static members read all rows, delete one row by Id, or
 * clear them all.
 */
using GalaSoft.MvvmLight;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.Infrastructure
{
    public class MediaFileListModel : DBModel
    {
        public int Id { get; set; }

        MediaFileModel _mediaFile;
        public MediaFileModel MediaFile
        {
            get { return _mediaFile;
            }
            set { _mediaFile = value; }
        }

        private MediaFileModel LoadMediaFile(int mediaFileId)
        {
            return LiteDBHelper.GetMediaFileById(mediaFileId);
        }

        public void Save()
        {
            LiteDBHelper.SaveMediaFileList(this);
        }

        public static MediaFileListModel[] GetMediaFileLists()
        {
            return LiteDBHelper.GetAllMediaFileLists();
        }

        /// <summary>
        /// This Id is the row's own Id, not the media file's.
        /// </summary>
        public static void DeleteMediaFileList(int id) {
            LiteDBHelper.DeleteMediaFileList(id);

        }

        public static void DeleteAllMediaFileList()
        {
            LiteDBHelper.DeleteAllMediaFileList();

        }


    }
}
