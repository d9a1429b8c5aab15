/*
 * A loading panel whose second constructor lets the caller supply the DataContext, replacing any
 * DataContext set by the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// LoadView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadView : UserControl
    {
        public LoadView()
        {
            InitializeComponent();
        }

        public LoadView(object dataContext)
        {
            InitializeComponent();
            this.DataContext = dataContext;
        }
    }
}
