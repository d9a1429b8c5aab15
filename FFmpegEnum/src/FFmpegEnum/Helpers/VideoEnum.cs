using Netpower.Models.App;

namespace FFmpegEnum.Helpers
{
    /// <summary>
    /// Operations a user can pick. The PaymentSuffix text on each member is the label that
    /// GetVideoEnumSuffix returns.
    /// </summary>
    public enum VideoEnum
    {
        /// <summary>
        /// 未选中
        /// </summary>
        [PaymentSuffix("未选中")] NotSelected = -1,

        /// <summary>
        /// 视频格式转换
        /// </summary>
        [PaymentSuffix("视频格式转换")] VideoConvert,

        /// <summary>
        /// 音频转视频
        /// </summary>
        [PaymentSuffix("音频转视频")] AudioConvertVideo,

        /// <summary>
        /// 视频转音频
        /// </summary>
        [PaymentSuffix("视频转音频")] VideoConvertAudio,

        /// <summary>
        /// 视频转动图
        /// </summary>
        [PaymentSuffix("视频转GIF")] VideoConvertGIF,

        /// <summary>
        /// GIF转图片
        /// </summary>
        [PaymentSuffix("GIF转图片")] GIFConvertPicture,

        /// <summary>
        /// 视频转图片
        /// </summary>
        [PaymentSuffix("视频转图片")] VideoConvertPicture,

        /// <summary>
        /// 视频压缩
        /// </summary>
        [PaymentSuffix("视频压缩")] VideoCompress,

        /// <summary>
        /// 视频剪辑
        /// </summary>
        [PaymentSuffix("视频剪辑")] VideoMontage,

        /// <summary>
        /// 视频分割
        /// </summary>
        [PaymentSuffix("视频分割")] VideoSegmentation
    }
}
