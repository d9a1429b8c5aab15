/*
 * Grabs one frame of a media file through ffmpeg into a uniquely named temporary PNG and returns
 * its bytes. It returns null when ffmpeg reports failure or throws, and removes the file in every
 * case.
 */
using FFMpegCore;
using System;
using System.IO;

namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 列表缩略图
    /// </summary>
    public static class ThumbnailHelper
    {
        /// <summary>
        /// 截取视频一帧为 width×height 的 PNG 数据；没有画面（如音频）或截取失败时返回 null
        /// </summary>
        public static byte[] GetThumbnailBytes(string source, int width, int height)
        {
            var png = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            try
            {
                return FFMpeg.Snapshot(source, png, new System.Drawing.Size(width, height)) ? File.ReadAllBytes(png) : null;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // File.Delete does not throw when the PNG was never written.
                File.Delete(png);
            }
        }
    }
}
