/*
 * Lets the user choose which media file extensions the player is associated with, in four named
 * groups, and saves that choice. Each ExtensionModel points back to its ExtensionGroupModel, so
 * ticking one extension refreshes its group's all-checked box, and setting the group box ticks
 * every extension in it. On first load the ticks are restored from a comma-separated bit string
 * whose positions follow the flattened group order. Saving writes that bit string, the chosen
 * extension list and the protection flag to settings. It then runs RegisterEditor.exe elevated
 * twice: once to register the chosen extensions and once to unregister the rest.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Linq;
using System.Collections.Generic;
using WMMediaPlayer.Config;
using WMMediaPlayer.Util;
using System.Diagnostics;
using System.Reflection;

namespace WMMediaPlayer.ViewModel
{
    public class ExtensionAssociationViewModel : ViewModelBase
    {
        /// <summary>
        /// Set after the first load, so later loads keep the user's unsaved ticks instead of
        /// rereading them from settings.
        /// </summary>
        bool isInitializeFlag = false;

        bool _AssociativeProtect;
        /// <summary>
        /// 是否启动文件关联保护（默认选择为否）
        /// </summary>
        public bool AssociativeProtect
        {
            get => _AssociativeProtect;
            // Set already notifies AssociativeProtect; AssociativeProtectNO is raised as well
            // because its getter is the negation of this field and would otherwise show a stale
            // value.
            set
            {
                Set(ref _AssociativeProtect, value);
                RaisePropertyChanged(nameof(AssociativeProtect));
                RaisePropertyChanged(nameof(AssociativeProtectNO));
            }
        }


        bool _AssociativeProtectNO;
        /// <summary>
        /// 是否启动文件关联保护（默认选择为否）
        /// </summary>
        public bool AssociativeProtectNO
        {
            // Derived from _AssociativeProtect, so the two bound options always read as opposites.
            get => !_AssociativeProtect;
            set
            {
                Set(ref  _AssociativeProtectNO, value);
                RaisePropertyChanged(nameof(AssociativeProtectNO));
            }
        }


        /// <summary>
        /// 保存命令
        /// </summary>
        public RelayCommand SaveCommand { get; set; }
        /// <summary>
        /// 全选命令
        /// </summary>
        public RelayCommand AllCheckedCommand { get; set; }
        /// <summary>
        /// 全不选
        /// </summary>
        public RelayCommand AllUncheckCommand { get; set; }
        /// <summary>
        /// 加载
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 单组全选命令
        /// </summary>
        public RelayCommand<string> GroupCheckedCommand { get; set; }
        /// <summary>
        /// 单组全不选命令
        /// </summary>
        public RelayCommand<string> GroupUncheckCommand { get; set; }
        
        /// <summary>
        /// 扩展分组的数据
        /// </summary>
        public ExtensionGroupModel[] ExtensionGroupModels { get; set; }

        /// <summary>
        /// 切换是否启动文件保护的命令
        /// </summary>
        public RelayCommand<string> AssociativeProtectCommand { get; set; }

        /// <summary>
        /// 初始化扩展关联视图模型
        /// </summary>
        public ExtensionAssociationViewModel()
        {
            //此处根据系统语言修改GroupName中的Key
            ExtensionGroupModels = new ExtensionGroupModel[]
            {
                new ExtensionGroupModel("Windows "+LanguageHelper.GetValue("Key129"),new ExtensionModel[]
                {
                    new ExtensionModel
                    {
                       // The order of extensions across all groups fixes which position of the
                       // saved bit string belongs to each one: 15 entries, .asf first and .ogg
                       // last. Inserting or moving an entry shifts the meaning of bits saved
                       // earlier.
                       ExtensionName = ".asf",
                    },
                    new ExtensionModel
                    {
                        ExtensionName=".avi"
                    },
                    new ExtensionModel
                    {
                        ExtensionName=".wmv"
                    },
                    new ExtensionModel
                    {
                        ExtensionName=".wma"
                    }
                }),
                new ExtensionGroupModel("MPEG "+LanguageHelper.GetValue("Key129"),
                    new ExtensionModel[]
                    {
                        new ExtensionModel
                        {
                            ExtensionName=".mpeg"
                        },
                        new ExtensionModel
                        {
                            ExtensionName=".mpg"
                        },
                        new ExtensionModel
                        {
                            ExtensionName=".ts"
                        },
                        new ExtensionModel
                        {
                            ExtensionName=".m4a"
                        },
                        new ExtensionModel
                        {
                            ExtensionName = ".m4v"
                        },
                        new ExtensionModel
                        {
                            ExtensionName=".mp4"
                        }
                    }
                ),
                new ExtensionGroupModel(LanguageHelper.GetValue("Key130"),new ExtensionModel[]
                {
                    new ExtensionModel
                    {
                        ExtensionName=".mkv"
                    },
                    new ExtensionModel
                    {
                        ExtensionName=".webm"
                    }
                }),
                new ExtensionGroupModel(LanguageHelper.GetValue("AudioFormat"),new ExtensionModel[]
                {
                    new ExtensionModel
                    {
                        ExtensionName=".flac"
                    },
                    new ExtensionModel
                    {
                        ExtensionName=".mp3"
                    },
                    new ExtensionModel
                    {
                        ExtensionName=".ogg"
                    }
                })
            };

            SaveCommand = new RelayCommand(SaveCommandHandler);
            AllCheckedCommand = new RelayCommand(AllCheckedCommandHandler);
            AllUncheckCommand = new RelayCommand(AllUncheckedCommandHandler);
            LoadedCommand = new RelayCommand(LoadedCommandHandler);
            AssociativeProtectCommand = new RelayCommand<string>(AssociativeProtectMethod);
        }

        /// <summary>
        /// 切换是否启动文件保护的方法
        /// </summary>
        /// <param name="_type"></param>
        private void AssociativeProtectMethod(string _type)
        {
            // Only the exact string "1" turns protection on; any other value, null included, turns
            // it off.
            if (_type == "1")
            {
                AssociativeProtect = true;
            }
            else
            {
                AssociativeProtect = false;
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void LoadedCommandHandler()
        {
            if (!isInitializeFlag)
            {
                //从保存的设置中读取，然后赋值进行初始化
                var _bits = ValueBase.ExtensionBits;
                // Example: a saved "1,0,1" gives true,false,true, so .asf and .wmv are ticked and
                // .avi is not. Extensions beyond the saved length keep their default unticked
                // state.
                bool[] _checks = ConverterStringToBoolArray(_bits);
                List<ExtensionModel> _allModel = ExtensionGroupModels.SelectMany(v => v.Models).ToList();
                for (int i = 0; i < _checks.Length; i++)
                {
                    // Skips surplus bits when the saved string holds more entries than there are
                    // extensions.
                    if (_allModel.Count > i)
                    {
                        _allModel[i].IsChecked = _checks[i];
                    }
                }
                isInitializeFlag = true;
            }
            // Unlike the ticks, the protection choice is reread from AccountConfig on every load,
            // so unsaved toggles are discarded.
            AssociativeProtect = AccountConfig.AssociativeProtect == "1";
        }

        /// <summary>
        /// 全选命令
        /// </summary>
        private void AllCheckedCommandHandler()
        {
            // Each IsChecked change also makes the owning group re-raise IsModelsFullyChecked, so
            // the group boxes follow.
            foreach (var item in ExtensionGroupModels.SelectMany(v => v.Models))
            {
                item.IsChecked = true;
            }
        }

        /// <summary>
        /// 全不选命令
        /// </summary>
        private void AllUncheckedCommandHandler()
        {
            foreach (var item in ExtensionGroupModels.SelectMany(v => v.Models))
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// 保存命令
        /// </summary>
        public void SaveCommandHandler()
        {
            //把选中的格式记录下来
            var _ext = ExtensionGroupModels.SelectMany(v => v.Models);
            // Example: with only .mp4 and .mkv ticked, AssociativeFormat becomes ".mp4,.mkv".
            var _extArray = _ext.Where(v => v.IsChecked).Select(v => v.ExtensionName).ToArray();
            AccountConfig.AssociativeFormat = string.Join(",", _extArray);
            // Stored as "1" or "0", the same form LoadedCommandHandler compares against.
            AccountConfig.AssociativeProtect = AssociativeProtect ? "1" : "0";
            //记录1,0,1,0,1之类的选中状态
            ValueBase.ExtensionBits = ConverterBoolArrayToString(_ext.Select(v => v.IsChecked).ToArray());
            // 用 RegisterEditor 关联所选格式，并取消未选格式的关联
            FileAssociation(true, _extArray);
            // _ext is a deferred query, so it is enumerated again here. Each FileAssociation call
            // blocks until the helper exits, so registration finishes before unregistration
            // starts.
            FileAssociation(false, _ext.Where(v => !v.IsChecked).Select(v => v.ExtensionName).ToArray());
        }

        /// <summary>
        /// 文件关联，isAssociation传入 true 表示关联，传入 false 表示取消关联
        /// </summary>
        /// <param name="isAssociation"></param>
        /// <param name="extensions"></param>
        private void FileAssociation(bool isAssociation, string[] extensions)
        {
            // The helper is expected beside the application in its base directory.
            ProcessStartInfo info = new ProcessStartInfo(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "RegisterEditor.exe"));
            string entryExePath = Assembly.GetEntryAssembly().Location;
            info.UseShellExecute = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.CreateNoWindow = false;
            // The runas verb, which needs UseShellExecute, asks Windows for elevation; Start
            // raises a Win32Exception if that prompt is declined.
            info.Verb = "runas";
            Process process = new Process();
            // Produces arguments such as -p "<entry exe>" -m Register -e .mp4|.mkv -i "<base
            // folder>Resources\Icons". BaseDirectory already ends with a separator.
            info.Arguments = string.Format("-p \"{0}\" -m {1}  -e {2} -i \"{3}\"", entryExePath, isAssociation ? "Register" : "Unregister", string.Join("|", extensions), AppDomain.CurrentDomain.BaseDirectory + @"Resources\Icons");
            process.StartInfo = info;
            process.Start();
            // Blocks the calling thread until the helper process ends.
            process.WaitForExit();
            process.Close();
            process.Dispose();
        }

        /// <summary>
        /// 将一个布尔值数组转为某种规则的字符串
        /// </summary>
        /// <param name="bools"></param>
        /// <returns></returns>
        private string ConverterBoolArrayToString(bool[] bools)
        {
            // Example: true,false,true becomes "1,0,1", the form ConverterStringToBoolArray reads
            // back.
            return string.Join(",", bools.Select(v => v ? "1" : "0"));
        }

        /// <summary>
        /// 将一个某种规则的字符串转换为一个布尔值数组
        /// </summary>
        /// <param name="bits">"0,1,1,0,1,0,1"</param>
        /// <returns></returns>
        private bool[] ConverterStringToBoolArray(string bits)
        {
            var checks = new List<bool>();
            // A null, empty or whitespace string yields an empty array, which leaves every tick as
            // it is.
            if (bits != null && !string.IsNullOrWhiteSpace(bits))
            {
                foreach (var item in bits.Split(','))
                {
                    // Any token other than exactly "1" counts as false, so "1,x,,1" gives
                    // true,false,false,true.
                    checks.Add(item == "1");
                }
            }
            return checks.ToArray();
        }
    }

    public class ExtensionGroupModel : ViewModelBase
    {
        public string GroupName { get; set; }

        public bool IsModelsFullyChecked
        {
            get
            {
                // True when every extension in the group is ticked; an empty group also counts as
                // fully checked.
                return Models.All((v) => v.IsChecked);
            }
            set
            {
                // Each model's IsChecked setter raises this property's change on the group, so the
                // group box refreshes after the loop.
                SetCheckForModels(value);//设置分组下的所有子项
            }
        }

        /// <summary>
        /// 初始化扩展分组数据模型
        /// </summary>
        /// <param name="groupName">组名</param>
        /// <param name="models">模型数组</param>
        public ExtensionGroupModel(string groupName, ExtensionModel[] models)
        {
            GroupName = groupName;
            Models = models;

            foreach (var item in models)
            {
                // The back reference must be in place before IsChecked is ever set, because the
                // setter notifies through Parent.
                item.Parent = this;//当前扩展模型的父模型指向本实例
            }
        }

        public ExtensionModel[] Models { get; set; }

        /// <summary>
        /// 设置分组下扩展的选中情况
        /// </summary>
        /// <param name="set"></param>
        private void SetCheckForModels(bool set)
        {
            foreach (var item in Models)
            {
                item.IsChecked = set;
            }
        }
    }

    public class ExtensionModel : ViewModelBase
    {
        public string ExtensionName { get; set; }

        public ExtensionGroupModel Parent
        {
            get;
            set;
        }

        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // The final true asks MvvmLight to also broadcast the change through its
                // messenger.
                Set(nameof(IsChecked), ref isChecked, value, true);
                // Lets the group's all-checked box re-evaluate after every single tick change.
                Parent.RaisePropertyChanged(nameof(ExtensionGroupModel.IsModelsFullyChecked));
            }
        }
    }
}
