// Stand-in for FFME's event arguments in Unosquare.FFME.Common (MediaOpening, MediaOpened,
// MediaFailed, PositionChanged).
using System;

namespace Unosquare.FFME.Common
{
    public class MediaOpeningEventArgs : EventArgs
    {
        internal MediaOpeningEventArgs(MediaOptions options, MediaInfo info)
        {
            Options = options;
            Info = info;
        }

        public MediaOptions Options { get; }

        public MediaInfo Info { get; }
    }

    /// <summary>
    /// Empty in this stub, unlike FFME, whose MediaOpenedEventArgs also carries the opened media's
    /// Info.
    /// </summary>
    public class MediaOpenedEventArgs : EventArgs
    {
    }

    public class MediaFailedEventArgs : EventArgs
    {
        internal MediaFailedEventArgs(Exception errorException)
        {
            ErrorException = errorException;
        }

        public Exception ErrorException { get; }
    }

    public class PositionChangedEventArgs : EventArgs
    {
        internal PositionChangedEventArgs(TimeSpan position)
        {
            Position = position;
        }

        public TimeSpan Position { get; }
    }
}
