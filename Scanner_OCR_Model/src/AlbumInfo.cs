/*
 * Stores document albums as AlbumInfo rows and offers static read, create and delete operations.
 * Each operation opens its own short-lived SqliteDbContext and disposes it before returning, so
 * the entities it returns are no longer tracked by any context. An album is linked to its photos
 * only by the integer PhotoInfo.AlbumID, so deleting an album also removes every PhotoInfo row
 * that carries its ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scanner_OCR_Model
{
    /// <summary>
    /// 文档相册
    /// </summary>
    public class AlbumInfo
    {
        public AlbumInfo(string title)
        {
            Title = title;
        }
        public AlbumInfo()
        {

        }

        /// <summary>
        /// The private setter leaves this to EF, which fills it in from the inserted row when
        /// SaveChanges runs.
        /// </summary>
        public int ID { get; private set; }
        public string Title { get; set; }
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 获取文档目录
        /// </summary>
        /// <returns></returns>
        public static AlbumInfo[] GetAlbumInfos()
        {
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                return scannerContext.AlbumInfos.ToArray();
            }
        }
        /// <summary>
        /// 获取文档目录
        /// </summary>
        /// <param name="id">文档ID</param>
        /// <returns></returns>
        public static AlbumInfo GetAlbumInfoByID(int id)
        {
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                // Returns null when no album has this ID.
                return scannerContext.AlbumInfos.FirstOrDefault(v => v.ID == id);
            }
        }
        /// <summary>
        /// 保存文档目录
        /// </summary>
        /// <returns></returns>
        public AlbumInfo Save()
        {
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                // Add returns this same instance, and its ID becomes valid only after SaveChanges
                // inserts the row. CreateTime is stored as whatever the caller assigned
                // beforehand.
                var album = scannerContext.AlbumInfos.Add(this);
                scannerContext.SaveChanges();
                return album;
            }
        }
        /// <summary>
        /// 删除文档
        /// </summary>
        /// <param name="id">文档ID</param>
        public static void DeleteAlbumInfoByID(int id)
        {
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                var item = scannerContext.AlbumInfos.FirstOrDefault(v => v.ID == id);
                if (item != null)
                    scannerContext.AlbumInfos.Remove(item);

                // Matching photos are removed even when no album row was found, and the single
                // SaveChanges below commits both removals together.
                var photoInfos = scannerContext.PhotoInfos.Where(v => v.AlbumID == id);
                foreach (var photoItem in photoInfos)
                {
                    scannerContext.PhotoInfos.Remove(photoItem);
                }

                scannerContext.SaveChanges();
            }
        }
    }
}
