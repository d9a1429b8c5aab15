using System.Windows.Controls;

namespace WMMediaPlayer.Pay.Control
{
    /// <summary>
    /// 支付提示中使用的按钮
    /// </summary>
    public class ButtonUserPay : Button
    {
    }
}
