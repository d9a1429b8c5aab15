// Stand-in for WindowsAPICodePack.Enums.WindowsAPIEnum: FormatViewModel imports it with
// `using static` and uses none of its members, so it only has to exist.
namespace WindowsAPICodePack.Enums
{
    public static class WindowsAPIEnum
    {
    }
}
