using FFMpegCore;

namespace FormatFactoryModel
{
    /// <summary>
    /// 视频变换设置：目标格式和分辨率
    /// </summary>
    public class SetVideoConfig
    {
        /// <summary>
        /// 目标视频格式
        /// </summary>
        public VideoFormat VideoFormat { get; set; }

        /// <summary>
        /// 分辨率（TypeName 如 "1280*720" 或 "自动"）
        /// </summary>
        public AudioDecodeFormatType Resolution { get; set; }
    }

    /// <summary>
    /// 视频转换GIF设置
    /// </summary>
    public class VideoToGIFSetting
    {
    }

    /// <summary>
    /// 剪辑设置
    /// </summary>
    public class VideoClipSettings
    {
    }

    /// <summary>
    /// 分段设置
    /// </summary>
    public class SegmentationSetting
    {
    }

    /// <summary>
    /// 压缩设置
    /// </summary>
    public class VideoCompressSettings
    {
    }
}
