/*
 * Extends MediaInfo with the clip, segmentation and compression settings of a clip task, each
 * raising its own change notification. Replacing mSettingsAll also tells bindings to re-read
 * ClipText, though ClipText keeps its own stored value and changes only when assigned directly.
 */
using FormatFactoryModel.ClassEntity;

namespace FormatFactoryModel
{
    /// <summary>
    /// 视频剪辑任务信息
    /// </summary>
    public class VideolnfoClip : MediaInfo
    {
        VideoClipSettings settingsAll;

        /// <summary>
        /// 剪辑设置
        /// </summary>
        public VideoClipSettings mSettingsAll
        {
            get => settingsAll;
            set
            {
                // Raising "ClipText" below only prompts bindings to re-read it; text derived from
                // the new settings must still be assigned to ClipText.
                settingsAll = value;
                RaisePropertyChanged("mSettingsAll");
                RaisePropertyChanged("ClipText");
            }
        }

        string mClipText;

        /// <summary>
        /// 剪辑显示文本
        /// </summary>
        public string ClipText
        {
            get => mClipText;
            set
            {
                mClipText = value;
                RaisePropertyChanged("ClipText");
            }
        }

        SegmentationSetting msegmentation;

        /// <summary>
        /// 分段设置
        /// </summary>
        public SegmentationSetting mSegmentation
        {
            get => msegmentation;
            set
            {
                msegmentation = value;
                RaisePropertyChanged("mSegmentation");
            }
        }

        VideoCompressSettings compressSettings;

        /// <summary>
        /// 压缩设置
        /// </summary>
        public VideoCompressSettings CompressSettings
        {
            get => compressSettings;
            set
            {
                compressSettings = value;
                RaisePropertyChanged("CompressSettings");
            }
        }
    }
}
