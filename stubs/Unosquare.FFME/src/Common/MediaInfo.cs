// Stand-in for FFME's Unosquare.FFME.Common.MediaInfo and StreamInfo: the streams of the opened
// media, keyed by stream index, each with its kind (video, audio, subtitle).
using System.Collections.Generic;
using FFMpegCore;
using FFmpeg.AutoGen;

namespace Unosquare.FFME.Common
{
    public class MediaInfo
    {
        internal MediaInfo(IMediaAnalysis analysis)
        {
            var streams = new Dictionary<int, StreamInfo>();
            foreach (var stream in analysis.VideoStreams) streams[stream.Index] = new StreamInfo(AVMediaType.AVMEDIA_TYPE_VIDEO);
            foreach (var stream in analysis.AudioStreams) streams[stream.Index] = new StreamInfo(AVMediaType.AVMEDIA_TYPE_AUDIO);
            foreach (var stream in analysis.SubtitleStreams) streams[stream.Index] = new StreamInfo(AVMediaType.AVMEDIA_TYPE_SUBTITLE);
            Streams = streams;
        }

        public IReadOnlyDictionary<int, StreamInfo> Streams { get; }
    }

    public class StreamInfo
    {
        internal StreamInfo(AVMediaType codecType)
        {
            CodecType = codecType;
        }

        public AVMediaType CodecType { get; }
    }
}
