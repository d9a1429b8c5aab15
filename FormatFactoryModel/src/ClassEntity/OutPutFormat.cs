/*
 * Option records for audio output. An OutPutFormat bundles a target format with the chosen code,
 * sampling rate, bit rate and track, plus the arrays each choice is picked from. Each type
 * overrides Equals so that separately created objects compare by a key: OutPutFormat by
 * Description, the others by Name. Equals-based searches such as Array.IndexOf or List.Contains
 * can then find a matching entry in the option arrays even when the instance held is a different
 * object.
 */
namespace FormatFactoryModel.ClassEntity
{
    /// <summary>
    /// 输出格式单笔记录对象（针对视频转音频格式）
    /// </summary>
    public class OutPutFormat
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
        /// 是否音频格式
        /// </summary>
        public bool IsAudioQuality { get; set; }
        /// <summary>
        /// 音频输出编码 
        /// </summary>
        public AudioOutPutCode AudioOutPutCodeItem { get; set; }
        /// <summary>
        ///  采样率
        /// </summary>
        public SamplingRate SamplingRateItem { get; set; }
        /// <summary>
        /// 比特率
        /// </summary>
        public AudioBitRate AudioBitRateItem { get; set; }
        /// <summary>
        /// 音轨
        /// </summary>
        public AudioTrack AudioTrackItem { get; set; }
        /// <summary>
        /// 音频输出编码数据源
        /// </summary>
        public AudioOutPutCode[] AudioOutPutCodes { get; set; }
        /// <summary>
        /// 采样率数据源
        /// </summary>
        public SamplingRate[] SamplingRates { get; set; }
        /// <summary>
        /// 比特率数据源
        /// </summary>
        public AudioBitRate[] AudioBitRates { get; set; }
        /// <summary>
        /// 音轨数据源
        /// </summary>
        public AudioTrack[] AudioTracks { get; set; }

        /// <summary>
        /// Only Description counts. Name, IsAudioQuality and the chosen items are ignored, so two
        /// formats with the same text are equal whatever was selected in them.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The exact-type test means a subclass instance never equals a base instance.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            var obj_temp = (OutPutFormat)obj;
            return (this.Description == obj_temp.Description);
        }

        public override int GetHashCode()
        {

            // Description must be non-null to hash.
            return this.Description.GetHashCode();
        }
    }
    /// <summary>
    /// 音频编码格式
    /// </summary>
    public class AudioOutPutCode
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
            var obj_temp = (AudioOutPutCode)obj;
            // Compared by Name, so two codes with the same Name but different Description text are
            // equal.
            return (this.Name == obj_temp.Name);
        }

        public override int GetHashCode()
        {

            // Hashed by Name, as Equals compares; Name must be non-null.
            return this.Name.GetHashCode();
        }
    }
    /// <summary>
    /// 采样率
    /// </summary>
    public class SamplingRate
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
            var obj_temp = (SamplingRate)obj;
            // Equal when the Names match; Description is not compared.
            return (this.Name == obj_temp.Name);
        }

        public override int GetHashCode()
        {

            // Hashed by Name, as Equals compares; Name must be non-null.
            return this.Name.GetHashCode();
        }

    }
    /// <summary>
    /// 比特率
    /// </summary>
    public class AudioBitRate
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
        /// 比特率数值（kbps）
        /// </summary>
        public int BitInt { get; set; }


        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            var obj_temp = (AudioBitRate)obj;
            // Compared and hashed by Name alone, which must be non-null for hashing.
            return (this.Name == obj_temp.Name);
        }

        public override int GetHashCode()
        {

            return this.Name.GetHashCode();
        }
    }
    /// <summary>
    /// 音轨
    /// </summary>
    public class AudioTrack
    {
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Description { get; set; }
    }
}
