/*
 * View model with no state or behavior beyond an empty constructor.
 */
namespace WMMediaPlayer.ViewModel
{
    class AboutMeViewModel
    {
        public AboutMeViewModel()
        {

        }
    }
}
