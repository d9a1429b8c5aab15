/*
 * Describes one picture being converted: source file details, pixel size, target PictureFormat and
 * the state of its conversion. Values the view binds to raise change notifications. The static
 * constructor takes the first entry of the application's allPictureFormat resource as the default
 * target, so the application resources must be loaded before the first PictureInfo is created.
 * StateInMagickImage drives four boolean views of the state, and RestTime drives the integer
 * Process percentage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace FormatFactoryModel
{
	/// <summary>
	/// 图片格式类型
	/// </summary>
	public class PictureFormat
	{
		public string Description { get; set; }
		public string Name { get; set; }
	}
	/// <summary>
	/// 图片操作内容
	/// </summary>
	public class PictureInfo:INotifyPropertyChanged
	{
		static int AutoIncreaseID = 0;//自动增长ID

		public event PropertyChangedEventHandler PropertyChanged;

		public void RaisePropertyChanged(string propertyName)
		{
			// Every notification name is also written to the console output.
			Console.WriteLine(propertyName);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		public enum VideoStateInMagickImage
        {
			/// <summary>
			///视频状体无
			/// </summary>
			Noting,
			/// <summary>
			/// 视频状体执行中
			/// </summary>
			Executing,
			/// <summary>
			/// 视频状体已执行
			/// </summary>
			Executed,
			///视频状体失败
			Failed
		}


		/// <summary>
		/// 文件路径
		/// </summary>
		public string FileSourcePath { get; set; }

		/// <summary>
		/// 文件后缀名
		/// </summary>
		public string FileExtension { get; set; }
		/// <summary>
		/// 文件大小
		/// </summary>
		public string FileSize { get; set; }
		/// <summary>
		/// 媒体文件时长
		/// </summary>
		public TimeSpan MediaDuration { get; set; }
		/// <summary>
		/// 文件信息体
		/// </summary>
		public FileInfo FileInfo { get; set; }
		/// <summary>
		/// 文件名称
		/// </summary>
		public string FileName { get; set; }
		/// <summary>
		/// 判断文件是否存在
		/// </summary>
		public bool FileExist { get; set; }
		/// <summary>
		/// 图片预览
		/// </summary>
		public Bitmap Preview { get; set; }
		/// <summary>
		/// 视频预览图片实体
		/// </summary>
		public BitmapImage PreviewImg { get; set; }
		/// <summary>
		/// 判断是否是有效的视频文件
		/// </summary>
		public bool IsValidMediaFile { get; set; } = true;
		public string MediaFormat { get; set; }
		/// <summary>
		/// 剩余时间
		/// </summary>
		public int restTime = 0;
		/// <summary>
		/// 剩余时间
		/// </summary>
		public int RestTime
		{
			get
            {
				return restTime;
			}
			set
            {
				restTime = value;
				// Only "Process" is raised, so bindings to RestTime itself are not refreshed.
				RaisePropertyChanged("Process");
            }
        }
		/// <summary>
		/// 进度条属性
		/// </summary>
		public int Process
		{
			get
			{
				// Integer arithmetic throughout: RestTime 30 with a 120.9 s duration gives 3000 /
				// 120 = 25. A duration under one second truncates to 0 and returns 0 instead of
				// dividing, and a RestTime past the duration gives more than 100 because nothing
				// clamps the result.
				var currentTimetemp = RestTime * 100;//当前时长*进度条最大值
				var durationSeconds = (int)MediaDuration.TotalSeconds;
				if (durationSeconds == 0)
				{
					return 0;
				}
				else
				{
					return currentTimetemp / durationSeconds;//得出进度
				}
			}
		}
		/// <summary>
		/// 视频解码格式
		/// </summary>
		public string VideoDecodeFormat { get; set; }

		/// <summary>
		/// 图片像素宽度
		/// </summary>
		int picturewidth { get; set; }
		/// <summary>
		/// PictureWidth and ShowWidth share one backing value; only PictureWidth raises a
		/// notification, so a change made through ShowWidth reaches no binding on either.
		/// </summary>
		public int PictureWidth
        {
			get
            {
				return picturewidth;
            }
			set
            {
				picturewidth= value;
				RaisePropertyChanged("PictureWidth");
            }
        }
		public int ShowWidth
		{
			get
			{
				return picturewidth;
			}
			set
			{
				picturewidth= value;
			}
		}
		/// <summary>
		/// ShowHeight shares pictureheight with PictureHeight in the same way, also without a
		/// notification.
		/// </summary>
		public int ShowHeight
		{
			get
			{
				return pictureheight;
			}
			set
			{
				pictureheight = value;
			}
		}
		/// <summary>
		/// 图片像素高度
		/// </summary>
		int pictureheight { get; set; }
		public int PictureHeight
		{
			get
			{
				return pictureheight;
			}

			set
			{
				pictureheight = value;
				RaisePropertyChanged("PictureHeight");
			}
		}
		public string PictureResolution { get; set; }
		/// <summary>
		/// 视频采样率
		/// </summary>
		public int VideoSamplingRate { get; set; }
		/// <summary>
		/// 音频采样率格式
		/// </summary>
		public string AudioDecodeFormat { get; set; }
		/// <summary>
		/// 音频采样率
		/// </summary>
		public int AudioSampleRate { get; set; }
		/// <summary>
		/// Defaults to Noting, the first enum member.
		/// </summary>
		PictureInfo.VideoStateInMagickImage stateInMagickImage;
		/// <summary>
		/// Magicimage执行状态
		/// </summary>
		public VideoStateInMagickImage StateInMagickImage { get
			{
				return stateInMagickImage;
			}
			// The setter raises the four derived flag names but not StateInMagickImage itself.
			set
			{
				stateInMagickImage = value;
				RaisePropertyChanged("IsNotingStateInMagickImage");
				RaisePropertyChanged("IsExecutingInMagickImage");
				RaisePropertyChanged("IsExecutedInMagickImage");
				RaisePropertyChanged("IsFailedInMagickImage");
			}
		}
		/// <summary>
		/// 视频是否是无状态
		/// </summary>
		public bool IsNotingStateInMagickImage
		{
			get
			{
				return StateInMagickImage == VideoStateInMagickImage.Noting;
			}
		}
		/// <summary>
		/// 视频是否执行中
		/// </summary>
		public bool IsExecutingInMagickImage
		{
			get => StateInMagickImage == VideoStateInMagickImage.Executing;
		}
		/// <summary>
		/// 视频是否执行完成
		/// </summary>
		public bool IsExecutedInMagickImage
		{
			get => StateInMagickImage == VideoStateInMagickImage.Executed;
		}
		/// <summary>
		/// 视频执行失败
		/// </summary>
		public bool IsFailedInMagickImage
		{
			get => StateInMagickImage == VideoStateInMagickImage.Failed;
		}
		/// <summary>
		/// 是否是Gif文件
		/// </summary>
		public bool IsGifFile { get;  set; }

		/// <summary>
		/// 是否已转换图片
		/// </summary>
		bool isConvertPicture;

		public bool IsConvertPicture { get=>isConvertPicture;
			set 
			{ 
				isConvertPicture=value;
				RaisePropertyChanged("IsConvertPicture");
			}
			
		}

		/// <summary>
		/// 默认图片格式
		/// </summary>
		static PictureFormat pictureFormat;


		/// <summary>
		/// 转换图片格式
		/// </summary>
		public PictureFormat ConvertPictureFormat { get; set; } = pictureFormat;

		/// <summary>
		/// Runs once before the first PictureInfo is used. If the resource is missing, is not an
		/// array or is empty, the cast or GetValue(0) throws and the type cannot be initialized.
		/// Every new instance starts with ConvertPictureFormat pointing at this same shared object,
		/// so changing that object's properties changes the default for all instances.
		/// </summary>
		static PictureInfo()
		{
			pictureFormat = (PictureFormat)((Array)System.Windows.Application.Current.Resources["allPictureFormat"]).GetValue(0);
		}

	}
}
