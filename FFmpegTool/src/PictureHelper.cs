/*
 * Reads image files into PictureInfo models: Magick.NET supplies the dimensions and GDI+ supplies
 * the preview. For a GIF, the preview comes from its first frame, saved as a JPEG in the current
 * working directory. Missing files and read failures are reported through flags on the model
 * instead of exceptions. CheckTextFile identifies a file by its first two bytes against the
 * FileExtension values, and the other public methods only print image details to the console.
 */
using FormatFactoryModel;
using ImageMagick;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows;

namespace FFmpegTool
{
    public class PictureHelper
    {
        /// <summary>
        /// Each value is matched against the decimal text of the first two file bytes joined
        /// together, as built in CheckTextFile; INCONFORMITY names every other case.
        /// </summary>
        public enum FileExtension
        {
            JPG = 255216,   // JPEG 图像的魔术数字
            GIF = 7173,     // GIF 图像的魔术数字
            PNG = 13780,     // PNG 图像的魔术数字
            INCONFORMITY = 9999999,
        }

        /// <summary>
        /// 进度条回调函数
        /// </summary>
        public static event Action<TimeSpan> OnProcessChanged;
        /// <summary>
        ///  格式化图片返回图片信息
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="size"></param>
        /// <returns></returns>

        private static PictureInfo GetPictureMsg(string inputPath, System.Drawing.Size size)
        {

            // A missing file only sets FileExist to false. Any exception while reading sets
            // IsValidMediaFile to false, and a garbage collection is forced afterwards in both
            // outcomes.
            PictureInfo pictureInfo = new PictureInfo { FileSourcePath = inputPath };

            if (FileExist(inputPath))
            {
                try
                {
                    FileInfo inputFile = new System.IO.FileInfo(inputPath);
                    pictureInfo.FileInfo = inputFile;

                    pictureInfo.FileSize = (inputFile.Length / 1048576.0).ToString("f2") + "M";
                    // The extension is stored upper-case and compared lower-case, so photo.GIF and
                    // photo.gif both take the GIF path.
                    pictureInfo.FileName = Path.GetFileNameWithoutExtension(inputFile.Name);
                    pictureInfo.FileExtension = inputFile.Extension.TrimStart('.').ToUpper();
                    if (pictureInfo.FileExtension.ToLower() == "gif")
                    {
                        using (MagickImageCollection images = new MagickImageCollection(inputPath))
                        {
                            // Dimensions come from the first frame. PictureResolution lists height
                            // first, so an 800-wide, 600-tall image gives 600×800.
                            pictureInfo.PictureHeight = (int)images[0].Height;
                            pictureInfo.PictureWidth = (int)images[0].Width;
                            pictureInfo.PictureResolution = images[0].Height + "×" + images[0].Width;
                            pictureInfo.IsGifFile = true;
                        }
                        // The preview file frame_0.jpg lands in the process's current directory,
                        // and each GIF read overwrites it.
                        pictureInfo.Preview = GetFrames(inputPath, Directory.GetCurrentDirectory());
                    }
                    else
                    {
                        MagickImageInfo magickImageInfo = new MagickImageInfo(inputPath);
                        pictureInfo.PictureHeight = (int)magickImageInfo.Height;
                        pictureInfo.PictureWidth = (int)magickImageInfo.Width;
                        pictureInfo.PictureResolution = magickImageInfo.Height + "×" + magickImageInfo.Width;
                        // GDI+ keeps the file open while this Bitmap exists, so the image file
                        // stays locked as long as Preview holds it.
                        pictureInfo.Preview = new Bitmap(inputPath);
                        pictureInfo.IsGifFile = false;
                    }

                }
                catch (Exception)
                {
                    pictureInfo.IsValidMediaFile = false;
                }
                finally
                {
                    try
                    {
                        GC.Collect();
                    }
                    catch (Exception)
                    {
                        
                    }
                }
            }
            else
            {
                pictureInfo.FileExist = false;
            }

            return pictureInfo;

        }

