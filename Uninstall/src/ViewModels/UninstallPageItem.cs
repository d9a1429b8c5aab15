/*
 * Holds a page factory and creates the page on the first read of Page, then returns that same
 * instance on every later read.
 */
using System;
using System.Windows;

namespace Uninstall.ViewModels
{
    /// <summary>
    /// 向导中的一页，页面在第一次显示时创建
    /// </summary>
    public class UninstallPageItem
    {
        private Func<object> _createPage;
        private object _page;

        /// <summary>
        /// 卸载进行时显示的页面
        /// </summary>
        public bool IsUninstallingPage { get; private set; }

        public object Page => _page ?? (_page = _createPage());

        public static UninstallPageItem Create<TPage>(bool isUninstallingPage = false) where TPage : FrameworkElement, new()
        {
            // The new() constraint lets the factory call TPage's parameterless constructor;
            // isUninstallingPage defaults to false.
            return new UninstallPageItem { _createPage = () => new TPage(), IsUninstallingPage = isUninstallingPage };
        }
    }
}
