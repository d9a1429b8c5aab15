/*
 * Builds WPF images either from a URI or from Base64 text that may carry a data-URI header.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WMMediaPlayer.Pay.EntityClass
{
    /// <summary>
    /// 图片来源帮助类
    /// </summary>
    public static class ImageSourceHelper
    {
        /// <summary>
        /// 由 pack URI 或文件路径得到图片
        /// </summary>
        public static ImageSource GetBitImageSource(string uri)
        {
            return new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Base64 文本（可带 "data:image/...;base64," 前缀）转为图片；空文本返回 null
        /// </summary>
        public static ImageSource Base64ToImageSource(string base64)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            var image = new BitmapImage();
            // Everything up to the first comma is dropped. Without a comma, IndexOf gives -1, so
            // Substring(0) keeps the whole text.
            using (var stream = new MemoryStream(Convert.FromBase64String(base64.Substring(base64.IndexOf(',') + 1))))
            {
                image.BeginInit();
                // OnLoad decodes the image during EndInit, which lets the stream be disposed right
                // after.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            // Freezing makes the image read-only and usable from other threads.
            image.Freeze();
            return image;
        }
    }
}
