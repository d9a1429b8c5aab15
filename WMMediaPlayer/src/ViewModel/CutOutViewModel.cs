/*
 * Runs the video clipping screen. A file comes in by drop or by a path set before the view loads.
 * FFmpegHelper probes it on a worker thread, a MediaElement shows it, and it becomes
 * SelectedVideoInfo. The cut's start and end are kept both as TimeSpans and as two-digit hour,
 * minute and second strings: SetDateTimeData writes the spans to the strings, SetDateTime parses
 * them back, and the increase and decline commands step them by one second. Clipping builds an
 * ffmpeg command, marks the video Executing and waits for ConvertStatusChanged to report the
 * result. The Executing state and the stored process object let closing stop the encoder and
 * remove the partial output.
 */
using FFmpegCurrent.Enum;
using FFmpegTool;
using FormatFactoryModel;
using FormatFactoryModel.ClassEntity;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Tools.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Unosquare.FFME;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Control;
using Dialog = HandyControl.Controls.Dialog;

namespace WMMediaPlayer.ViewModel
{

	public class CutOutViewModel : VideoViewModelBase
	{
		/// <summary>
		/// 需要进行剪辑选择的文件路径
		/// </summary>
		public string Mp4Path { get; set; }

		private MediaElement media;

		/// <summary>
		/// Each probed file gets a new MediaElement, and the old one is disposed first. Setting
		/// this property also refreshes IsMediaElementNULL for bindings.
		/// </summary>
		public MediaElement Media
		{
			get { return media; }
			set
			{
				media = value;
				RaisePropertyChanged("Media");
				RaisePropertyChanged(nameof(IsMediaElementNULL));
			}
		}

		/// <summary>
		/// Returns true when a player is present and false after CloseUserControl clears Media.
		/// </summary>
		public bool IsMediaElementNULL { get { return Media != null; } }

		public CutOutViewModel()
		{
			LoadedCommand = new RelayCommand(LoadedMethod);
			ConvertCommand = new RelayCommand(AudioConvertClipItem);
			IncreaseCommand = new RelayCommand<string>(IncreaseMethod);
			DeclineCommand = new RelayCommand<string>(DeclineMethod);
			TipCloseCommand = new RelayCommand(TipCloseMethod);
			OpenOutPutFileSelectCommand = new RelayCommand(OpenOutPutFileMethod);
			DropCommand = new RelayCommand<DragEventArgs>(DropMethod);
		}

		/// <summary>
		/// Only the last dropped file is used, and a path that fails VideoFormatRegx is ignored
		/// without a message.
		/// </summary>
		private async void DropMethod(DragEventArgs dragEvent)
		{
			if (dragEvent.Data.GetDataPresent(DataFormats.FileDrop))
			{
				var droppedFiles = (string[])dragEvent.Data.GetData(DataFormats.FileDrop);
				if (droppedFiles.Length == 0)
				{
					return;
				}

				var filePath = droppedFiles[droppedFiles.Length - 1];
				if (VideoFormatRegx.IsMatch(filePath))
				{
					// Probing blocks on FFmpegHelper, so it runs on a worker thread; the await
					// resumes on the UI thread before the range is reset again.
					await Task.Run(() =>
					{
						AddFileWithVideoInfo(filePath);
					});

					SetDataTimeValue();
				}
			}
		}

		/// <summary>
		/// Sets the range to the whole video, truncated to whole seconds, and shows it in the text
		/// fields. Example: a length of 01:02:03.750 gives start 00:00:00 and end 01:02:03. It also
		/// picks the third compression entry and the first frame-size entry.
		/// </summary>
		private void SetDataTimeValue()
		{
			try
			{
				Start_DateTime = new TimeSpan(0, 0, 0);

				End_DateTime = new TimeSpan(SelectedVideoInfo.MediaDuration.Hours, SelectedVideoInfo.MediaDuration.Minutes, SelectedVideoInfo.MediaDuration.Seconds);

				SetDateTimeData();

				CompressProportion = Proportions[2];
				Resolution = VideoFrameRates[0];
			}
			catch (Exception)
			{
				// Reached when no video is selected. Both spans become zero, but the six text
				// fields keep their old values because SetDateTimeData is not called here.
				Start_DateTime = new TimeSpan(0, 0, 0);
				End_DateTime = new TimeSpan(0, 0, 0);
			}
		}

