/*
 * Passes paths straight to FFProbe. One call tells whether the file is a usable audio or video
 * file. The other returns, as one tuple, the audio and video stream counts, the duration in
 * seconds and the stream descriptions.
 */
using FFMpegCore;
using FormatFactoryModel;

namespace FFmpegTool
{
    /// <summary>
    /// FFmpeg繁体API处理辅助类
    /// </summary>
    public class FFmpegInfoHelper
    {
        /// <summary>
        /// 是否是音视频文件
        /// </summary>
        public static bool IsVaildMultiMediaFile(string inputPath)
        {
            return FFProbe.IsValidMultiMediaFile(inputPath);
        }

        /// <summary>
        /// 快速获取音视频流信息
        /// </summary>
        public static (int audioStreamCount, int videoStreamCount, double durationSeconds, string audioStreams, string videoStreams) GetMediaInfo(string inputPath)
        {
            return FFProbe.FastGetMediaInfo(inputPath);
        }
    }
}
