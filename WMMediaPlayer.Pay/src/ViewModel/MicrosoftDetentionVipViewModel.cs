namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 微软商店关闭挽留窗口：同一组商店商品与支付
    /// </summary>
    public class MicrosoftDetentionVipViewModel : MicrosoftVIPViewModel
    {
    }
}
