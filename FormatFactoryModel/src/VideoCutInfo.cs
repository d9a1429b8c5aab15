using System.Windows.Media;

namespace FormatFactoryModel
{
    /// <summary>
    /// 视频裁剪任务项
    /// </summary>
    public class VideoCutInfo
    {
        /// <summary>
        /// 预览缩略图
        /// </summary>
        public ImageSource Thumbnail { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件夹路径
        /// </summary>
        public string FolderPath { get; set; }
    }
}
