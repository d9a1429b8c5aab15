/*
 * Base view model for the wizard pages. Each command forwards to the shared UninstallProgressVm,
 * which moves between pages, starts the uninstall or exits. Derived page view models such as
 * GetDiscountsPageVm inherit these commands and may override the virtual handlers.
 */
using LantanexUI;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Uninstall.ViewModels
{
    public class UninstallPageVm : UIVm
    {
        //在这里实现页面的逻辑和属性
        //公共的属性写在这里，独特的属性，或者会被改动的属性（如显示文本）除外
        //  推荐写在页面自己的vm中，方便更改
        //约定：命令的属性统一使用EnsureCommand()获取

        bool _isClosePush = true;
        public UninstallPageVm()
        {
            
        }

        public ICommand UninstallCommand => EnsureCommand(Uninstall);
        public ICommand NextCommand => EnsureCommand(Next);
        public ICommand PreviousCommand => EnsureCommand(Previous);
        public ICommand DonotUninstallCommand => EnsureCommand(DonotUninstall);
        public ICommand CompleteCommand => EnsureCommand(Complete);
        public ICommand LoadedCommand => EnsureCommand(LoadedMethod);
        public bool IsClosePush { get => _isClosePush; set => SetValue(ref _isClosePush, value, nameof(IsClosePush)); }
        /// <summary>
        /// When IsClosePush is true, which is its default, NPService is uninstalled first. Any
        /// exception from that step is swallowed, so the main uninstall is always started.
        /// </summary>
        public virtual void Uninstall()
        {
            try
            {
                if (IsClosePush == true)
                {
                    NPService.NPServiceInstaller.Uninstall();
                }
            }
            catch (Exception)
            {

            }
            UninstallProgressVm.Instance.Uninstall();
        }
        /// <summary>
        /// Opens the survey dialog in the host registered under the token "MainWindow" and waits
        /// for its boolean result. True starts the uninstall, and the result is returned to the
        /// caller either way.
        /// </summary>
        async Task<bool> ShowConfigMsgToastAsync()
        {
            var dialog = Dialog.Show<Pages.UninstallInform>("MainWindow");//需要传入Dialog的名字
            var vm = dialog.Initialize<UninstallInfomatVM>(item =>
            {
            });
            var msgResult = await vm.GetResultAsync<bool>();

            if (msgResult == true)
            {
                UninstallProgressVm.Instance.Uninstall();
            }

            return msgResult;
        }
        public virtual void Next() 
        {
            UninstallProgressVm.Instance.NextPage();
        }
        public virtual void Previous()
        {
            UninstallProgressVm.Instance.PreviousPage();
        }
        /// <summary>
        /// Declining and finishing end the same way, by exiting through UninstallProgressVm.
        /// </summary>
        public virtual void DonotUninstall() 
        {
            UninstallProgressVm.Instance.Exit();
        }
        public virtual void Complete()
        {
            UninstallProgressVm.Instance.Exit();
        }

        public  void LoadedMethod()
        {
            try
            {

            }
            catch (Exception)
            {

            }
        }
       
    }
}
