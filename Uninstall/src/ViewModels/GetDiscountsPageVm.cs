/*
 * Backs the discount offer page, which shows a price and a claimed count that grows on a timer.
 * Its command starts the installed player with --uninstall-act and then closes the uninstaller.
 * The count is kept in TempConfig, so a later instance of the page starts from the last shown
 * number and adds to it.
 */
using LantanexUI;
using System;
using System.Windows.Input;
using System.Windows.Threading;
using System.Media;
using Uninstall.Configs;
using Uninstall.Models;
using Uninstall.Utils;
using Uninstall;

namespace Uninstall.ViewModels
{
    public class GetDiscountsPageVm : UninstallPageVm
    {
        private double _price = 9;
        public double Price { get => _price; set => SetValue(ref _price, value, nameof(Price)); }

        private int _claimedCount;
        public int ClaimedCount { get => _claimedCount; set => SetValue(ref _claimedCount, value, nameof(ClaimedCount)); }

        public GetDiscountsPageVm()
        {
            // The count starts from the saved value plus a random 10 to 199. For example, a saved
            // 500 and a draw of 57 show and store 557.
            ClaimedCount = TempConfig.Instance.ClaimedCount + new Random().Next(10, 200);
            TempConfig.Instance.ClaimedCount = ClaimedCount;
            StartClaimedCountTimer();
            // SetUninstallDynamic returns 9, the same as the field's initial value.
            Price = SetUninstallDynamic();
        }


        public double SetUninstallDynamic() 
        {
            return 9;
        }

        public ICommand GetDiscountsCommand => EnsureCommand(GetDiscounts);
        public virtual void GetDiscounts()
        {
            // The install folder comes first from the -l argument and otherwise from the product's
            // registry entry. If neither gives a folder, a warning is shown and nothing starts.
            var appFileLocation = CommandArgs.Value?.AppLocation;
            if (string.IsNullOrWhiteSpace(appFileLocation))
            {
                var productInfo = RegistryHelper.GetProductInfo(AppInfo.Instance.ProductCode, AppInfo.Instance.RegistryHive);
                appFileLocation = productInfo?.InstallLocation;
                if (string.IsNullOrWhiteSpace(appFileLocation))
                {
                    CUI.ShowWarningMessageBox(CUI.GetLang("L_Msg_NotFoundInstalledApp"));
                    return;
                }
            }

            string appFilePath;
            try
            {
                // Path.Combine throws on paths with invalid characters, and that is reported with
                // the same not-found warning.
                appFilePath = System.IO.Path.Combine(appFileLocation, AppInfo.Instance.AppExeName);
            }
            catch
            {
                CUI.ShowWarningMessageBox(CUI.GetLang("L_Msg_NotFoundInstalledApp"));
                return;
            }

            ProcessHelper.TryRun(appFilePath, "--uninstall-act");
            // The uninstaller exits right after the launch call, whatever TryRun reports.
            UninstallProgressVm.Instance.Exit();
        }

        #region CountTimer

        System.Windows.Threading.DispatcherTimer _claimedCountTimer;
        /// <summary>
        /// Creates the timer only once. DispatcherTimer ticks on the UI thread, so ClaimedCount
        /// change notifications are raised there.
        /// </summary>
        void StartClaimedCountTimer()
        {
            lock (this)
            {
                if (_claimedCountTimer == null)
                {
                    _claimedCountTimer = new System.Windows.Threading.DispatcherTimer();
                    _claimedCountTimer.Interval = GetClaimedCountTimerInterval();
                    _claimedCountTimer.Tick += ClaimedCountTimer_Tick;
                    _claimedCountTimer.Start();
                }
            }
        }

        void ResetClaimedCountTimer()
        {
            lock (this)
            {
                if (_claimedCountTimer != null)
                {
                    _claimedCountTimer.Stop();
                    _claimedCountTimer.Interval = GetClaimedCountTimerInterval();
                    _claimedCountTimer.Start();
                }
            }
        }

        void StopClaimedCountTimer()
        {
            lock (this)
            {
                if (_claimedCountTimer != null)
                {
                    _claimedCountTimer.Stop();
                    _claimedCountTimer.Tick -= ClaimedCountTimer_Tick;
                    _claimedCountTimer = null;
                }
            }
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so each wait is a whole 1 to 9 seconds.
        /// </summary>
        TimeSpan GetClaimedCountTimerInterval()
        {
            return TimeSpan.FromSeconds(new Random().Next(1, 10));
        }

        private void ClaimedCountTimer_Tick(object sender, EventArgs e)
        {
            // Each tick restarts the timer with a freshly drawn interval, then adds 1 or 2 and
            // saves the total. For example, from 557 a draw of 2 gives 559.
            ResetClaimedCountTimer();
            ClaimedCount += new Random().Next(1, 3);
            TempConfig.Instance.ClaimedCount = ClaimedCount;
        }
        #endregion
    }
}
