/*
 * Lists where a payment flow began; each member's PaymentSuffix label is read by
 * GetVideoEnumSuffix and reported as the VIP source.
 */
using Netpower.Models.App;

namespace WMMediaPlayer.AnalysisReportEnum
{
    public enum PaymentPath
    {
        [PaymentSuffix("直接支付")]
        DirectPayment = 0,

        [PaymentSuffix("播放视频")]
        PlayBackPay = 1,

        [PaymentSuffix("播放链接视频")]
        LinkPay = 2,

        [PaymentSuffix("视频操作")]
        VideoCompile = 3,

        [PaymentSuffix("优惠券支付")]
        DiscountCoupon = 4,

        [PaymentSuffix("视频VIP弹窗")]
        PlayVideoVIP = 5,

        [PaymentSuffix("用户信息")]
        Libera = 6,

        [PaymentSuffix("会员推广")]
        VipClassTurnPromote = 7,

        [PaymentSuffix("关闭挽留")]
        null_k = 8
    }
}
