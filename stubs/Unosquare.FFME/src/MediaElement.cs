// Stand-in for FFME's Unosquare.FFME.MediaElement (an FFmpeg-based renderer). Nothing is decoded
// or drawn: Open reads the duration and streams with ffprobe, and a clock advances Position while
// playing, so the player's state, events and timings behave as with real media. A capture is
// taken with ffmpeg at the current position.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using FFMpegCore;
using Unosquare.FFME.Common;

namespace Unosquare.FFME
{
    public class MediaElement : FrameworkElement, IDisposable, INotifyPropertyChanged
    {
        private readonly DispatcherTimer clock = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        private DateTime lastTick;
        private TimeSpan position;
        private double volume = 1d;
        private bool isMuted;
        private double speedRatio = 1d;
        private Stretch stretch = Stretch.Uniform;

        public MediaElement()
        {
            clock.Tick += Clock_Tick;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<MediaOpeningEventArgs> MediaOpening;

        public event EventHandler<MediaOpenedEventArgs> MediaOpened;

        public event EventHandler MediaReady;

        public event EventHandler<MediaFailedEventArgs> MediaFailed;

        public event EventHandler MediaEnded;

        public event EventHandler MediaClosed;

        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        public MediaPlaybackState LoadedBehavior { get; set; } = MediaPlaybackState.Manual;

        public MediaPlaybackState LoopingBehavior { get; set; } = MediaPlaybackState.Pause;

        /// <summary>
        /// Read-only from outside in this stub, so media opens only through Open; in FFME, Source
        /// is a dependency property, and setting it opens the media.
        /// </summary>
        public Uri Source { get; private set; }

        public bool IsOpen { get; private set; }

        public bool IsOpening { get; private set; }

        public bool HasVideo { get; private set; }

        public MediaPlaybackState MediaState { get; private set; } = MediaPlaybackState.Close;

        public bool IsPlaying => MediaState == MediaPlaybackState.Play;

        public TimeSpan? NaturalDuration { get; private set; }

        public TimeSpan? PlaybackStartTime { get; private set; }

        public TimeSpan? PlaybackEndTime { get; private set; }

        public TimeSpan? RemainingDuration => IsOpen ? PlaybackEndTime - position : null;

        public TimeSpan? ActualPosition => IsOpen ? position : (TimeSpan?)null;

        /// <summary>
        /// Setting it seeks within the opened media (clamped to its start and end).
        /// </summary>
        public TimeSpan Position
        {
            get => position;
            set
            {
                if (!IsOpen) return;
                if (value < PlaybackStartTime.Value) value = PlaybackStartTime.Value;
                if (value > PlaybackEndTime.Value) value = PlaybackEndTime.Value;
                position = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ActualPosition));
                OnPropertyChanged(nameof(RemainingDuration));
                PositionChanged?.Invoke(this, new PositionChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Volume, IsMuted and Stretch are only stored and announced here, while FFME applies them
        /// to the sound and the drawn picture; SpeedRatio only scales how fast the clock moves
        /// Position, so 2.0 adds about 200 ms per 100 ms tick.
        /// </summary>
        public double Volume
        {
            get => volume;
            set => SetField(ref volume, Math.Max(0d, Math.Min(1d, value)));
        }

        public bool IsMuted
        {
            get => isMuted;
            set => SetField(ref isMuted, value);
        }

        public double SpeedRatio
        {
            get => speedRatio;
            set => SetField(ref speedRatio, value);
        }

        public Stretch Stretch
        {
            get => stretch;
            set => SetField(ref stretch, value);
        }

        /// <summary>
        /// Opens the media: MediaOpening (options and streams), then MediaOpened and MediaReady;
        /// starts playing when LoadedBehavior is Play. A media ffprobe cannot read raises
        /// MediaFailed and gives false.
        /// </summary>
        public async Task<bool> Open(Uri source)
        {
            if (IsOpen) await Close();
            Source = source;
            IsOpening = true;
            OnPropertyChanged(nameof(Source));
            OnPropertyChanged(nameof(IsOpening));
            IMediaAnalysis analysis;
            try
            {
                analysis = source.IsFile ? await FFProbe.AnalyseAsync(source.LocalPath) : await FFProbe.AnalyseAsync(source);
            }
            catch (Exception ex)
            {
                IsOpening = false;
                OnPropertyChanged(nameof(IsOpening));
                MediaFailed?.Invoke(this, new MediaFailedEventArgs(ex));
                return false;
            }

            var info = new MediaInfo(analysis);
            MediaOpening?.Invoke(this, new MediaOpeningEventArgs(new MediaOptions(), info));
            HasVideo = analysis.VideoStreams.Count > 0;
            NaturalDuration = analysis.Duration;
            PlaybackStartTime = analysis.Format.StartTime;
            PlaybackEndTime = analysis.Format.StartTime + analysis.Duration;
            position = analysis.Format.StartTime;
            IsOpening = false;
            IsOpen = true;
            MediaState = MediaPlaybackState.Stop;
            OnPropertyChanged(null);
            MediaOpened?.Invoke(this, new MediaOpenedEventArgs());
            MediaReady?.Invoke(this, EventArgs.Empty);
            if (LoadedBehavior == MediaPlaybackState.Play) await Play();
            return true;
        }

        public Task<bool> Close()
        {
            var wasOpen = IsOpen;
            clock.Stop();
            Source = null;
            IsOpen = false;
            HasVideo = false;
            NaturalDuration = PlaybackStartTime = PlaybackEndTime = null;
            position = TimeSpan.Zero;
            MediaState = MediaPlaybackState.Close;
            OnPropertyChanged(null);
            if (wasOpen) MediaClosed?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public Task<bool> Play()
        {
            if (!IsOpen) return Task.FromResult(false);
            if (position >= PlaybackEndTime.Value) Position = PlaybackStartTime.Value;
            SetState(MediaPlaybackState.Play);
            return Task.FromResult(true);
        }

        public Task<bool> Pause()
        {
            if (!IsOpen) return Task.FromResult(false);
            SetState(MediaPlaybackState.Pause);
            return Task.FromResult(true);
        }

        public Task<bool> Stop()
        {
            if (!IsOpen) return Task.FromResult(false);
            SetState(MediaPlaybackState.Stop);
            Position = PlaybackStartTime.Value;
            return Task.FromResult(true);
        }

        public Task<bool> Seek(TimeSpan target)
        {
            Position = target;
            return Task.FromResult(IsOpen);
        }

        /// <summary>
        /// Re-applies the options handed out in MediaOpening. Without a decoder there is nothing
        /// to rebuild, so the media stays as it is.
        /// </summary>
        public Task<bool> ChangeMedia() => Task.FromResult(IsOpen);

        /// <summary>
        /// The frame at the current position, taken by ffmpeg from the source; null when nothing
        /// can be taken.
        /// </summary>
        public async Task<Bitmap> CaptureBitmapAsync()
        {
            if (!IsOpen || !HasVideo) return null;
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            var input = Source.IsFile ? Source.LocalPath : Source.AbsoluteUri;
            try
            {
                if (!await FFMpeg.SnapshotAsync(input, file, null, position - PlaybackStartTime.Value)) return null;
                using (var image = Image.FromFile(file))
                {
                    return new Bitmap(image);
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                File.Delete(file);
            }
        }

        public void Dispose()
        {
            Close();
        }

        private void SetState(MediaPlaybackState state)
        {
            MediaState = state;
            if (state == MediaPlaybackState.Play)
            {
                lastTick = DateTime.Now;
                clock.Start();
            }
            else
            {
                clock.Stop();
            }
            OnPropertyChanged(nameof(MediaState));
            OnPropertyChanged(nameof(IsPlaying));
        }

        /// <summary>
        /// Advances the position by the elapsed time times SpeedRatio. At the end MediaEnded is
        /// raised, then LoopingBehavior Play starts again from the beginning; otherwise it pauses.
        /// </summary>
        private void Clock_Tick(object sender, EventArgs e)
        {
            var now = DateTime.Now;
            var next = position + TimeSpan.FromTicks((long)((now - lastTick).Ticks * speedRatio));
            lastTick = now;
            if (next < PlaybackEndTime.Value)
            {
                Position = next;
                return;
            }
            Position = PlaybackEndTime.Value;
            SetState(MediaPlaybackState.Pause);
            MediaEnded?.Invoke(this, EventArgs.Empty);
            if (LoopingBehavior == MediaPlaybackState.Play && IsOpen && MediaState == MediaPlaybackState.Pause)
            {
                Position = PlaybackStartTime.Value;
                SetState(MediaPlaybackState.Play);
            }
        }

        private void SetField<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            OnPropertyChanged(name);
        }

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
