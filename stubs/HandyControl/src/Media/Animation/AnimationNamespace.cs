// Stand-in for HandyControl.Media.Animation: the pay views import this namespace and use none of
// its types, so it only has to exist.
namespace HandyControl.Media.Animation
{
    internal static class AnimationNamespace
    {
    }
}
