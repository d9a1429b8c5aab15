/*
 * Store-rating prompt. Its evaluate button runs the main view model's EvalutionCommand through the
 * shared locator. The control keeps no state of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Control.View
{
    /// <summary>
    /// 商店评分提示：去评分时打开商店评价页
    /// </summary>
    public partial class ScoreControl : UserControl
    {
        public ScoreControl()
        {
            InitializeComponent();
        }

        private void Evaluate_Click(object sender, RoutedEventArgs e)
        {
            App.Locator.Main.EvalutionCommand.Execute(null);
        }
    }
}
