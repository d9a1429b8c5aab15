// Stand-in for FFME's Unosquare.FFME.Common.MediaPlaybackState: the state of the player and the
// action taken after loading (LoadedBehavior) and at the end of the media (LoopingBehavior).
namespace Unosquare.FFME.Common
{
    public enum MediaPlaybackState
    {
        Manual,
        Play,
        Close,
        Pause,
        Stop,
    }
}
