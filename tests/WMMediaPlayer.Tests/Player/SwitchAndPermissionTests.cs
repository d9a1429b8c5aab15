/*
 * Checks how SwitchModelController picks the next file for each SwitchMode, and where
 * PermissionCheck draws the resolution limit for normal users.
 */
using WMMediaPlayer.Core;
using WMMediaPlayer.Infrastructure;
using Xunit;

namespace WMMediaPlayer.Tests.Player
{
    public class SwitchAndPermissionTests
    {
        /// <summary>
        /// Assert.Same compares references, so each expected result must be one of these exact
        /// instances.
        /// </summary>
        private static readonly MediaFileModel A = new MediaFileModel { Id = 1 }, B = new MediaFileModel { Id = 2 }, C = new MediaFileModel { Id = 3 };

        private static MediaFileModel Next(SwitchMode mode, MediaFileModel current, params MediaFileModel[] files)
        {
            var controller = new SwitchModelController();
            controller.SetSwitchModel(mode);
            return controller.GetMediaFileBySwitchModel(files, current);
        }

        [Fact]
        public void EachModePicksTheNextFile()
        {
            Assert.Same(B, Next(SwitchMode.ListLoop, A, A, B, C));
            // ListLoop wraps from the last file back to the first.
            Assert.Same(A, Next(SwitchMode.ListLoop, C, A, B, C));
            Assert.Null(Next(SwitchMode.JustStop, A, A, B, C));
            Assert.Same(B, Next(SwitchMode.SingleLoop, B, A, B, C));
            // Random is drawn 20 times because one draw could avoid the current file by chance. It
            // must never repeat the current file while others exist, yet it returns the only file
            // when the list holds just that one.
            for (int i = 0; i < 20; i++)
                Assert.NotSame(B, Next(SwitchMode.Random, B, A, B, C));
            Assert.Same(A, Next(SwitchMode.Random, A, A));
        }

        [Fact]
        public void NormalUsersGetVideosBelow2560x1440Only()
        {
            var check = new PermissionCheck();
            Assert.True(check.IsOKForNomalUser(new MediaFileModel { VideoWidth = 1920, VideoHeight = 1080 }));
            // A width of 2560 is enough to reject, and so is a height of 1440; 1920x1080 passes.
            Assert.False(check.IsOKForNomalUser(new MediaFileModel { VideoWidth = 2560, VideoHeight = 1080 }));
            Assert.False(check.IsOKForNomalUser(new MediaFileModel { VideoWidth = 1920, VideoHeight = 1440 }));
            // An argument that is not a MediaFileModel is accepted.
            Assert.True(check.IsOKForNomalUser("no rule for strings"));
        }
    }
}
