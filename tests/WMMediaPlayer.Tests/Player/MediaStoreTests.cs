/*
 * Saves media files, playlist rows and player settings into the player database and reads them
 * back. The constructor points XDG_CONFIG_HOME at a new temp directory and Dispose restores it, so
 * each test starts with its own database location. Playlist rows hold a saved media file, and both
 * lookup and delete work through that file's Id.
 */
using System;
using System.IO;
using System.Linq;
using WMMediaPlayer.Infrastructure;
using Xunit;

namespace WMMediaPlayer.Tests.Player
{
    /// <summary>
    /// 播放器数据库在 AppData\WMMediaPlayer 下；Mono 按 XDG_CONFIG_HOME 取 AppData，每个测试期间指向新的临时目录
    /// </summary>
    public class MediaStoreTests : IDisposable
    {
        /// <summary>
        /// Read before the constructor changes the variable; null means it was unset, and passing
        /// null back in Dispose removes it again.
        /// </summary>
        private readonly string savedAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public MediaStoreTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TestPaths.NewTempDir());

        public void Dispose() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedAppData);

        private static MediaFileModel NewMediaFile(string name)
        {
            var file = new MediaFileModel
            {
                Path = "/videos/" + Guid.NewGuid().ToString("N") + "/" + name,
                Name = name,
                CreateTime = new DateTime(2024, 5, 6, 7, 8, 9),
                FileSize = 1234,
                Duration = TimeSpan.FromSeconds(90.9),
                VideoWidth = 160,
            };
            // The lookups below find the stored row by this key.
            file.IdentityKey = file.GetIdentityKey();
            return file;
        }

        [Fact]
        public void SavedFilesAndPlaylistRowsReadBack()
        {
            var first = NewMediaFile("a.mp4");
            var second = NewMediaFile("b.mkv");
            first.Save();
            second.Save();
            Assert.True(second.Id > first.Id); // 列表按 Id 倒序即最新的在前
            new MediaFileListModel { MediaFile = first }.Save();
            new MediaFileListModel { MediaFile = second }.Save();

            var stored = MediaFileModel.GetMediaFileModel(first.IdentityKey);
            Assert.Equal(first.Id, stored.Id);
            Assert.Equal(first.Path, stored.Path);
            // 90.9 s comes back unchanged, so fractional seconds survive the round trip.
            Assert.Equal(TimeSpan.FromSeconds(90.9), stored.Duration);
            Assert.Null(MediaFileModel.GetMediaFileModel("missing" + Guid.NewGuid()));

            first.Name = "renamed.mp4";
            // Saves again after the rename; the lookup by key then returns the new name.
            first.Save();
            Assert.Equal("renamed.mp4", MediaFileModel.GetMediaFileModel(first.IdentityKey).Name);

            // Filtered to this test's two files, so any other rows in the database do not affect
            // the check.
            var rows = MediaFileListModel.GetMediaFileLists().Where(r => r.MediaFile.Id == first.Id || r.MediaFile.Id == second.Id).ToList();
            Assert.Equal(new[] { "renamed.mp4", "b.mkv" }, rows.Select(r => r.MediaFile.Name));

            // 删除列表项时传入的是媒体文件的 Id
            MediaFileListModel.DeleteMediaFileList(first.Id);
            Assert.DoesNotContain(MediaFileListModel.GetMediaFileLists(), r => r.MediaFile.Id == first.Id);
            Assert.Contains(MediaFileListModel.GetMediaFileLists(), r => r.MediaFile.Id == second.Id);
            // Clears all list rows, after which the list is expected to be empty.
            MediaFileListModel.DeleteAllMediaFileList();
            Assert.Empty(MediaFileListModel.GetMediaFileLists());
        }

        [Fact]
        public void SettingsAreKeptOncePerName()
        {
            var name = "test_" + Guid.NewGuid().ToString("N");
            // A GUID-based name has no setting yet, so GetSetting returns null.
            Assert.Null(PlayerSettingModel.GetSetting(name));
            new PlayerSettingModel { Name = name, Value = "50" }.Save();
            new PlayerSettingModel { Name = name, Value = "70" }.Save();
            // The second Save for the same name replaces the value: the lookup gives 70, not 50.
            Assert.Equal("70", PlayerSettingModel.GetSetting(name).Value);
        }
    }
}
