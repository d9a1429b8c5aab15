/*
 * Represents one scanned image with its bytes, file details and recognized text, stored in the
 * PhotoInfo table. Its properties raise PropertyChanged so that bound views refresh. The NotMapped
 * properties (recognition state, error code and damaged flag) exist only in memory and return to
 * their defaults whenever rows are reloaded. SaveAsAlbum first inserts an album to obtain its ID,
 * stamps that ID onto each photo, and then inserts the photos. GetPhotoInfoByAlbumID reads them
 * back in CreateTime order.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Scanner_OCR_Model
{
    /// <summary>
    /// 扫描图片信息类
    /// </summary>
    public class PhotoInfo: System.ComponentModel.INotifyPropertyChanged
    {
        public PhotoInfo()
        {

        }
        /// <summary>
        /// 图片ID
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// 文档相册ID
        /// </summary>
        public int AlbumID { get; set; }
        private byte[] binaryData;

        /// <summary>
        /// Set when the object is constructed. For rows loaded from the database, EF overwrites it
        /// with the stored time, and GetPhotoInfoByAlbumID sorts by that value.
        /// </summary>
        public DateTime CreateTime { get; private set; } = DateTime.Now;

        public byte[] BinaryData
        {
            get
            {
                return binaryData;
            }
            set
            {
                binaryData = value;
                // Raised after the field is assigned, so handlers read the new value.
                RaisePropertyChanged("BinaryData");
            }
        }
        private string filePath;
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
                RaisePropertyChanged("FilePath");
            }
        }
        private bool isScreenHost;
        public bool IsScreenHost
        {
            get
            {
                return isScreenHost;
            }
            set
            {
                isScreenHost = value;
                RaisePropertyChanged("IsScreenHost");
            }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        private string fileName;
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        /// <summary>
        /// 识别内容
        /// </summary>
        private string recognizeContent;
        public string RecognizeContent
        {
            get
            {
                return recognizeContent;
            }
            set
            {
                recognizeContent = value;
                RaisePropertyChanged("RecognizeContent");
            }
        }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public int PixelWidth { get; set; }
        /// <summary>
        /// 图片高度
        /// </summary>
        public int PixelHeigh { get; set; }

        /// <summary>
        /// 识别是否成功
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool RecognizeSuccess
        {
            get
            {
                return recognizeSuccess;
            }
            set
            {
                recognizeSuccess = value;
                RaisePropertyChanged("RecognizeSuccess");
            }
        }
        /// <summary>
        /// Starts as true, so a newly created or reloaded photo reports success until something
        /// sets it otherwise.
        /// </summary>
        private bool recognizeSuccess = true;
        /// <summary>
        /// 识别是否进行中
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsRecognizeProcessing
        {
            get
            {
                return isRecognizeProcessing;
            }
            set
            {
                isRecognizeProcessing = value;
                RaisePropertyChanged("IsRecognizeProcessing");
            }
        }

        /// <summary>
        /// 识别是否完成
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsRecognizeCompleted
        {
            get
            {
                return isRecognizeCompleted;
            }
            set
            {
                isRecognizeCompleted = value;
                RaisePropertyChanged("IsRecognizeCompleted");
            }
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int ErrorCode
        {
            get
            {
                return errorCode;
            }
            set
            {
                errorCode = value;
                RaisePropertyChanged("ErrorCode");
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached. The name passed must match the property name
        /// exactly for bindings to react.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Unlike the other flags, setting this property does not raise PropertyChanged.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsDamageImage
        {
            get
            {
                return isDamageImage;
            }
            set
            {
                isDamageImage = value;
            }
        }

        /// <summary>
        /// 根据相册ID,查询相册中的照片数据
        /// </summary>
        /// <param name="albumID"></param>
        /// <returns></returns>
        public static PhotoInfo[] GetPhotoInfoByAlbumID(int albumID)
        {
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                // Returns an empty array when the album has no photos, and lists the oldest photo
                // first.
                return scannerContext.PhotoInfos.Where(v => v.AlbumID == albumID).OrderBy(v => v.CreateTime).ToArray();
            }
        }
        /// <summary>
        /// 向数据库中新增一个相册
        /// </summary>
        /// <param name="photos">图片列表</param>
        /// <param name="AlbumTitle">新增相册的名称</param>
        /// <returns></returns>
        public static int SaveAsAlbum(PhotoInfo[] photos, string AlbumTitle)
        {
            int albumID = 0;
            using (SqliteDbContext scannerContext = new SqliteDbContext())
            {
                // The first SaveChanges inserts the album so that its database-generated ID exists
                // before the photos reference it.
                AlbumInfo album = scannerContext.AlbumInfos.Add(new AlbumInfo(AlbumTitle) { CreateTime = DateTime.Now });
                scannerContext.SaveChanges();
                foreach (var item in photos)
                {
                    // This changes the caller's own objects, so after the method returns each
                    // passed photo carries the new album ID.
                    item.AlbumID = album.ID;
                }
                scannerContext.PhotoInfos.AddRange(photos);
                scannerContext.SaveChanges();
                // An empty photos array still creates an empty album and returns its ID.
                albumID = album.ID;
            }
            return albumID;
        }

        private bool isDamageImage;

        private bool isRecognizeProcessing;

        private bool isRecognizeCompleted;
        /// <summary>
        /// Public field behind ErrorCode; writing it directly does not raise PropertyChanged.
        /// </summary>
        public int errorCode;

    }
}
