/*
 * Sets or removes per-user file associations for a program, given a mode, the program's path and a
 * '|'-separated list of extensions parsed from the command line. For each extension,
 * SetFileAssociation rewrites keys under HKEY_CURRENT_USER\Software\Classes and the Explorer
 * FileExts branch. It calls DeleteUserChoiceKey first to lift deny rules and drop any UserChoice
 * subkey. After every change the shell is told through SHChangeNotify that associations have
 * changed. A "Delete" first argument also stops a running WMMediaPlayer process and unregisters a
 * fixed list of media extensions for the executable beside this one.
 */
using CommandLine;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace RegisterEditor
{
    class Program
    {
        public static readonly string ProgId = "VideoPlay.DD";
        public static readonly string DefaultId = "WMP11.AssocFile.MP4";

        /// <summary>
        /// Command-line options bound by the CommandLine parser; Method must equal "Register" or
        /// "Unregister" exactly, since Main compares it with a case-sensitive ==.
        /// </summary>
        public class Options
        {
            [Option('m', "Method", Required = false, HelpText = "Set Method [Register] Or [Unregister]")]
            public string Method { get; set; }

            [Option('p', "Program", Required = false, HelpText = "Set Program Path")]
            public string ProgramPath { get; set; }

            /// <summary>
            /// Extensions
            /// </summary>
            [Option('e', "Extensions", Required = false, HelpText = "For Extension .mp4|.mp3|.jpg ")]
            public string Extensions { get; set; }

            /// <summary>
            /// ExtensionsIconPath
            /// </summary>
            [Option('i', "ExtensionsIconPath", Required = false,
                Default = "",
                HelpText = "Path of Extension Icon there is .mp4.ico,.mp3.ico")]
            public string ExtensionsIconPath { get; set; }
        }

        /// <summary>
        /// Event identifiers passed to SHChangeNotify; only SHCNE_ASSOCCHANGED is used here.
        /// </summary>
        [Flags]
        public enum HChangeNotifyEventID
        {
            SHCNE_ALLEVENTS = 0x7FFFFFFF,
            SHCNE_ASSOCCHANGED = 0x8000000,
            SHCNE_ATTRIBUTES = 0x00000800,
            SHCNE_CREATE = 0x00000002,
            SHCNE_DELETE = 0x00000004,
            SHCNE_DRIVEADD = 0x00000100,
            SHCNE_DRIVEADDGUI = 0x00010000,
            SHCNE_DRIVEREMOVED = 0x00000080,
            SHCNE_EXTENDED_EVENT = 0x04000000,
            SHCNE_FREESPACE = 0x00040000,
            SHCNE_MEDIAINSERTED = 0x00000020,
            SHCNE_MEDIAREMOVED = 0x00000040,
            SHCNE_MKDIR = 0x00000008,
            SHCNE_NETSHARE = 0x00000200,
            SHCNE_NETUNSHARE = 0x00000400,
            SHCNE_RENAMEFOLDER = 0x00020000,
            SHCNE_RENAMEITEM = 0x00000001,
            SHCNE_RMDIR = 0x00000010,
            SHCNE_SERVERDISCONNECT = 0x00004000,
            SHCNE_UPDATEDIR = 0x00001000,
            SHCNE_UPDATEIMAGE = 0x00008000,
        }

        /// <summary>
        /// Flags that tell SHChangeNotify how to read dwItem1 and dwItem2; SHCNF_IDLIST (0) with
        /// two zero pointers passes no items.
        /// </summary>
        [Flags]
        public enum HChangeNotifyFlags
        {
            SHCNF_DWORD = 0x0003,
            SHCNF_IDLIST = 0x0000,
            SHCNF_PATHA = 0x0001,
            SHCNF_PATHW = 0x0005,
            SHCNF_PRINTERA = 0x0002,
            SHCNF_PRINTERW = 0x0006,
            SHCNF_FLUSH = 0x1000,
            SHCNF_FLUSHNOWAIT = 0x2000,
        }

        /// <summary>
        /// Shell notification used to make Explorer reload association data and icons after the
        /// registry edits.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHChangeNotify")]
        public static extern void SHChangeNotify(HChangeNotifyEventID wEventId, HChangeNotifyFlags uFlags,
            IntPtr dwItem1, IntPtr dwItem2);

        static void Main(string[] args)
        {
            // Parsing runs first; the registration block only runs when parsing succeeds, and
            // every outcome ends in a console message rather than an exit code.
            Parser.Default.ParseArguments<Options>(args)
                .WithParsed(o =>
                {
                    // The program file must exist on disk before anything is written, because its
                    // name and path end up in the ProgId and open command.
                    if (File.Exists(o.ProgramPath))
                    {
                        if (string.IsNullOrWhiteSpace(o.Extensions))
                        {
                            Console.WriteLine("Extensions is null");
                            return;
                        }

                        // Each piece is used as a registry key name as it stands, so entries need
                        // their leading dot, e.g. ".mp4|.mp3" gives ".mp4" and ".mp3".
                        var extensionNames = o.Extensions.Split('|').ToArray();
                        if (o.Method == "Register")
                        {
                            foreach (var extensionName in extensionNames)
                            {    
                                // Each extension is handled independently; a failure inside one
                                // call is printed and the loop continues.
                                SetFileAssociation(extensionName, true, o.ProgramPath, o.ExtensionsIconPath);
                            }
                        }
                        else if (o.Method == "Unregister")
                        {
                            foreach (var extensionName in extensionNames)
                            {
                                SetFileAssociation(extensionName, false, o.ProgramPath, o.ExtensionsIconPath);
                            }
                        }
                        else
                        {
                            Console.WriteLine("Method is Invalid !!!!!!!!!");
                        }
                    }
                    else
                    {
                        Console.WriteLine("ProgramPath Is Not Exist!!!!!!!!!");
                    }
                });  
            // Sent even when parsing or validation failed, so it does no harm when nothing
            // changed.
            RefreshDesktop();

            // 如果是卸载的话
            if (args.Length > 0 && args[0] == "Delete")
            {
                // Only the first matching process is killed, so its hold on the executable ends
                // before unregistering.
                var processes = Process.GetProcessesByName("WMMediaPlayer");
                // 杀死进程
                if (processes.Length > 0)
                {
                    processes[0].Kill();
                    processes[0].Dispose();
                }

                var extensionString = ".asf|.avi|.wmv|.wma|.mpeg|.mpg|.ts|.m4a|.m4v|.mp4|.mkv|.webm|.flac|.mp3|.ogg";
                var extensions = extensionString.Split('|').ToArray();

                foreach (var extension in extensions)
                {
                    // The path is built from the running program's base directory, so the ProgId
                    // names become "WMMediaPlayer" plus each extension, matching what registration
                    // would have written for that executable.
                    SetFileAssociation(extension, false, AppDomain.CurrentDomain.BaseDirectory + "\\WMMediaPlayer.exe", "");
                }
            }
        }

        /// <summary>
        /// Removes the UserChoice subkey of a FileExts extension key, rewriting its permissions
        /// first so the delete is allowed.
        /// </summary>
        private static void DeleteUserChoiceKey(RegistryKey extensionKey)
        {
            // ReadPermissions and ChangePermissions are requested so the access rules can be read
            // and rewritten even when the key denies ordinary writes. A missing key means nothing to remove.
            using (RegistryKey userChoiceKey = extensionKey.OpenSubKey("UserChoice", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ChangePermissions | RegistryRights.ReadPermissions))
            {
                if (userChoiceKey == null)
                {
                    return;
                }

                // Rules are matched by account name string, so the identity form returned here
                // must equal the NTAccount form from GetAccessRules below.
                string currentUserIdentityName = WindowsIdentity.GetCurrent().Name;
                RegistrySecurity currentAccessControl = userChoiceKey.GetAccessControl();
                var accessRules = currentAccessControl.GetAccessRules(true, true, typeof(NTAccount));

                foreach (RegistryAccessRule accessRule in accessRules)
                {
                    // Only Deny entries for the current user are removed; allow rules and rules
                    // for other accounts stay unchanged.
                    if (accessRule.IdentityReference.Value == currentUserIdentityName && accessRule.AccessControlType == AccessControlType.Deny)
                    {
                        currentAccessControl.RemoveAccessRuleSpecific(accessRule);
                    }
                }
                // The edited security descriptor must be written back before the delete, otherwise
                // the remaining deny rule would still block DeleteSubKeyTree.
                userChoiceKey.SetAccessControl(currentAccessControl);
            }
            // Runs after the using block has closed the UserChoice handle; throwOnMissing is true,
            // but a missing key already returned above.
            extensionKey.DeleteSubKeyTree("UserChoice", true);
        }

        // Setting the extension association
        public static void SetFileAssociation(string fileExtension, bool isChecked, string filePath, string extensionIconPath)
        {
            // Any exception, including a missing Software\Classes key, is printed. The caller
            // then carries on with the next extension.
            try
            {
                // Only the file name is taken from this, for the OpenWithList entry.
                FileInfo fileInfo = new FileInfo(filePath);

                string openWithPath = "Software\\Classes\\";
                RegistryKey openWithRegistryKey = Registry.CurrentUser.OpenSubKey(openWithPath, true);

                string extensionPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts";
                RegistryKey extensionRegistryKey = Registry.CurrentUser.OpenSubKey(extensionPath, true);

                // The existing extension key is deleted in both modes, so registration always
                // rebuilds it from scratch and unregistration leaves it gone.
                RegistryKey registryKey = openWithRegistryKey.OpenSubKey(fileExtension, true);
                if (registryKey != null)
                {
                    openWithRegistryKey.DeleteSubKeyTree(fileExtension, true);
                }

                // ProgId is the program's base name plus the extension, e.g.
                // "C:\P\WMMediaPlayer.exe" with ".mp4" gives "WMMediaPlayer.mp4".
                string progIdName = Path.GetFileNameWithoutExtension(filePath) + fileExtension;
                if (isChecked)
                {
                    // The extension's default value points at the ProgId key, which is created as
                    // a sibling under Software\Classes.
                    registryKey = openWithRegistryKey.CreateSubKey(fileExtension);
                    using (registryKey)
                    {
                        registryKey.SetValue(null, progIdName, RegistryValueKind.String);
                        using (RegistryKey progIdKey = openWithRegistryKey.CreateSubKey(progIdName))
                        {
                            using (RegistryKey defaultIconKey = progIdKey.CreateSubKey("DefaultIcon"))
                            {
                                // An icon file named 256.ico in the given folder wins; otherwise
                                // the first icon resource of the program itself is used via the
                                // ",0" index.
                                string iconPath = Path.Combine(extensionIconPath, "256.ico");
                                if (File.Exists(iconPath))
                                {
                                    defaultIconKey.SetValue(null, iconPath);
                                }
                                else
                                {
                                    defaultIconKey.SetValue(null, filePath + ",0");
                                }
                            }
                            using (RegistryKey shellKey = progIdKey.CreateSubKey("shell"))
                            {
                                using (RegistryKey openKey = shellKey.CreateSubKey("open"))
                                {
                                    using (RegistryKey commandKey = openKey.CreateSubKey("command"))
                                    {
                                        // Produces a command such as "C:\P\WMMediaPlayer.exe" "%1".
                                        commandKey.SetValue(null, "\"" + filePath + "\" \"%1\"");
                                    }
                                }
                            }
                        }

                    }
                    // Any existing FileExts entry, including a UserChoice selection, is cleared
                    // first so Explorer falls back to the Classes mapping written above.
                    if (extensionRegistryKey != null)
                    {
                        RegistryKey fileExtsKey = extensionRegistryKey.OpenSubKey(fileExtension, true);
                        if (fileExtsKey != null)
                        {
                            DeleteUserChoiceKey(fileExtsKey);
                            extensionRegistryKey.DeleteSubKeyTree(fileExtension, true);
                        }
                        // Recreates the extension key with a one-item OpenWithList: value "a"
                        // holds the program file name and MRUList "a" lists that single entry.
                        fileExtsKey = extensionRegistryKey.CreateSubKey(fileExtension, true).CreateSubKey("OpenWithList", true);
                        fileExtsKey.SetValue("a", fileInfo.Name);
                        fileExtsKey.SetValue("MRUList", "a");
                    }
                }
                else
                {
                    // 删除指定的子项和下级子项(及其所有属性)
                    RegistryKey progIdKey = openWithRegistryKey.OpenSubKey(progIdName, true);
                    // Unregistration removes the ProgId tree; the extension key itself was already
                    // deleted before the mode branch.
                    if (progIdKey != null)
                    {
                        openWithRegistryKey.DeleteSubKeyTree(progIdName, true);
                    }
                    if (extensionRegistryKey != null)
                    {
                        RegistryKey fileExtsKey = extensionRegistryKey.OpenSubKey(fileExtension, true);
                        if (fileExtsKey != null)
                        {
                            DeleteUserChoiceKey(fileExtsKey);
                            extensionRegistryKey.DeleteSubKeyTree(fileExtension, true);
                        }
                    }
                }
                // Sent once per extension so Explorer picks up each change even if a later
                // extension fails.
                SHChangeNotify(HChangeNotifyEventID.SHCNE_ASSOCCHANGED, HChangeNotifyFlags.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                // The extension is printed with the message so failures in a multi-extension run
                // can be told apart.
                Console.WriteLine(fileExtension + " " + ex.Message);
            }
        }



        // Setting the corresponding extension opening program and icon
        private void SetFileOpenApp(string fileExtension, string appPath, string fileIconPath)
        {

            RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(fileExtension);
            if (registryKey != null)
            {
                // throwOnMissing is false here, unlike the per-user path, so a key vanishing
                // between the check and the delete is ignored.
                Registry.ClassesRoot.DeleteSubKeyTree(fileExtension, false);
            }

            registryKey = Registry.ClassesRoot.CreateSubKey(fileExtension);
            using (registryKey)
            {

                // Drops the leading dot and appends "file", e.g. ".mp4" becomes "mp4file".
                var subFileExtension = fileExtension.Substring(1) + "file";
                // 设置其键值
                registryKey.SetValue(null, subFileExtension, RegistryValueKind.String);

                // The ProgId key is created as a child of the extension key, not beside it under
                // the root.
                using (RegistryKey progIdKey = registryKey.CreateSubKey(subFileExtension))
                {
                    using (RegistryKey defaultIconKey = progIdKey.CreateSubKey("DefaultIcon"))
                    {
                        defaultIconKey.SetValue(null, fileIconPath);
                    }
                    using (RegistryKey shellKey = progIdKey.CreateSubKey("shell"))
                    {
                        using (RegistryKey openKey = shellKey.CreateSubKey("open"))
                        {
                            using (RegistryKey commandKey = openKey.CreateSubKey("command"))
                            {
                                commandKey.SetValue(null, "\"" + appPath + "\" \"%1\"");
                                // Returning inside the nested using blocks still disposes every
                                // opened key.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same association-changed notification as SetFileAssociation, once, after all
        /// arguments are handled.
        /// </summary>
        public static void RefreshDesktop()
        {
            SHChangeNotify(HChangeNotifyEventID.SHCNE_ASSOCCHANGED, HChangeNotifyFlags.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
