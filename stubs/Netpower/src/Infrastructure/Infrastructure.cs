// Stand-in for the maker's Infrastructure library: the two types the player names (it uses no
// member of them).
namespace Infrastructure
{
    public static class SmartFFmpeg
    {
    }
}

namespace Infrastructure.Service
{
    public interface IToastService
    {
    }
}
