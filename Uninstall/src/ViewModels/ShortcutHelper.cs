/*
 * Removes the application's .lnk shortcuts from the desktop and Start menu folders of both the
 * current user and all users. Each method normalizes the name, builds every candidate path and
 * hands each one to FileHelper.TryDeleteFile.
 */
using System;
using System.IO;
using System.Linq;
using Uninstall.Utils;

namespace Uninstall.ViewModels
{
    public static class ShortcutHelper
    {
        public static bool TryDeleteDesktopShortcut(string shortcutName)
        {
            try
            {
                // The extension check ignores case: "Player" becomes "Player.lnk", while
                // "Player.LNK" is left as is.
                if (!shortcutName.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
                {
                    shortcutName += ".lnk";
                }

                // Desktop and DesktopDirectory can resolve to the same folder, in which case the
                // same path is tried twice.
                var dirs = new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),//CSIDL_DESKTOP - = 0x0000,// <desktop>
                    Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),//CSIDL_DESKTOPDIRECTORY - = 0x0010,// <user name>\Desktop
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) //CSIDL_COMMON_DESKTOPDIRECTORY - = 0x0019,// All Users\Desktop
                };

                foreach (var dir in dirs)
                {
                    var shortcutPath = Path.Combine(dir, shortcutName);
                    FileHelper.TryDeleteFile(shortcutPath);
                }

                // True only means nothing threw; the results of the individual deletions are not
                // checked. A null name throws at EndsWith and returns false.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除开始菜单快捷方式
        /// </summary>
        /// <param name="folder">为空表示直接放开始菜单的程序文件夹下</param>
        public static bool TryDeleteStartMenuShortcut(string folder, string shortcutName)
        {
            try
            {
                if (!shortcutName.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
                {
                    shortcutName += ".lnk";
                }

                var menuFoldDirs = new string[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),//开始菜单CSIDL_STARTMENU = 0x000B,// <user name>\Start Menu
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu)//公共开始菜单 CSIDL_COMMON_STARTMENU = 0x0016,// All Users\Start Menu
                };

                // A blank folder targets Programs directly, for example
                // <StartMenu>\Programs\Player.lnk. A folder of "Tools" gives
                // <StartMenu>\Programs\Tools\Player.lnk. The folder itself is not removed.
                if (string.IsNullOrWhiteSpace(folder))
                {
                    menuFoldDirs = menuFoldDirs.Select(p => Path.Combine(p, "Programs")).ToArray();
                }
                else
                {
                    menuFoldDirs = menuFoldDirs.Select(p => Path.Combine(p, "Programs", folder)).ToArray();
                }

                foreach (var dir in menuFoldDirs)
                {
                    var shortcutPath = Path.Combine(dir, shortcutName);
                    FileHelper.TryDeleteFile(shortcutPath);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
