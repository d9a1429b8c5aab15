/*
 * Checks that the GetVideoEnumSuffix extension returns the label of four VideoEnum members, from
 * NotSelected through VideoSegmentation.
 */
using FFmpegEnum.Helpers;
using Xunit;

namespace WMMediaPlayer.Tests.Common
{
    public class FFmpegEnumTests
    {
        [Fact]
        public void GetVideoEnumSuffixGivesEachMembersLabel()
        {
            Assert.Equal("未选中", VideoEnum.NotSelected.GetVideoEnumSuffix());
            Assert.Equal("视频格式转换", VideoEnum.VideoConvert.GetVideoEnumSuffix());
            Assert.Equal("视频压缩", VideoEnum.VideoCompress.GetVideoEnumSuffix());
            Assert.Equal("视频分割", VideoEnum.VideoSegmentation.GetVideoEnumSuffix());
        }
    }
}
