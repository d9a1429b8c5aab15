/*
 * Converts images between WPF BitmapSource/BitmapImage, GDI+ Bitmap and byte arrays by encoding
 * into a MemoryStream (JPEG or PNG) and decoding the result again. It also loads thumbnails or
 * size-capped images from bytes or file paths, frozen so other threads can use them.
 * BitmapSourceToThumbnailAddErrorTip chains Bytes2ImageThumnail, ToBitmap and ToBitmapImage and
 * reads the shared ErrorMaskBitmap, which has to be assigned before that call. IsImageDamage only
 * compares the leading bytes with known image headers, and RotationBitmap wraps a source in a
 * TransformedBitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Linq;

namespace FFmpegTool
{
    public static class BitmapTool
    {
       /// <summary>
       /// Overlay drawn at offset (15,15) on error thumbnails; it stays null until some caller
       /// assigns it.
       /// </summary>
       public static BitmapSource ErrorMaskBitmap { set; get; }=null; 

        /// <summary>
        /// BitmapSource转换为BitmapImage
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public static BitmapImage BitmapSource2BitmapImage(BitmapSource bitmapSource)
        {
            // Re-encodes as JPEG, so any alpha channel is lost and quality is lossy. The stream is
            // left open and kept as StreamSource for two reasons: the default cache option may
            // read it later, and BitmapImage2Bytes copies the bytes back out of it.
            BitmapImage bitmapImage = new BitmapImage();
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            MemoryStream memoryStream = new MemoryStream();

            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(memoryStream);
            // Rewinds after the encoder's write so the decoder starts at the JPEG header.
            memoryStream.Position = 0;
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = memoryStream;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        /// <summary>
        /// BitmapImage转换为字节流
        /// </summary>
        /// <param name="bitmapImage"></param>
        /// <returns></returns>
        public static byte[] BitmapImage2Bytes(BitmapImage bitmapImage)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies the bytes the image was loaded from rather than re-encoding its pixels,
                // so it needs an image built from an open StreamSource, such as one from
                // BitmapSource2BitmapImage or ToBitmapImage. An image loaded from a URI has no
                // StreamSource, and one from Bytes2BitmapImage had its stream disposed, so both
                // throw here.
                System.IO.Stream stream = bitmapImage.StreamSource;
                stream.Position = 0;
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// BitmapSource 转换成bit数组
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public static byte[] BitmapSource2Bytes(BitmapSource bitmapSource)
        {
            // The result is therefore JPEG-encoded bytes, whatever format the source came from.
            BitmapImage bitmapImage = BitmapSource2BitmapImage(bitmapSource);
            return BitmapImage2Bytes(bitmapImage);
        }

        /// <summary>
        /// 字节流转BitmapImage
        /// </summary>
        /// <param name="photoBytes">字节流</param>
        /// <returns></returns> 
        public static BitmapImage Bytes2BitmapImage(byte[] photoBytes)
        {
            // Any failure, including null photoBytes rejected by the MemoryStream constructor or
            // data that can't be decoded, yields null instead of an exception.
            BitmapImage returnImage = null;
            try
            {
                using (MemoryStream ms = new MemoryStream(photoBytes))
                {
                    returnImage = new BitmapImage();
                    returnImage.BeginInit();
                    returnImage.StreamSource = ms;
                    // OnLoad makes EndInit decode everything at once, which is what allows the
                    // using block to dispose the stream right after.
                    returnImage.CacheOption = BitmapCacheOption.OnLoad;
                    returnImage.EndInit();
                }
            }
            catch
            {
                returnImage = null;
            }

            return returnImage;
        }


        /// <summary>
        /// BitmapSource to System.Drawing.Bitmap
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Bitmap ToBitmap(this BitmapSource source)
        {
            using (var outStream = new MemoryStream())
            {
                // PNG is lossless and keeps alpha, so the GDI+ copy has the same pixels as the
                // source.
                var enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(source));
                enc.Save(outStream);
                // GDI+ Bitmap needs its stream kept alive, so a copy that holds its own pixels is
                // returned before the using block disposes the stream.
                using (var bitmap = new Bitmap(outStream))
                {
                    return new Bitmap(bitmap);
                }
            }
        }

        /// <summary>
        /// System.Drawing.Bitmap to BitmapImage
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static BitmapImage ToBitmapImage(this Bitmap bmp)
        {
            // A null input gives null rather than an exception.
            if (bmp is null)
            {
                return null;
            }

            // As in BitmapSource2BitmapImage, the stream stays open as StreamSource, so the result
            // can also be passed to BitmapImage2Bytes, which then returns PNG bytes.
            var memoryStream = new MemoryStream();
            bmp.Save(memoryStream, ImageFormat.Png);
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = memoryStream;
            bitmapImage.EndInit();
            return bitmapImage;
        }


        /// <summary>
        /// Returns a white canvas with the 56x56 thumbnail at its origin and ErrorMaskBitmap drawn
        /// at (15,15). The canvas takes the larger width and the larger height of the two layers. A
        /// 56x56 thumbnail with a 30x30 mask gives a 56x56 canvas, with the mask covering pixels 15
        /// to 44. A 60x60 mask gives a 60x60 canvas, and the part of the mask past 60 is clipped.
        /// </summary>
        public static BitmapSource BitmapSourceToThumbnailAddErrorTip(byte[] sourceData)
        {
            // The source is decoded as a 56x56 thumbnail first. If it can't be decoded,
            // Bytes2ImageThumnail returns null and an empty 56x56 layer stands in for it.
            BitmapSource thumbnail = Bytes2ImageThumnail(sourceData);
            Bitmap source = thumbnail == null ? new Bitmap(56, 56) : ToBitmap(thumbnail);
            Bitmap mask = ToBitmap(ErrorMaskBitmap);

            int width = Math.Max(source.Width, mask.Width);
            int height = Math.Max(source.Height, mask.Height);

            // A 32-bit ARGB canvas is filled white first, so transparent areas of either layer end
            // up white.
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            System.Drawing.Graphics graphics = Graphics.FromImage(bmp);

            // 基础图层
            graphics.FillRectangle(Brushes.White, new System.Drawing.Rectangle(0, 0, width, height));
            // 叠加图层1
            graphics.DrawImage(source, 0, 0, source.Width, source.Height);
            // 叠加图层2
            graphics.DrawImage(mask, 15, 15, mask.Width, mask.Height);
            // 释放缓存图
            source.Dispose();
            mask.Dispose();
            graphics.Dispose();
            // The composite is handed back PNG-encoded as a stream-backed BitmapImage.
            return ToBitmapImage(bmp);
        }

        /// <summary>
        /// Returns false as soon as the first bytes equal one of the listed headers and true
        /// otherwise. Only the header is checked, so a truncated file with a valid header still
        /// counts as undamaged. Take yields fewer bytes for a short array, so an array shorter than
        /// a header never matches it and an empty array returns true. A null array throws
        /// ArgumentNullException.
        /// </summary>
        public static bool IsImageDamage(byte[] bytes)
        {
            byte[] bmpMagicNumber = System.Text.Encoding.ASCII.GetBytes("BM"); // BMP 的幻数
            byte[] gifMagicNumber = System.Text.Encoding.ASCII.GetBytes("GIF"); // GIF 的幻数
            byte[] pngMagicNumber = new byte[] { 0x89, 0x50, 0x4E, 0x47 }; // PNG 的幻数
            byte[] tiffMagicNumberLittleEndian = new byte[] { 0x49, 0x49, 0x2A }; // TIFF 小端序的幻数
            byte[] tiffMagicNumberBigEndian = new byte[] { 0x4D, 0x4D, 0x2A }; // TIFF 大端序的幻数
            byte[] jfifMagicNumber = new byte[] { 0xFF, 0xD8, 0xFF }; // JFIF 的幻数
            byte[] jpgMagicNumber = new byte[] { 0xFF, 0xD8, 0xFF }; // JPG 的幻数

            if (bmpMagicNumber.SequenceEqual(bytes.Take(bmpMagicNumber.Length)))
            {
                return false;
            }
            else if (gifMagicNumber.SequenceEqual(bytes.Take(gifMagicNumber.Length)))
            {
                return false;
            }
            else if (pngMagicNumber.SequenceEqual(bytes.Take(pngMagicNumber.Length)))
            {
                return false;
            }
            else if (tiffMagicNumberLittleEndian.SequenceEqual(bytes.Take(tiffMagicNumberLittleEndian.Length)))
            {
                return false;
            }
            else if (tiffMagicNumberBigEndian.SequenceEqual(bytes.Take(tiffMagicNumberBigEndian.Length)))
            {
                return false;
            }
            else if (jpgMagicNumber.SequenceEqual(bytes.Take(jpgMagicNumber.Length)))
            {
                return false;
            }
            else if (jfifMagicNumber.SequenceEqual(bytes.Take(jfifMagicNumber.Length)))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Setting both DecodePixelWidth and DecodePixelHeight makes WPF decode to exactly 56x56
        /// without keeping the aspect ratio, so a 1920x1080 source is squeezed into a square. Only
        /// NotSupportedException becomes null; other exceptions reach the caller, such as
        /// ArgumentNullException from the MemoryStream constructor for null photoBytes.
        /// </summary>
        public static BitmapSource Bytes2ImageThumnail(byte[] photoBytes)
        {
            BitmapImage returnImage = new BitmapImage();
            try
            {
                using (MemoryStream ms = new MemoryStream(photoBytes))
                {
                    returnImage.BeginInit();
                    returnImage.StreamSource = ms;
                    returnImage.CacheOption = BitmapCacheOption.OnLoad;
                    #region 修改缩略图分辨率
                    returnImage.DecodePixelWidth = 56;//修改缩略图分辨率
                    returnImage.DecodePixelHeight = 56;//修改缩略图分辨率  
                    #endregion
                    returnImage.EndInit();
                    returnImage.Freeze();//用作跨线程传输
                    // Returning inside the using block works because OnLoad finished decoding
                    // before the stream is disposed.
                    return returnImage;
                }
            }
            catch (NotSupportedException )
            {
                Console.WriteLine("文件无法读取，异常");
                return null;
            }

        }

        /// <summary>
        /// WPF's Clipboard needs an STA thread. When the clipboard holds no image, the result is
        /// null.
        /// </summary>
        public static BitmapSource GetClipboardImage()
        {
            if (Clipboard.ContainsImage())
            {
                return Clipboard.GetImage();
            }
            return null;
        }

        /// <summary>
        /// A null path gives null. A missing or unreadable file makes File.OpenRead throw, and the
        /// exception is not caught. The image is decoded to exactly 100x100 regardless of aspect
        /// ratio.
        /// </summary>
        public static BitmapSource ReadImageThumnailFormPath(string path)
        {
            if (path != null)
            {
                BitmapImage returnImage = new BitmapImage();
                using (var stream = File.OpenRead(path))
                {
                    returnImage.BeginInit();
                    returnImage.StreamSource = stream;
                    returnImage.CacheOption = BitmapCacheOption.OnLoad;
                    #region 修改缩略图分辨率
                    returnImage.DecodePixelWidth = 100;//修改缩略图分辨率
                    returnImage.DecodePixelHeight = 100;//修改缩略图分辨率  
                    #endregion
                    // With OnLoad, EndInit reads the whole file, so nothing holds the file open
                    // once the using block closes it.
                    returnImage.EndInit();
                    returnImage.Freeze();//用作跨线程传输
                }
                return returnImage;
            }
            return null;
        }
        /// <summary>
        /// Caps each side at 4000 pixels while decoding. When only one side is too large, WPF
        /// scales the other to keep the aspect ratio, so 6000x3000 decodes as 4000x2000. When both
        /// are too large, both caps are set and 8000x5000 decodes as 4000x4000. A null path gives
        /// null, and file errors propagate.
        /// </summary>
        public static BitmapSource ReadImageFormPath(string path)
        {
            if (path != null)
            {
                BitmapImage returnImage = new BitmapImage();
                using (var stream = File.OpenRead(path))
                {
                    // Only the header is read here for the size; decoding starts again from the top.
                    BitmapFrame size = BitmapFrame.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    stream.Position = 0;
                    returnImage.BeginInit();
                    returnImage.StreamSource = stream;
                    returnImage.CacheOption = BitmapCacheOption.OnLoad;
                    #region
                    // Decode settings must be set before EndInit, so images larger than 4000
                    // pixels are reduced while they are decoded.
                    if (size.PixelHeight > 4000)
                    {
                        returnImage.DecodePixelHeight = 4000;
                    }
                    if (size.PixelWidth > 4000)
                    {

                        returnImage.DecodePixelWidth = 4000;
                    }
                    #endregion
                    returnImage.EndInit();
                    returnImage.Freeze();//用作跨线程传输
                }
                return returnImage;
            }
            return null;
        }

        /// <summary>
        /// 旋转角度
        /// </summary>
        /// <param name="bitmapSource">图片</param>
        /// <param name="angle">给定的角度</param>
        /// <returns></returns>
        public static BitmapSource RotationBitmap(BitmapSource bitmapSource, int angle)
        {
            // TransformedBitmap accepts only right-angle rotations, so angle needs to be a
            // multiple of 90. The result is not frozen.
            TransformedBitmap transformedBmp = new TransformedBitmap();
            transformedBmp.BeginInit();
            transformedBmp.Source = bitmapSource;
            System.Windows.Media.RotateTransform transform = new System.Windows.Media.RotateTransform(angle);
            transformedBmp.Transform = transform;
            transformedBmp.EndInit();
            return transformedBmp;
        }
    }
}
