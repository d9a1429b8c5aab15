/*
 * A WPF user control that exposes a boolean check state (default false) and a string title
 * (default null) as dependency properties, so markup can bind, style or animate them. The
 * constructor loads the markup-defined visuals before anything else runs.
 */
using FormatFactoryModel;
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Control
{
    /// <summary>
    /// ExtensionManagerControl.xaml 的交互逻辑
    /// </summary>
    public partial class ExtensionManagerControl : UserControl
    {
        public ExtensionManagerControl()
        {
            InitializeComponent();
        }

        #region ----- 依赖属性 -----

        /// <summary>
        /// Registered once per type; the false in the metadata is what IsTitleChecked returns until
        /// a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty IsTitleCheckedProperty
      = DependencyProperty.Register("IsTitleChecked", typeof(bool), typeof(ExtensionManagerControl)
          , new PropertyMetadata(false));

        /// <summary>
        /// 头信息选择状态
        /// </summary>
        public bool IsTitleChecked
        {
            get { return (bool)GetValue(IsTitleCheckedProperty); }
            // Bindings and styles set the value through the dependency property directly and skip
            // this setter, so logic added here would not run for them.
            set { SetValue(IsTitleCheckedProperty, value); }
        }

        public static readonly DependencyProperty ExtensionTitleProperty
    = DependencyProperty.Register("ExtensionTitle", typeof(string), typeof(ExtensionManagerControl)
        , new PropertyMetadata(null));

        /// <summary>
        /// 格式标题
        /// </summary>
        public string ExtensionTitle
        {
            get { return (string)GetValue(ExtensionTitleProperty); }
            set { SetValue(ExtensionTitleProperty, value); }
        }

        CheckBox header;

        CheckBox[] content;



        #endregion

    }
}
