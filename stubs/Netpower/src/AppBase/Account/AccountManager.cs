// Stand-in for the maker's sign-in service (Netpower.AppBase.Account): registering or selecting a
// login provider changes nothing, as no login server is reached: nobody is logged in, every login
// answers false and Account.User is an anonymous non-VIP user. Events are raised with the manager
// as sender.
using System;
using System.Threading.Tasks;
using Netpower.Models.App;

namespace Netpower.AppBase.Account
{
    public interface IAccountManager
    {
        bool IsLogin { get; }
        User User { get; }
        LoginState LoginState { get; }
        Task<bool> LoginAsync();
        Task<bool> AutoLoginAsync();
        Task LogoutAsync();
        Task UpdateUserAsync();
        event EventHandler LoginStateChanged;
        event EventHandler UserChanged;
        event EventHandler<UserChangingEventArgs> UserChanging;
    }

    public class AccountManager : IAccountManager
    {
        public bool IsLogin => LoginState == LoginState.LoggedIn;
        public User User { get; private set; } = new User();
        public LoginState LoginState { get; private set; } = LoginState.LoggedOut;

        public event EventHandler LoginStateChanged;
        public event EventHandler UserChanged;
        public event EventHandler<UserChangingEventArgs> UserChanging;

        /// <summary>注册、选用登录方式：替身不连登录服务，无须记录</summary>
        internal void Register(string provider) { }

        internal void Use(string name) { }

        /// <summary>登录服务不可用：不登录，返回 false</summary>
        public Task<bool> LoginAsync() => Task.FromResult(false);

        public Task<bool> AutoLoginAsync() => Task.FromResult(false);

        /// <summary>退出登录：换回匿名用户</summary>
        public Task LogoutAsync()
        {
            var args = new UserChangingEventArgs { NewUser = new User() };
            UserChanging?.Invoke(this, args);
            User = args.NewUser;
            LoginState = LoginState.LoggedOut;
            UserChanged?.Invoke(this, EventArgs.Empty);
            LoginStateChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <summary>刷新用户信息：没有服务器可问，保持不变</summary>
        public Task UpdateUserAsync() => Task.CompletedTask;
    }

    public class LenovoConfig
    {
        public long AppId { get; set; }
        public long MchId { get; set; }
        public string PrivateKey { get; set; }
    }

    public class LenovoAccountOptions
    {
        public LenovoConfig ApiConfig { get; set; }
    }

    public class WxAliAccountOptions
    {
        public bool EnabledTrialCodeLogin { get; set; }
    }

    public static class LenovoEx
    {
        public static void RegisterLenovoAccount(this IAccountManager account, Action<LenovoAccountOptions> configure)
        {
            configure?.Invoke(new LenovoAccountOptions());
            ((AccountManager)account).Register("Lenovo");
        }

        public static void UseLenovoAccount(this IAccountManager account) => ((AccountManager)account).Use("Lenovo");
    }

    public static class LenovoDeviceEx
    {
        public static void RegisterLenovoDeviceAccount(this IAccountManager account, Action<LenovoAccountOptions> configure)
        {
            configure?.Invoke(new LenovoAccountOptions());
            ((AccountManager)account).Register("LenovoDevice");
        }

        public static void UseLenovoDeviceAccount(this IAccountManager account) => ((AccountManager)account).Use("LenovoDevice");

        /// <summary>设备账号信息：没有服务器可问，返回 null</summary>
        public static Task<User> GetLenovoDeviceUserInfoAsync(this IAccountManager account) => Task.FromResult<User>(null);
    }

    public static class WxAliAccountEx
    {
        public static void RegisterWxAliAccount(this IAccountManager account, Action<WxAliAccountOptions> configure = null)
        {
            configure?.Invoke(new WxAliAccountOptions());
            ((AccountManager)account).Register("WxAli");
        }

        public static void UseWxAliAccount(this IAccountManager account) => ((AccountManager)account).Use("WxAli");
    }

    public static class NetpowerDeviceAccountEx
    {
        public static void RegisterNetpowerDeviceAccount(this IAccountManager account) => ((AccountManager)account).Register("NetpowerDevice");

        public static void UseNetpowerDeviceAccount(this IAccountManager account) => ((AccountManager)account).Use("NetpowerDevice");

        public static Task<User> GetNetpowerDeviceUserInfoAsync(this IAccountManager account) => Task.FromResult<User>(null);
    }

    public static class WxOfficialAccountEx
    {
        public static void UseWxOfficialAccount(this IAccountManager account) => ((AccountManager)account).Use("WxOfficial");
    }
}
