// Stand-in for the maker's app framework (Netpower.Models.App.PublishPlatform): the distribution
// channels. Holds every channel name the project uses (the framework renamed them over versions),
// each a distinct value; None is the plain build.
namespace Netpower.Models.App
{
    public enum PublishPlatform
    {
        None,
        // 播放器与支付
        Lenovo, MicrosoftStore, XMPlayer, HuaweiMarket, HongMengMarket, QihuMarket,
        联想国风网络闪电电影, Microsoft商店, SEM1, SEM2, 搜索下载1, 搜索下载2, 网盟特供, Y360影音之家以及软件宝库, 全平台通用版,
        渠道1, 渠道2, 渠道3, 渠道4, 原创V6,
        // 用户信息
        LenovoIntermodalPack, QihuIntermodalPack, SogouPack,
        联想, 奇虎6638, Microsoft, Y2345, Y2345Init, SEM, SEMInit, 微验,
        // 卸载
        BDSEM, QH360SEM, YS2345, Bing, YS2345A, BaoYing, LenovoIntermodal, QihuIntermodal, QihuInner, Qihu360,
        Huawei, Onlinedown, Tencent, Put, SpecialTest, HuaweiIntermodal, Inner,
        // 推广服务
        应用宝, XYZ, 梧州直播, 海纳科技, 联盟仿梧州直播, 联盟仿海纳科技, 联盟仿360, 联盟仿360二, 华为市场, VIVO, OPPO, 奇虎360, 泰正, 小米, 自主监控, 百度, Pot播放器
    }
}
