/*
 * A volume control whose popup opens when the pointer enters a toggle button and stays open while
 * the pointer remains over the button or the popup. OnApplyTemplate finds both parts in the
 * template and wires the two events. Opening the popup starts a once-per-second check that closes
 * it after the pointer has left both. Volume, mute state and four images are dependency properties
 * that bindings can set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace WMMediaPlayer.Control
{
    public partial class VolumeButton:UserControl
    {
        ToggleButton tb;
        Popup popup;
        /// <summary>
        /// Defaults to 0. No coercion or change callback is registered, so this class enforces no
        /// range on the value.
        /// </summary>
        public static readonly DependencyProperty VolumeProperty =
           DependencyProperty.Register("Volume", typeof(double), typeof(VolumeButton), new PropertyMetadata(0d));
        public static readonly DependencyProperty IsMuteProperty =
        DependencyProperty.Register("IsMute", typeof(bool), typeof(VolumeButton), new PropertyMetadata(false));

        /// <summary>
        /// This and the three image properties below default to null.
        /// </summary>
        public static readonly DependencyProperty VolumeImageSourceProperty =
DependencyProperty.Register("VolumeImageSource", typeof(ImageSource), typeof(VolumeButton), new PropertyMetadata(null));
        public static readonly DependencyProperty MoveVolumeImageSourceProperty =
         DependencyProperty.Register("MoveVolumeImageSource", typeof(ImageSource), typeof(VolumeButton), new PropertyMetadata(null));
        public static readonly DependencyProperty ForbiddenToneImageProperty =
         DependencyProperty.Register("ForbiddenToneImage", typeof(ImageSource), typeof(VolumeButton), new PropertyMetadata(null));
        public static readonly DependencyProperty MoveForbiddenToneImageProperty =
         DependencyProperty.Register("MoveForbiddenToneImage", typeof(ImageSource), typeof(VolumeButton), new PropertyMetadata(null));
        public double Volume
        {
            get { return (double)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }
        public bool IsMute
        {
            get { return (bool)GetValue(IsMuteProperty); }
            set { SetValue(IsMuteProperty, value); }
        }
        public ImageSource VolumeImageSource
        {
            get { return (ImageSource)GetValue(VolumeImageSourceProperty); }
            set { SetValue(VolumeImageSourceProperty, value); }
        }
        public ImageSource MoveVolumeImageSource
        {
            get { return (ImageSource)GetValue(MoveVolumeImageSourceProperty); }
            set { SetValue(MoveVolumeImageSourceProperty, value); }
        }
        public ImageSource ForbiddenToneImage
        {
            get { return (ImageSource)GetValue(ForbiddenToneImageProperty); }
            set { SetValue(ForbiddenToneImageProperty, value); }
        }
        public ImageSource MoveForbiddenToneImage
        {
            get { return (ImageSource)GetValue(MoveForbiddenToneImageProperty); }
            set { SetValue(MoveForbiddenToneImageProperty, value); }
        }
        public VolumeButton()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The template must contain a ToggleButton named PART_SoundButton and a Popup named
        /// PART_Popup. If either is missing, its field stays null and the event subscription below
        /// throws.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            tb = (ToggleButton)Template.FindName("PART_SoundButton",this);
            
            popup = (Popup)Template.FindName("PART_Popup", this);

            tb.MouseEnter += Tb_MouseEnter;
            popup.Opened += Popup_Opened;
        }

        /// <summary>
        /// Runs while the popup is open. The await resumes on the UI dispatcher, so IsMouseOver and
        /// IsOpen are read and written on the UI thread. For example, if the pointer leaves both
        /// elements 0.4 s after the popup opens, the check at 1 s finds neither hovered, sets
        /// IsOpen to false and ends the loop.
        /// </summary>
        private async void Popup_Opened(object sender, System.EventArgs e)
        {
            bool isMouseOver = false;
            do
            {
                // The delay gives the pointer time to move from the button into the popup before
                // the next check.
                await System.Threading.Tasks.Task.Delay(1000);
                isMouseOver = tb.IsMouseOver || popup.IsMouseOver;
                // True keeps the popup open for another round. False closes it and ends the loop.
                popup.IsOpen = isMouseOver;
            } while (isMouseOver);

        }

        private void Tb_MouseEnter(object sender, MouseEventArgs e)
        {
            // Opening the popup raises Opened, which starts the hover polling in Popup_Opened.
            popup.IsOpen = true;
        }
    }
}