        /// <summary>
        /// 视频转码页面取出图片的编码信息、分辨率、帧数
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static PictureInfo GetPictureMsg(string inputPath)
        {
            return GetPictureMsg(inputPath, new System.Drawing.Size(240, 135));
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="inputFile"></param>
        /// <returns></returns>
        public static bool FileExist(string inputFile)
        {
            return File.Exists(inputFile);
        }

        /// <summary>
        /// 读取图片基本信息
        /// </summary>
        /// <param name="fileName">图片</param>
        public static void GetPictureInfo(string fileName)
        {
            // Prints size, color space, format and density to the console only; nothing is
            // returned.
            MagickImageInfo magickImageInfo = new MagickImageInfo(fileName);
            Console.WriteLine(magickImageInfo.Width);
            Console.WriteLine(magickImageInfo.Height);
            Console.WriteLine(magickImageInfo.ColorSpace);
            Console.WriteLine(magickImageInfo.Format);
            Console.WriteLine(magickImageInfo.Density.X);
            Console.WriteLine(magickImageInfo.Density.Y);
            Console.WriteLine(magickImageInfo.Density.Units);
        }

        /// <summary>
        /// 获取多层图片信息
        /// </summary>
        public static void GetMultipleLayers(string fileName)
        {
            // Reports only the first layer of the collection.
            using (MagickImageCollection magickImageCollection = new MagickImageCollection(fileName))
            {
                Console.WriteLine(magickImageCollection[0].Width);
                Console.WriteLine(magickImageCollection[0].Height);
                Console.WriteLine(magickImageCollection[0].ColorSpace);
                Console.WriteLine(magickImageCollection[0].Format);
                Console.WriteLine(magickImageCollection[0].Density.X);
                Console.WriteLine(magickImageCollection[0].Density.Y);
                Console.WriteLine(magickImageCollection[0].Density.Units);
            }
        }

        /// <summary>
        /// 获取Gif某一帧
        /// </summary>
        /// <param name="pPath"></param>
        /// <param name="pSavedPath"></param>
        /// <returns></returns>
        public static Bitmap GetFrames(string pPath, string pSavedPath)
        {
            using (Image gif = Image.FromFile(pPath))
            {
                // Only frame 0 of the first frame dimension is taken, whatever the file holds.
                // Disposing gif releases the lock that Image.FromFile places on the source file.
                FrameDimension fd = new FrameDimension(gif.FrameDimensionsList[0]);
                gif.SelectActiveFrame(fd, 0);
                // Each call overwrites the same frame_0.jpg. The returned Bitmap is a copy, so it
                // does not keep that file locked.
                gif.Save(pSavedPath + "\\frame_" + (0).ToString() + ".jpg", ImageFormat.Jpeg);
            }
            using (var frame = new Bitmap(pSavedPath + "\\frame_" + (0).ToString() + ".jpg"))
            {
                return new Bitmap(frame);
            }
        }

        /// <summary>
        /// 检查图片格式是否是图片
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        public static string CheckTextFile(string fileName)
        {
            // Reads exactly two bytes. With fewer, BinaryReader throws EndOfStreamException, which
            // reaches the caller after finally closes the stream.
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read); ;
            BinaryReader br = new BinaryReader(fileStream);
            string fileExt = string.Empty;
            try
            {
                byte buffer;
                buffer = br.ReadByte();
                // Joins the decimal text of each byte without a separator, e.g. bytes 12 and 34
                // give "1234".
                fileExt = fileExt + buffer.ToString();
                buffer = br.ReadByte();
                fileExt = fileExt + buffer.ToString();
                string fileExtName;
                try
                {
                    // Enum.GetName returns null for a value with no member, so 1234 maps to
                    // INCONFORMITY. The result is the member name, not a file extension string.
                    fileExtName = Enum.GetName(typeof(FileExtension), int.Parse(fileExt));
                    if (fileExtName == null)
                        fileExtName = Enum.GetName(typeof(FileExtension), FileExtension.INCONFORMITY);
                }
                catch
                {
                    fileExtName = Enum.GetName(typeof(FileExtension), FileExtension.INCONFORMITY);
                }
                return fileExtName;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    br.Close();
                }
            }
        }
    }
}
