/*
 * Picks the file to play after the current one from a list, using the mode set through
 * SetSwitchModel.
 */
using System.Collections.Generic;

namespace WMMediaPlayer.Infrastructure
{
    /// <summary>
    /// 按播放顺序选出下一个文件（null 表示停止）
    /// </summary>
    public interface ISwitchModeController
    {
        MediaFileModel GetMediaFileBySwitchModel(IEnumerable<MediaFileModel> mediaFiles, MediaFileModel current);

        void SetSwitchModel(SwitchMode model);
    }
}
