// Stand-in for FFME's Unosquare.FFME.Common.MediaOptions: the options handed out in MediaOpening
// (stream choice, FFmpeg filters, subtitles). No decoder runs here, so they are only kept.
using System;

namespace Unosquare.FFME.Common
{
    public class MediaOptions
    {
        public StreamInfo AudioStream { get; set; }

        public string AudioFilter { get; set; } = string.Empty;

        public string VideoFilter { get; set; } = string.Empty;

        public string SubtitlesSource { get; set; }

        public TimeSpan SubtitlesDelay { get; set; }

        public bool IsSubtitleDisabled { get; set; }
    }
}
