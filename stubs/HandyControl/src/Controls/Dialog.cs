// Stand-in for HandyControl's Dialog: a window-level dialog host. An element marked with the
// attached Token property is the host for that token; Dialog.Show puts the content on top of it
// (the host must be a Panel) until Close is called.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    public class Dialog : ContentControl
    {
        private static readonly Dictionary<string, Panel> Hosts = new Dictionary<string, Panel>();

        public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached(
            "Token", typeof(string), typeof(Dialog), new PropertyMetadata(null, OnTokenChanged));

        public static void SetToken(DependencyObject element, string value) => element.SetValue(TokenProperty, value);

        public static string GetToken(DependencyObject element) => (string)element.GetValue(TokenProperty);

        private static void OnTokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Panel panel && e.NewValue is string token)
            {
                Hosts[token] = panel;
            }
        }

        private Panel host;

        public static Dialog Show(object content, string token = "")
        {
            var dialog = new Dialog { Content = content };
            if (Hosts.TryGetValue(token ?? "", out var panel))
            {
                dialog.host = panel;
                Grid.SetRowSpan(dialog, int.MaxValue);
                Grid.SetColumnSpan(dialog, int.MaxValue);
                panel.Children.Add(dialog);
            }
            return dialog;
        }

        public static Dialog Show<T>(string token = "") where T : new() => Show(new T(), token);

        public void Close()
        {
            host?.Children.Remove(this);
            host = null;
        }
    }
}
