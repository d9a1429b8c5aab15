/*
 * Drives the exit-survey dialog shown through HandyControl. It offers a fixed list of reasons,
 * collects the checked ones and the optional text, and closes the dialog with a boolean result.
 * True comes from the submit command, and UninstallPageVm answers it by starting the uninstall;
 * false comes from the other command.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace Uninstall.ViewModels
{
    public class UninstallInfomatVM :ViewModelBase,IDialogResultable<bool>
    {
        private ICollectionView toastViewData;

        public bool Result { get; set; }

        /// <summary>
        /// Both commands invoke this without a null check, so the dialog host must assign it before
        /// either runs, or they throw NullReferenceException.
        /// </summary>
        public Action CloseAction { get; set; }

        public RelayCommand SendReportInstallCMD { get; set; }
        public RelayCommand SendReportCMD { get; set; }
        public ICollectionView ToastViewData
        {
            get
            {
                // The view is built on first access and then reused. It is the default collection
                // view of itemData, so sorting or filtering applied through it shows wherever that
                // default view is bound.
                if (toastViewData == null)
                {
                    toastViewData = CollectionViewSource.GetDefaultView(itemData);
                }
                return toastViewData;
            }
        }

        private string mails;
        public string Mails
        {
            get { return mails; }
            set { mails = value; }
        }

        private InfomatModel seleItem;
        public InfomatModel SeleItem
        {
            get { return seleItem; }
            set 
            {
                seleItem = value;
                RaisePropertyChanged(nameof(SeleItem));
            }
        }

        private List<InfomatModel> selectItemList;
        public List<InfomatModel> SelectItemList
        {
            get { return selectItemList; }
            set { selectItemList = value; }
        }

        public ObservableCollection<InfomatModel> itemData { get; set; } = new ObservableCollection<InfomatModel>();

        public UninstallInfomatVM()
        {
            GetListBoxSource();
            SendReportCMD = new RelayCommand(SendReportCMDAction);
            SendReportInstallCMD = new RelayCommand(SendReportInstallCMDAction);
        }

        private void SendReportCMDAction()
        {
            Result=false;
            CloseAction.Invoke();
        }

        /// <summary>
        /// Joins the names of checked items with '#' in list order. Checking IDs 1 and 3 yields
        /// their two names separated by one '#'; with nothing checked the result is an empty
        /// string.
        /// </summary>
        private string GetSelectMsg()
        {
            string msgContent = "";
            foreach (var item in itemData)
            {
                if (item.IsSelect)
                {
                    if (!string.IsNullOrEmpty(msgContent))
                    {
                        msgContent = msgContent + "#" + item.Name;
                    }
                    else
                    {
                        msgContent = item.Name;
                    }
                }
            }
            return msgContent;
        }

        private void SendReportInstallCMDAction()
        {
            var msg = GetSelectMsg();

            // Mails is appended only when it is non-empty, again behind a '#'.
            if (!string.IsNullOrEmpty(Mails))
            {
                msg = msg + "#" + Mails;
            }
            Result = true;
            CloseAction.Invoke();
        }

        /// <summary>
        /// Adds eight reasons in display order. The IDs follow insertion order, so the "other"
        /// entry has ID 6 and is not last.
        /// </summary>
        public void GetListBoxSource()
        {
            itemData.Add(new InfomatModel { Name = "使用的少，不需要继续使用", ID = 0 });
            itemData.Add(new InfomatModel { Name = "不想开通会员", ID = 1 });
            itemData.Add(new InfomatModel { Name = "使用时，崩溃卡顿", ID = 2 });
            itemData.Add(new InfomatModel { Name = "会员太贵", ID = 3 });
            itemData.Add(new InfomatModel { Name = "无法注册登录", ID = 4 });
            itemData.Add(new InfomatModel { Name = "功能少，找不到想要的功能", ID = 5 });
            itemData.Add(new InfomatModel { Name = "其他", ID = 6 });
            itemData.Add(new InfomatModel { Name = "清理功能不好用", ID = 7 });
        }
    }

    public class InfomatModel
    {
        public string Name { get; set; }
        public int ID { get; set; }

        /// <summary>
        /// A plain property without change notification: the dialog's bindings write it, and
        /// GetSelectMsg reads it at submit time.
        /// </summary>
        public bool IsSelect { get; set; }
    }
}
