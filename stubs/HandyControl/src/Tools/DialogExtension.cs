// Stand-in for HandyControl.Tools.Extension: the dialog result contract. The content's
// DataContext implements IDialogResultable<T>; its CloseAction closes the dialog and ends
// GetResultAsync with Result.
using System;
using System.Threading.Tasks;
using System.Windows;
using HandyControl.Controls;

namespace HandyControl.Tools.Extension
{
    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }

    public static class DialogExtension
    {
        public static Dialog Initialize<TViewModel>(this Dialog dialog, Action<TViewModel> configure)
        {
            if ((dialog.Content as FrameworkElement)?.DataContext is TViewModel viewModel)
            {
                configure?.Invoke(viewModel);
            }
            return dialog;
        }

        public static Task<TResult> GetResultAsync<TResult>(this Dialog dialog)
        {
            var completion = new TaskCompletionSource<TResult>();
            if ((dialog.Content as FrameworkElement)?.DataContext is IDialogResultable<TResult> resultable)
            {
                // HandyControl also ends the task when the dialog unloads; here only CloseAction
                // ends it, so a dialog closed any other way leaves it pending.
                resultable.CloseAction = () =>
                {
                    dialog.Close();
                    completion.TrySetResult(resultable.Result);
                };
            }
            else
            {
                completion.TrySetException(new InvalidOperationException("DataContext is not IDialogResultable"));
            }
            return completion.Task;
        }
    }
}
