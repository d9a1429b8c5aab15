/*
 * Writes keys into a fresh OutPath.ini through IniFile and reads them back, covering the default
 * for a missing key, overwriting an existing key, case-insensitive lookup and a path with
 * non-ASCII characters.
 */
using System.IO;
using WMMediaPlayer.Util;
using Xunit;

namespace WMMediaPlayer.Tests.Player
{
    public class IniFileTests
    {
        [Fact]
        public void WritesReadsAndFindsKeys()
        {
            var ini = new IniFile(Path.Combine(TestPaths.NewTempDir(), "OutPath.ini"));
            Assert.False(ini.KeyExists("MicrosoftNumber", "Number"));
            // Read returns the given default when the key is not present.
            Assert.Equal("4", ini.Read("MicrosoftNumber", "Number", "4"));

            ini.Write("MicrosoftNumber", "Number", "4");
            ini.Write("OutPath", "Path", @"C:\Users\测试\Videos");
            ini.Write("MicrosoftNumber", "IsShowScoreControl", "0");
            ini.Write("MicrosoftNumber", "Number", "3");

            Assert.True(ini.KeyExists("microsoftnumber", "NUMBER"));
            // Keys belong to a section: Number exists under MicrosoftNumber but not under OutPath.
            Assert.False(ini.KeyExists("OutPath", "Number"));
            Assert.Equal("3", ini.Read("MicrosoftNumber", "Number"));
            Assert.Equal("0", ini.Read("MicrosoftNumber", "IsShowScoreControl"));
            Assert.Equal(@"C:\Users\测试\Videos", ini.Read("OutPath", "Path"));
        }
    }
}
