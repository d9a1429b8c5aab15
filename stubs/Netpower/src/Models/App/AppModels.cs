// Stand-in for the maker's app framework (Netpower.Models.App): the app, user, goods and order
// models and the enums the project passes to the framework.
using System;

namespace Netpower.Models.App
{
    public class AppInfo
    {
        public string AppIcon { get; set; }
        public string AppName { get; set; }
        public string Version { get; set; }
        public string Package { get; set; }
        public PublishPlatform Platform { get; set; }
        public string NetpowerApiKey { get; set; }
    }

    /// <summary>账号用户；未登录时是匿名的非会员用户</summary>
    public class User
    {
        public bool IsVip { get; set; }
        public DateTime? VipStartTime { get; set; }
        public DateTime? VipExpiredTime { get; set; }
        public bool IsPermanentVip { get; set; }
        /// <summary>账号类型；匿名用户为 null</summary>
        public AccountType? AccountType { get; set; }
        /// <summary>头像（Base64）</summary>
        public string Avatar { get; set; }
    }

    public enum AccountType
    {
        NetpowerDevice,
        WxOfficial,
        Lenovo,
        联想设备ID,
        联想账号ID
    }

    public enum LoginState
    {
        LoggedOut,
        LoggedIn
    }

    public class GoodsInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Desc1 { get; set; }
        public string Desc2 { get; set; }
        public string Desc3 { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal OrgPrice { get; set; }
        public bool Recommended { get; set; }
        public VipType VipType { get; set; }
    }

    public enum VipType
    {
        月度VIP,
        年度VIP,
        终身VIP
    }

    public class OrderInfo
    {
        public PayType PayType { get; set; }
        public string GoodsId { get; set; }
    }

    public enum PayType
    {
        微软
    }
}

namespace Netpower.AppPlugs.Models
{
    /// <summary>商品窗口的打开阶段（插件据此决定是否接管）</summary>
    public enum WindowOpenType
    {
        Before,
        Show,
        Close
    }
}
