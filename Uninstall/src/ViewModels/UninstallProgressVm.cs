/*
 * The wizard shared by every page: it holds the registered pages and the page MainWindow shows,
 * and runs the registered uninstall actions in order on a background thread. While they run the
 * state is Uninstalling (MainWindow refuses to close); afterwards the wizard moves on from the
 * uninstalling page.
 */
using LantanexUI;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Uninstall.UninstallActions;

namespace Uninstall.ViewModels
{
    public class UninstallProgressVm : UIVm
    {
        public static UninstallProgressVm Instance { get; } = new UninstallProgressVm();

        private readonly List<UninstallPageItem> _pages = new List<UninstallPageItem>();
        private readonly List<UninstallAction> _actions = new List<UninstallAction>();
        private int _pageIndex = -1;

        private object _currentPage;
        /// <summary>
        /// 当前显示的页面
        /// </summary>
        public object CurrentPage { get => _currentPage; private set => SetValue(ref _currentPage, value, nameof(CurrentPage)); }

        private UninstallState _state;
        public UninstallState State { get => _state; private set => SetValue(ref _state, value, nameof(State)); }

        public void RegisterPage(params UninstallPageItem[] pages)
        {
            _pages.AddRange(pages);
            if (_pageIndex < 0)
            {
                GoToPage(0);
            }
        }

        public void RegisterUninstallActions(params UninstallAction[] actions)
        {
            _actions.AddRange(actions);
        }

        /// <summary>
        /// 转到卸载页，在后台线程依次执行各卸载步骤，完成后转到下一页。已开始过的卸载不会再次执行。
        /// </summary>
        public async void Uninstall()
        {
            if (State != UninstallState.Ready) return;

            GoToPage(_pages.FindIndex(p => p.IsUninstallingPage));
            State = UninstallState.Uninstalling;
            var actions = _actions.ToArray();
            await Task.Run(() =>
            {
                foreach (var action in actions)
                {
                    action.Execute();
                }
            });
            State = UninstallState.Completed;
            NextPage();
        }

        public void NextPage()
        {
            GoToPage(_pageIndex + 1);
        }

        public void PreviousPage()
        {
            GoToPage(_pageIndex - 1);
        }

        /// <summary>
        /// 退出程序（App.OnExit 删除临时目录下的副本）
        /// </summary>
        public void Exit()
        {
            Application.Current.Shutdown();
        }

        private void GoToPage(int index)
        {
            if (index < 0 || index >= _pages.Count) return;
            _pageIndex = index;
            CurrentPage = _pages[index].Page;
        }
    }
}
