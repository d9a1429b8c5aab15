/*
 * Holds no state or behavior; the constructor is empty.
 */
namespace WMMediaPlayer.Pay.ViewModel
{
    public class NewDetainmentVIPViewModel
    {
        public NewDetainmentVIPViewModel()
        {

        }
    }
}