		private void TipCloseMethod()
		{
			try
			{
				// While encoding, closing needs confirmation. The encoder process is killed and
				// the partial output deleted before closing. If the delete throws, the control
				// stays open. With no video loaded it closes at once.
				if (SelectedVideoInfo?.IsExecutingInFFmpeg == true)
				{
					var ret = MessageBox.Show(GetXamlResources.GetXamlString("Key92"), GetXamlResources.GetXamlString("Key93"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
					if (ret == MessageBoxResult.OK)
					{
						// If no process object has been stored yet, confirming does nothing and
						// the control stays open.
						if (SelectedVideoInfo.mNewClassVideo != null)
						{
							((NewClassVideo)SelectedVideoInfo.mNewClassVideo).AbortProcessKill();
							try
							{
								File.Delete(SelectedVideoInfo.OutPutFilePtah);
								CloseAction?.Invoke();
							}
							catch (Exception)
							{

							}
						}
					}
				}
				else
				{
					CloseAction?.Invoke();
				}
			}
			catch (Exception)
			{

			}
		}

		public override void CloseUserControl()
		{
			// The player is disposed before the base close runs, and setting Media to null raises
			// IsMediaElementNULL so the view drops it.
			Media?.Dispose();
			Media = null;
			base.CloseUserControl();
		}

		/// <summary>
		/// Makes the picker defaults apply only on the first Loaded, so a later Loaded keeps the
		/// user's choices.
		/// </summary>
		private bool IsLoade;
		public void LoadedMethod()
		{
			try
			{
				// 带文件打开剪辑窗口（CutOutView(path)）时载入该文件，替换上次打开的文件；已载入或正在载入时（再次 Loaded）不重复
				if (!string.IsNullOrEmpty(Mp4Path) && !VideoInfos.Any(v => v.FileSourcePath == Mp4Path || (v.FileSourcePath == null && v.FileName == Path.GetFileName(Mp4Path))))
				{
					// Mp4Path is cleared before the probe is queued, and AddFileWithVideoInfo sets
					// it again. The probe is not awaited, so Loaded returns while it runs.
					var path = Mp4Path;
					Mp4Path = null;
					VideoInfos.Clear();
					Task.Run(() => AddFileWithVideoInfo(path));
				}
				if (IsLoade)
				{
					return;
				}

				IsLoade = true;
				CompressProportion = Proportions[2];
				Resolution = VideoFrameRates[0];
			}
			catch (Exception)
			{
				Start_DateTime = new TimeSpan(0, 0, 0);
				End_DateTime = new TimeSpan(0, 0, 0);
			}
		}

		private void OpenOutPutFileMethod()
		{
			// With no video selected, a null path is passed on.
			OpenOutPutFileSelectMethod(SelectedVideoInfo?.OutPutFilePtah);
		}

		/// <summary>
		/// Only Name is read. It becomes the ffmpeg size string unless it equals the Key48 text, in
		/// which case the source size is kept.
		/// </summary>
		private FFMpegCore.AudioDecodeFormatType _Resolution;
		/// <summary>
		/// 分辨率
		/// </summary>
		public FFMpegCore.AudioDecodeFormatType Resolution
		{
			get { return _Resolution; }
			set
			{
				_Resolution = value;
				RaisePropertyChanged(nameof(Resolution));
			}
		}

		/// <summary>
		/// Only Name is read, and it is passed as the compression value when IsChecked is set.
		/// </summary>
		private FormatFactoryModel.ClassEntity.AudioOutPutCode _CompressProportion;
		/// <summary>
		/// 压缩比
		/// </summary>
		public FormatFactoryModel.ClassEntity.AudioOutPutCode CompressProportion
		{
			get { return _CompressProportion; }
			set
			{
				_CompressProportion = value;
				RaisePropertyChanged(nameof(CompressProportion));
			}
		}

		/// <summary>
		/// Mirrored into the six strings by SetDateTimeData and rebuilt from them by SetDateTime.
		/// </summary>
		private TimeSpan start_DateTime;
		/// <summary>
		/// 开始时间
		/// </summary>
		public TimeSpan Start_DateTime
		{
			get { return start_DateTime; }
			set
			{
				start_DateTime = value;
				RaisePropertyChanged(nameof(Start_DateTime));
			}
		}

		private string startHH_DateTime;
		/// <summary>
		/// 开始时间
		/// </summary>
		public string StartHH_DateTime
		{
			get { return startHH_DateTime; }
			set
			{
				startHH_DateTime = value;
				RaisePropertyChanged(nameof(StartHH_DateTime));
			}
		}

		private string startMM_DateTime;
		/// <summary>
		/// 开始时间
		/// </summary>
		public string StartMM_DateTime
		{
			get { return startMM_DateTime; }
			set
			{
				startMM_DateTime = value;
				RaisePropertyChanged(nameof(StartMM_DateTime));
			}
		}

		private string startSS_DateTime;
		/// <summary>
		/// 开始时间
		/// </summary>
		public string StartSS_DateTime
		{
			get { return startSS_DateTime; }
			set
			{
				startSS_DateTime = value;
				RaisePropertyChanged(nameof(StartSS_DateTime));
			}
		}

		/// <summary>
		/// Stored as an end time, but the command gets End minus Start as a duration.
		/// </summary>
		private TimeSpan end_DateTime;
		/// <summary>
		/// 结束时间
		/// </summary>
		public TimeSpan End_DateTime
		{
			get { return end_DateTime; }
			set
			{
				end_DateTime = value;
				RaisePropertyChanged(nameof(End_DateTime));
				RaisePropertyChanged(nameof(IsMediaElementNULL));
			}
		}

		private string endHH_DateTime;
		/// <summary>
		/// 结束时间
		/// </summary>
		public string EndHH_DateTime
		{
			get { return endHH_DateTime; }
			set
			{
				endHH_DateTime = value;
				RaisePropertyChanged(nameof(EndHH_DateTime));
			}
		}

		private string endMM_DateTime;
		/// <summary>
		/// 结束时间
		/// </summary>
		public string EndMM_DateTime
		{
			get { return endMM_DateTime; }
			set
			{
				endMM_DateTime = value;
				RaisePropertyChanged(nameof(EndMM_DateTime));
			}
		}

		private string endSS_DateTime;

		/// <summary>
		/// 结束时间
		/// </summary>
		public string EndSS_DateTime
		{
			get { return endSS_DateTime; }
			set
			{
				endSS_DateTime = value;
				RaisePropertyChanged(nameof(EndSS_DateTime));
			}
		}

		/// <summary>
		/// Uses only the Hours, Minutes and Seconds parts. Example: 01:05:09 becomes "01", "05",
		/// "09".
		/// </summary>
		public void SetDateTimeData()
		{
			StartHH_DateTime = Start_DateTime.Hours.ToString("D2");
			StartMM_DateTime = Start_DateTime.Minutes.ToString("D2");
			StartSS_DateTime = Start_DateTime.Seconds.ToString("D2");

			EndHH_DateTime = End_DateTime.Hours.ToString("D2");
			EndMM_DateTime = End_DateTime.Minutes.ToString("D2");
			EndSS_DateTime = End_DateTime.Seconds.ToString("D2");
		}

		private TimeSpan TimeSpanSS { get; set; } = new TimeSpan(0, 0, 1);
		/// <summary>
		/// "0" selects start and "1" selects end; any other value does nothing. Each call adds one
		/// second until the value equals the video length truncated to whole seconds, and with no
		/// video that limit is zero. Example: with length 00:00:10.6, an end of 00:00:10 stays put.
		/// </summary>
		private void IncreaseMethod(string _increase)
		{
			TimeSpan total = TimeSpan.Zero;
			if (SelectedVideoInfo?.MediaDuration != null)
			{
				total = new TimeSpan(SelectedVideoInfo.MediaDuration.Hours, SelectedVideoInfo.MediaDuration.Minutes, SelectedVideoInfo.MediaDuration.Seconds);
			}

			switch (_increase)
			{
				case "0":
					{
						if (Start_DateTime == total)
						{
							return;
						}

						Start_DateTime = Start_DateTime + TimeSpanSS;
						SetDateTimeData();
						break;
					}
				case "1":
					{
						if (End_DateTime == total)
						{
							return;
						}

						End_DateTime = End_DateTime + TimeSpanSS;
						SetDateTimeData();
						break;
					}
			}
		}

		/// <summary>
		/// Uses the same "0"/"1" selection, subtracts one second and stops at zero. Start and end
		/// move independently of each other.
		/// </summary>
		private void DeclineMethod(string _decline)
		{
			switch (_decline)
			{
				case "0":
					{
						if (Start_DateTime == TimeSpan.Zero)
						{
							return;
						}

						Start_DateTime = Start_DateTime - TimeSpanSS;
						SetDateTimeData();
						break;
					}
				case "1":
					{
						if (End_DateTime == TimeSpan.Zero)
						{
							return;
						}

						End_DateTime = End_DateTime - TimeSpanSS;
						SetDateTimeData();
						break;
					}
			}
		}

		public MediaInfo _SelectedVideoInfo { get; set; }
		/// <summary>
		/// The video that clipping, closing and the output-folder command work on. It is set on the
		/// UI thread once a probed file is valid.
		/// </summary>
		public MediaInfo SelectedVideoInfo
		{
			get { return _SelectedVideoInfo; }
			set
			{
				_SelectedVideoInfo = value;
				RaisePropertyChanged(nameof(SelectedVideoInfo));
			}
		}

		/// <summary>
		/// Changed only through the dispatcher, because probing runs on a worker thread.
		/// </summary>
		public ObservableCollection<MediaInfo> VideoInfos { get; set; } = new ObservableCollection<MediaInfo>();

		public bool _IsChecked { get; set; }
		/// <summary>
		/// When false, the clip keeps the source width:height and passes "-1" as compression,
		/// whatever the pickers show.
		/// </summary>
		public bool IsChecked
		{
			get { return _IsChecked; }
			set
			{
				_IsChecked = value;
				RaisePropertyChanged(nameof(IsChecked));
			}
		}

		public RelayCommand<string> IncreaseCommand { get; set; }

		public RelayCommand<string> DeclineCommand { get; set; }

		/// <summary>
		/// A missing file does nothing. A valid file replaces the player and resets the range. An
		/// invalid file shows the Key9/Key10 tip, and any exception shows the Key11 tip.
		/// </summary>
		public override void AddFileWithVideoInfo(string fileName)
		{
			try
			{
				Mp4Path = fileName;
				FileInfo fileInfo = new FileInfo(fileName);
				if (fileInfo.Exists)
				{
					// The placeholder holds only the file name, so the list shows the file while
					// the probe runs.
					var mediaInfo = new FormatFactoryModel.MediaInfo();

					mediaInfo.FileName = fileInfo.Name;
					Application.Current.Dispatcher.Invoke(() => VideoInfos.Add(mediaInfo));

					var ret = FFmpegHelper.GetVideoMsg(fileName);
					// A file with no audio formats still gets one entry, named from Key8 text, and
					// that entry is selected.
					if (ret.ListAudioDecodeFormat == null || ret.ListAudioDecodeFormat.Count == 0)
					{
						ret.ListAudioDecodeFormat = new List<FFMpegCore.AudioDecodeFormatType>
						{
							new FFMpegCore.AudioDecodeFormatType{TypeName=GetXamlResources.GetXamlString("Key8")}
						};

						ret._AudioDecodeFormatType = ret.ListAudioDecodeFormat[0];
					}

					if (ret.IsValidMediaFile)
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							// The preview image is built on the UI thread. The real entry is added
							// before the placeholder is removed, so the list never goes briefly
							// empty.
							ret.PreviewImg = BitmapTool.ToBitmapImage(ret.Preview);
							VideoInfos.Add(ret);
							VideoInfos.Remove(mediaInfo);
							// The newly added video replaces the one in the player and is the one clipped.
							Media?.Dispose();
							Media = new MediaElement();
							Media.Open(new Uri(ret.FileSourcePath));
							SelectedVideoInfo = ret;
							SetDataTimeValue();
						});
					}
					else
					{
						// Invoke returns at the dialog's first await, so the worker thread does
						// not wait for the user to close it.
						Application.Current.Dispatcher.Invoke(async () =>
						{
							VideoInfos.Remove(mediaInfo);
							await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
							{
								v.TextTip = GetXamlResources.GetXamlString("Key9") + ret.FileName + GetXamlResources.GetXamlString("Key10");
							})
							.GetResultAsync<bool>();
						});
					}
				}
			}
			catch (Exception)
			{
				Application.Current.Dispatcher.Invoke(async () =>
				   {
					   await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
					   {
						   v.TextTip = GetXamlResources.GetXamlString("Key11");
					   })
					   .GetResultAsync<bool>();
				   });
			}
		}

		private void FFmpegHelper_OnProcessChanged(TimeSpan obj)
		{
			// Searches a ToList copy so the search does not walk the live collection. The first
			// Executing entry gets RestTime in whole seconds, truncated: 12.8 s becomes 12.
			var video = VideoInfos.ToList().FirstOrDefault(v => v.IsExecutingInFFmpeg);
			if (video != null)
			{

				Application.Current.Dispatcher.Invoke(() =>
				{
					video.RestTime = (int)obj.TotalSeconds;
				});
			}
		}

		private int time = 0;
		/// <summary>
		/// Counts successful clips, and the setter raises no change notice.
		/// </summary>
		public int UserTime
		{
			get { return time; }
			set
			{
				time = value;
			}
		}

		/// <summary>
		/// Called once for each successful clip; the empty NotificationMessage goes out through the
		/// default Messenger.
		/// </summary>
		private void AddUserTimeOnece()
		{
			UserTime++;
			Messenger.Default.Send(new NotificationMessage(""));
		}

		/// <summary>
		/// int.Parse throws on empty or non-numeric text, and nothing here catches it. Values over
		/// 59 carry over: "00", "90", "00" gives 01:30:00.
		/// </summary>
		public void SetDateTime()
		{
			End_DateTime = new TimeSpan(int.Parse(endHH_DateTime), int.Parse(endMM_DateTime), int.Parse(endSS_DateTime));
			Start_DateTime = new TimeSpan(int.Parse(startHH_DateTime), int.Parse(startMM_DateTime), int.Parse(startSS_DateTime));
		}

		/// <summary>
		/// 视频剪辑
		/// </summary>
		private async void AudioConvertClipItem()
		{
			// Nothing happens unless OpenVipView returns true and a video is selected.
			var ret = await OpenVipView("ToolCabinetMain");
			if (!ret)
			{
				return;
			}

			if (SelectedVideoInfo == null)
			{
				return;
			}

			// These texts stay as set here if the checks below fail, since only the status handler
			// changes them again.
			IsSuccess = false;
			MigrationText = GetXamlResources.GetXamlString("Key100");
			ButtonText = GetXamlResources.GetXamlString("Cancel");

			#region 格式转换已实现 

			// Progress is tracked only until the unsubscribe at the end of this method.
			FFmpegHelper.OnProcessChanged += FFmpegHelper_OnProcessChanged;

			var videoIdle = SelectedVideoInfo;

			string CutOutExportName = ExportCustomPath;

			if (File.Exists(videoIdle.FileInfo.FullName))
			{
				//创建输出文件夹
				if (Directory.Exists(ExportCustomPath))
				{
					// Example: a source of clip.mp4 and export folder D:\out give
					// D:\out\VideoClip\clip.mp4, so the same source name maps to the same output
					// path.
					string VideoName = videoIdle.FileInfo.Name.Replace(videoIdle.FileInfo.Extension, "");
					string OutPutFileFullName = CutOutExportName + "\\VideoClip\\" + VideoName + videoIdle.FileInfo.Extension;

					if (!Directory.Exists(CutOutExportName + "\\VideoClip\\"))
					{
						Directory.CreateDirectory(CutOutExportName + "\\VideoClip\\");
					}

					var strStart = "00:00:00";
					var strEnd = "00:00:00";

					var strInputFileName = videoIdle.FileSourcePath;
					var strOutputFile = OutPutFileFullName;

					// Stored so TipCloseMethod can delete the partial file and
					// OpenOutPutFileMethod can show it.
					videoIdle.OutPutFilePtah = OutPutFileFullName;

					// Example: start 00:01:00 and end 00:03:30 give a start of 00:01:00 and a
					// duration of 00:02:30.
					strStart = SettingsAll.TimeSpanString(Start_DateTime);
					//持续时间：剪辑结束时间
					strEnd = SettingsAll.TimeSpanString(End_DateTime - Start_DateTime);

					// The default is the source size, for example 1920:1080.
					string strFrameRatio = $"{SelectedVideoInfo.VideoWidth}:{SelectedVideoInfo.VideoHeight}";
					string decompress = "-1";
					if (IsChecked)
					{
						decompress = CompressProportion.Name;
						if (Resolution.Name != GetXamlResources.GetXamlString("Key48"))
						{
							strFrameRatio = Resolution.Name;
						}
					}

					#region 功能区分
					AnalysisReportHelper.Report_FileFormat("视频剪辑");
					#endregion

					var strCmd = VideoConvertGIFFunction.Instance.ReturnToClipFFmepgCMD
					(strInputFileName, strOutputFile, strStart, strEnd, strFrameRatio, decompress);
					// Setting Executing before the encoder starts makes TipCloseMethod ask for
					// confirmation and lets the progress handler find this entry.
					videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;

					try
					{
						// Executed means success, which opens the output folder; any other status
						// counts as failure. IsSuccess becomes true in both cases. The handler
						// removes itself, so a later clip does not run it again.
						EventHandler<VideoFFmepgConvert> statusChanged = null;
						statusChanged = (object send, VideoFFmepgConvert e) =>
						{
							VideoConvertGIFFunction.ConvertStatusChanged -= statusChanged;
							Application.Current.Dispatcher.Invoke(() =>
							{
								if (e == VideoFFmepgConvert.Executed)
								{
									//剪辑成功
									videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
									MigrationText = GetXamlResources.GetXamlString("Key101");
									ButtonText = GetXamlResources.GetXamlString("Determine");
									AddUserTimeOnece();

									//打开转换后的文件所在目录
									OpenOutPutFileMethod();

								}
								else
								{
									//剪辑失败
									videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;

									CloseAction?.Invoke();

									Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
									{
										v.TextTip = GetXamlResources.GetXamlString("Key102");
									})
									.GetResultAsync<bool>();
								}
								IsSuccess = true;
							});
						};
						VideoConvertGIFFunction.ConvertStatusChanged += statusChanged;

						// Not awaited, so the loading dialog opens and the conversion starts at
						// once.
						Dialog.Show(new View.Transition.LoadView(this), "ToolCabinetMain").GetResultAsync<bool>();

						// The returned object is kept so TipCloseMethod can kill the process. The
						// 180 argument is passed through unchanged.
						videoIdle.mNewClassVideo = VideoConvertGIFFunction.Instance.VideoFormatConvert(strCmd, 180);
					}
					catch (Exception)
					{
						// If opening the dialog or starting the conversion throws, the entry is
						// marked Failed and no message is shown.
						videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
					}
				}
				else
				{
					// A missing export folder, like a missing source file below, marks the entry
					// Failed without a message.
					videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
				}

			}
			else
			{
				videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
			}

			// Runs whether or not the conversion was started.
			FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
			#endregion
		}
	}
}
