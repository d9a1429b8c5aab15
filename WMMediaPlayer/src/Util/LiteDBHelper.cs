/*
 * Stores media files, playlist entries and named player settings in one LiteDB file. Every call
 * goes through Use. Use takes a static lock, creates the folder if needed, opens the database with
 * the shared mapper, runs the action and disposes the database, so no connection stays open
 * between calls. Save inserts when the id is zero or when an update finds no document.
 */
using System;
using System.IO;
using System.Linq;
using LiteDB;
using WMMediaPlayer.Infrastructure;

namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 播放器本地数据库（LiteDB，位于用户 AppData\WMMediaPlayer 下），各方法可在任意线程调用
    /// </summary>
    public static class LiteDBHelper
    {
        private static readonly object r_lock = new object();
        /// <summary>
        /// Built once, so the DbRef and Ignore rules apply every time the database is opened.
        /// </summary>
        private static readonly BsonMapper mapper = CreateMapper();

        private static string DataBaseFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WMMediaPlayer", "MediaPlayer.db");

        private static BsonMapper CreateMapper()
        {
            var m = new BsonMapper();
            // 列表项只保存所指媒体文件的 Id；IsInDesignMode 是 ViewModelBase 的界面属性，不存
            m.Entity<MediaFileListModel>().DbRef(x => x.MediaFile);
            m.Entity<MediaFileModel>().Ignore(x => x.IsInDesignMode);
            return m;
        }

        private static T Use<T>(Func<LiteDatabase, T> action)
        {
            lock (r_lock)
            {
                // Creates the AppData folder on first use; an existing folder is left as it is.
                Directory.CreateDirectory(Path.GetDirectoryName(DataBaseFile));
                using (var db = new LiteDatabase(new ConnectionString { Filename = DataBaseFile }, mapper))
                {
                    // The action runs inside both the lock and the using block, so results must be
                    // fully read here (hence ToArray in callers) before the database is disposed.
                    return action(db);
                }
            }
        }

        /// <summary>
        /// Id 为 0 时新增（并回填 Id），否则更新
        /// </summary>
        private static bool Save<T>(LiteDatabase db, T model, int id) where T : DBModel
        {
            var col = db.GetCollection<T>();
            // If the id is nonzero but no stored document has it, Update returns false and the
            // model is inserted instead.
            if (id == 0 || !col.Update(model))
                col.Insert(model);
            // Always true. The return value only lets Save fit Use's Func signature.
            return true;
        }

        public static void SaveMediaFile(MediaFileModel mediaFile)
        {
            Use(db => Save(db, mediaFile, mediaFile.Id));
        }

        public static MediaFileModel GetMediaFileById(int id)
        {
            return Use(db => db.GetCollection<MediaFileModel>().FindById(id));
        }

        public static MediaFileModel GetMediaFileByIdentityKey(string identityKey)
        {
            return Use(db => db.GetCollection<MediaFileModel>().FindOne(x => x.IdentityKey == identityKey));
        }

        public static void SaveMediaFileList(MediaFileListModel mediaFileList)
        {
            Use(db => Save(db, mediaFileList, mediaFileList.Id));
        }

        /// <summary>
        /// 全部列表项，MediaFile 已读出
        /// </summary>
        public static MediaFileListModel[] GetAllMediaFileLists()
        {
            // Include resolves the DbRef, so each entry's MediaFile is loaded instead of holding
            // only its Id.
            return Use(db => db.GetCollection<MediaFileListModel>().Include(x => x.MediaFile).FindAll().ToArray());
        }

        /// <summary>
        /// 删除指向该媒体文件（mediaFileId 为 MediaFileModel.Id）的列表项
        /// </summary>
        public static void DeleteMediaFileList(int mediaFileId)
        {
            // A DbRef is stored as MediaFile.$id, so the query matches on that field.
            Use(db => db.GetCollection<MediaFileListModel>().DeleteMany(Query.EQ("MediaFile.$id", mediaFileId)));
        }

        public static void DeleteAllMediaFileList()
        {
            Use(db => db.GetCollection<MediaFileListModel>().DeleteAll());
        }

        /// <summary>
        /// 按名称保存设置（同名覆盖）
        /// </summary>
        public static void SavePlayerSetting(PlayerSettingModel setting)
        {
            Use(db =>
            {
                // A new setting takes the Id of a stored setting with the same name, which turns
                // the save into an update. With no match the Id stays 0 and a new document is
                // inserted.
                if (setting.Id == 0)
                    setting.Id = db.GetCollection<PlayerSettingModel>().FindOne(x => x.Name == setting.Name)?.Id ?? 0;
                return Save(db, setting, setting.Id);
            });
        }

        public static PlayerSettingModel GetPlayerSetting(string name)
        {
            // FindOne returns null when no setting has that name.
            return Use(db => db.GetCollection<PlayerSettingModel>().FindOne(x => x.Name == name));
        }
    }
}
