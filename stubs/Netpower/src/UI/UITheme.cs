// Stand-in for the maker's UI library (Netpower.UI, Netpower.UI.Common, Netpower.UI.Mvvm): the
// theme colour, a colour parser and the view-model base with property and command helpers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Netpower.UI
{
    public class UITheme
    {
        public static UITheme Current { get; } = new UITheme();

        public UIThemeColors Colors { get; } = new UIThemeColors();
    }

    public class UIThemeColors
    {
        private Color primaryColor;

        /// <summary>主题色；设置时同时写入应用资源 "PrimaryColor"/"PrimaryBrush"</summary>
        public Color PrimaryColor
        {
            get => primaryColor;
            set
            {
                primaryColor = value;
                if (Application.Current != null)
                {
                    Application.Current.Resources["PrimaryColor"] = value;
                    Application.Current.Resources["PrimaryBrush"] = new SolidColorBrush(value);
                }
            }
        }
    }
}

namespace Netpower.UI.Common
{
    public static class UIColorConverter
    {
        /// <summary>"#ff6d22" 之类的文本转为颜色</summary>
        public static Color ToColor(string text) => (Color)ColorConverter.ConvertFromString(text);
    }
}

namespace Netpower.UI.Mvvm
{
    public class UIVm : INotifyPropertyChanged
    {
        private readonly Dictionary<string, ICommand> commands = new Dictionary<string, ICommand>();

        public event PropertyChangedEventHandler PropertyChanged;

        public static bool IsInDesignMode => (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>值变化时赋值并通知，返回是否变化</summary>
        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>按属性名缓存的命令，每个命令属性只建一次</summary>
        protected ICommand EnsureCommand(Action execute, [CallerMemberName] string propertyName = null)
        {
            if (!commands.TryGetValue(propertyName, out var command))
                commands[propertyName] = command = new UICommand(execute);
            return command;
        }

        private class UICommand : ICommand
        {
            private readonly Action execute;

            public UICommand(Action execute) => this.execute = execute;

            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) => execute();
        }
    }
}
