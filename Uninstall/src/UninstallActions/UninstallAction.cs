/*
 * Wraps one delegate as an uninstall step whose exceptions are caught and discarded, so a failing
 * step cannot stop the steps after it.
 */
using System;

namespace Uninstall.UninstallActions
{
    /// <summary>
    /// 卸载中的一步，按注册的顺序在后台线程执行
    /// </summary>
    public class UninstallAction
    {
        private readonly Action _action;

        public UninstallAction(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// 执行这一步；出错时不影响后面的步骤
        /// </summary>
        public void Execute()
        {
            try
            {
                // A null action also throws here and is swallowed.
                _action();
            }
            catch (Exception)
            {
            }
        }
    }
}
