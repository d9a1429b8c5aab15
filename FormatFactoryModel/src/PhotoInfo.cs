/*
 * Holds one image record belonging to an album: its bytes, path, name, recognized text and pixel
 * size. Bindings are notified when the editable text and byte fields change. The [NotMapped] flags
 * RecognizeSuccess and IsDamageImage live only in memory and are left out of the database mapping.
 * ID and CreateTime have private setters, so outside code can read them but not assign them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FormatFactoryModel
{
    /// <summary>
    /// 图像文件信息
    /// 存储在数据库上
    /// </summary>
    public class PhotoInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 自动递增序列ID，不能在UI修改
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// 相册ID（外键），依附于相册
        /// </summary>
        public int AlbumID { get; set; }

        private byte[] binaryData;
        public byte[] BinaryData { get => binaryData; set { binaryData = value; RaisePropertyChanged("BinaryData"); } }


        private string filePath;
        public string FilePath { get => filePath; set { filePath = value; RaisePropertyChanged("FilePath"); } }

        private bool isScreenHost;
        public bool IsScreenHost { get => isScreenHost; set { isScreenHost = value; RaisePropertyChanged("IsScreenHost"); } }

        private string fileName;
        public string FileName { get => fileName; set { fileName = value; RaisePropertyChanged("FileName"); } }
      
  

        private string recognizeContent;
        public string RecognizeContent { get => recognizeContent; set { recognizeContent = value; RaisePropertyChanged("RecognizeContent"); } }

        /// <summary>
        /// 像素宽
        /// </summary>
        public int PixelWidth { get; set; }

        /// <summary>
        /// 像素高
        /// </summary>
        public int PixelHeigh { get; set; }   
     
        /// <summary>
        /// Stamped with the local clock time when the object is constructed.
        /// </summary>
        public DateTime CreateTime { get; private set; } = DateTime.Now;

        /// <summary>
        /// Starts true, so a new image counts as recognized until code sets it false.
        /// </summary>
        bool recognizeSuccess = true;
       
        /// <summary>
        /// 是否识别图像内容成功（默认识别成功）
        /// </summary>
        [NotMapped]
        public bool RecognizeSuccess { get => recognizeSuccess; set { recognizeSuccess = value;  RaisePropertyChanged("RecognizeSuccess"); } }


        bool isDamageImage;
        /// <summary>
        /// 该图像是否已浏览异常
        /// </summary>
        [NotMapped]
        public bool IsDamageImage { get => isDamageImage; set => isDamageImage = value;  }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so callers can also raise notifications for names whose setters do not raise
        /// them, such as PixelWidth.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
