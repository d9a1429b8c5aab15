/*
 * Option records for target audio and video codecs, each pairing a display Description with a
 * codec Name. The format types also list the code formats valid for them. VideoFormat and
 * VideoCodeFormat compare by value, so separately created instances with the same Description and
 * Name match in Equals-based lookups such as List.Contains.
 */
using System.Collections.Generic;

namespace FormatFactoryModel
{
    /// <summary>
    /// 音频编码数据项
    /// </summary>
    public class AudioFormat
    {
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 编码名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 编码格式
        /// </summary>
        public AudioCodeFormat[] ValidFormats { get; set; }
    }
    /// <summary>
    /// 音频编码格式
    /// </summary>
    public class AudioCodeFormat
    {
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 编码名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 视频编码项
    /// </summary>
    public class VideoFormat
    {
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 编码名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Not part of equality or hashing: two VideoFormat objects with different ValidFormats
        /// still compare equal.
        /// </summary>
        public VideoCodeFormat[] ValidFormats { get; set; }

        /// <summary>
        /// 可选的音频编码
        /// </summary>
        public List<AudioCodeFormat> AudioFormats { get; set; } = new List<AudioCodeFormat>();

        public override bool Equals(object obj)
        {
            // The exact-type test means a subclass instance never equals a base VideoFormat.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            VideoFormat obj_temp = (VideoFormat)obj;
            return (this.Description == obj_temp.Description && this.Name == obj_temp.Name);
        }

        public override int GetHashCode()
        {
            // Both Description and Name must be non-null here.
            return this.Description.GetHashCode() ^ this.Name.GetHashCode();
        }
    }
    /// <summary>
    /// 视频编码格式
    /// </summary>
    public class VideoCodeFormat
    {
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 编码名称
        /// </summary>
        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            VideoCodeFormat obj_temp = (VideoCodeFormat)obj;
            return (this.Description == obj_temp.Description && this.Name == obj_temp.Name);
        }

        public override int GetHashCode()
        {
            // A null Description falls back to hashing Name alone, which still needs a non-null
            // Name; equal objects with null Descriptions therefore hash alike.
            if(Description is not null)
            {
                return this.Description.GetHashCode() ^ this.Name.GetHashCode();
            }
            else
            {
                return this.Name.GetHashCode();
            }
        }
    }
}
