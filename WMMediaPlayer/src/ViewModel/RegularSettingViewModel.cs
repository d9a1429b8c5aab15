/*
 * Backs the general settings page with bindable copies of the language, default folder, auto-open
 * folder, launch-at-startup, close-button behaviour and keep-alive settings. The first Loaded
 * command copies them in from ValueBase; after that, edits change only the view-model fields until
 * SaveCommand writes them back and applies the language. The NO properties read as the inverse of
 * their partners, and the partners' setters raise notifications for them. Saving also adds or
 * removes the per-user Run registry entry that starts the executable with the autostart argument.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.ViewModel
{
    public class RegularSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Set after the first load, so later Loaded commands keep the current values instead of
        /// re-reading ValueBase.
        /// </summary>
        private bool loadOnceFlag;

        /// <summary>
        /// Each tuple is (display name, region code); the region code is what gets matched against
        /// the current language and saved.
        /// </summary>
        private List<Tuple<string, string>> languages;

        public List<Tuple<string, string>> Languages
        {
            get { return languages; }
            set { Set(() => Languages, ref languages, value); }
        }

        private string defaulFilePath;

        public string DefaulFilePath
        {
            get { return defaulFilePath; }
            set { Set(() => DefaulFilePath, ref defaulFilePath, value); }
        }

        private Tuple<string, string> selectedLanguage;

        public Tuple<string, string> SelectedLanguage
        {
            get { return selectedLanguage; }
            set { Set(() => SelectedLanguage, ref selectedLanguage, value); }
        }

        private bool autoOpenFileFolderInExploer;

        public bool AutoOpenFileFolderInExploer
        {
            get { return autoOpenFileFolderInExploer; }
            set { Set(() => AutoOpenFileFolderInExploer, ref autoOpenFileFolderInExploer, value); RaisePropertyChanged(()=>AutoOpenFileFolderInExploerNO); }
        }

        private bool autoOpenFileFolderInExploerNO;

        /// <summary>
        /// The getter is computed from autoOpenFileFolderInExploer, so it always reads as the
        /// opposite; AutoOpenFileFolderInExploer's setter raises its change notification.
        /// </summary>
        public bool AutoOpenFileFolderInExploerNO
        {
          get { return !autoOpenFileFolderInExploer; }
            set { Set(() => AutoOpenFileFolderInExploerNO, ref autoOpenFileFolderInExploerNO, value); }
        }


        private bool autoLaunchApp;

        public bool AutoLaunchApp
        {
            get { return autoLaunchApp; }
            set { Set(() => AutoLaunchApp, ref autoLaunchApp, value); RaisePropertyChanged(()=>AutoLaunchAppNO); }
        }

        private bool autoLaunchAppNO;

        public bool AutoLaunchAppNO
        {
            get { return !autoLaunchApp; }
            set { Set(() => AutoLaunchAppNO, ref autoLaunchAppNO, value); }
        }


        private bool isCloseWhenCloseBtnClicked;

        public bool IsCloseWhenCloseBtnClicked
        {
            get { return isCloseWhenCloseBtnClicked; }
            // broadcast: true also sends a property-changed message through the MVVM Light
            // messenger, so listeners outside the binding can react.
            set { Set(() => IsCloseWhenCloseBtnClicked, ref isCloseWhenCloseBtnClicked, value, broadcast: true); }
        }

        private bool isMinimizeWhenCloseBtnClicked;

        public bool IsMinimizeWhenCloseBtnClicked
        {
            get { return isMinimizeWhenCloseBtnClicked; }
            set { Set(() => IsMinimizeWhenCloseBtnClicked, ref isMinimizeWhenCloseBtnClicked, value, broadcast: true); }
        }

        private bool iskeepalive;

        public bool IsKeepAlive
        {
            get { return iskeepalive; }
            set { Set(() => IsKeepAlive, ref iskeepalive, value, broadcast: true); }
        }


        public RelayCommand ChangedDefualtPathCommand { get; set; }

        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand SaveCommand { get; set; }

        public RelayCommand<string> ClickCommand { get; set; }

        public RelayCommand<string> StartinCommand { get; set; }


        public RegularSettingViewModel()
        {
            ChangedDefualtPathCommand = new RelayCommand(ChangedDefaultFilePathCommandHandler);
            LoadedCommand = new RelayCommand(LoadCommandHandler);
            SaveCommand = new RelayCommand(SaveCommandHandler);
            ClickCommand = new RelayCommand<string>(ButtonClick);
            StartinCommand = new RelayCommand<string>(StartinMethod);
        }

        /// <summary>
        /// The parameter "0" turns auto-open on and any other number turns it off; StartinMethod
        /// applies the same rule to AutoLaunchApp.
        /// </summary>
        private void ButtonClick(string o)
        {
            AutoOpenFileFolderInExploer = int.Parse(o) == 0 ? true : false;
        }

        private void StartinMethod(string o)
        {
            AutoLaunchApp = int.Parse(o) == 0 ? true : false;
        }

        /// <summary>
        /// Only a confirmed folder choice replaces DefaulFilePath; cancelling keeps the current
        /// path, and the using block disposes the dialog.
        /// </summary>
        private void ChangedDefaultFilePathCommandHandler()
        {
            using (CommonOpenFileDialog dialog = new CommonOpenFileDialog())
            {
                dialog.IsFolderPicker = true;
                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    DefaulFilePath = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// SelectedLanguage is the entry whose region code equals the current language, or null
        /// when none matches, in which case saving keeps ValueBase.Language. Both close-button
        /// flags come from the single ValueBase.IsExit value, so exactly one of them is true after
        /// loading.
        /// </summary>
        private void LoadCommandHandler()
        {
           if(!loadOnceFlag)
           {
                Languages = UserLanguageExtend.GetLanguageList<UserLanguageEnum>().Select(v => new Tuple<string, string>(v.DisplayName, v.RegionCode)).ToList();

                SelectedLanguage = Languages.FirstOrDefault(v => v.Item2 == LanguageHelper.Getlanguage);
                AutoOpenFileFolderInExploer = ValueBase.IsAutoPopup;
                IsCloseWhenCloseBtnClicked = ValueBase.IsExit;
                IsMinimizeWhenCloseBtnClicked = !ValueBase.IsExit;
                DefaulFilePath = ValueBase.ProjectFileFolder;
                AutoLaunchApp = ValueBase.IsAutoLuanch;
                IsKeepAlive = ValueBase.IsAlive;

                loadOnceFlag = true;

            }

        }

        /// <summary>
        /// The registry is updated first, then each setting is copied into ValueBase;
        /// LanguageSetting receives the selected region code, or null when no language is selected.
        /// </summary>
        public void SaveCommandHandler()
        {
            AutoLaunchSetting(AutoLaunchApp);
            ValueBase.Language = SelectedLanguage?.Item2 ?? ValueBase.Language;
            ValueBase.IsAutoLuanch = AutoLaunchApp;
            ValueBase.ProjectFileFolder = DefaulFilePath;
            ValueBase.IsExit = IsCloseWhenCloseBtnClicked;
            ValueBase.IsAutoPopup = AutoOpenFileFolderInExploer;
            ValueBase.IsAlive = IsKeepAlive;

            LanguageHelper.LanguageSetting(SelectedLanguage?.Item2);
        }

        /// <summary>
        /// On, the executable path is quoted so spaces survive and " autostart" is appended, e.g.
        /// "C:\Program Files\App\app.exe" autostart, then written as value JcShutdown under the
        /// current user's Run key. Off, that value is deleted, and the false argument means a
        /// missing value raises no error; CreateSubKey opens the key or creates it if absent.
        /// </summary>
        public void AutoLaunchSetting(bool boot)
        {
            string path = Application.ExecutablePath;
            if (boot)
            {
                path = "\"" + path + "\"";
                path += $" autostart";
                //设置为自动启动
                RegistryKey currentUser = Registry.CurrentUser;
                RegistryKey key = currentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                key.SetValue("JcShutdown", path);
                key.Close();
                currentUser.Close();
            }
            else
            {
                //取消自动启动
                RegistryKey currentUser = Registry.CurrentUser;
                RegistryKey key = currentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                key.DeleteValue("JcShutdown", false);
                key.Close();
                currentUser.Close();
            }
        }
    }
}
