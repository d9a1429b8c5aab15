/*
 * Checks the product ID lists that PayHelp picks for each channel and price experiment group, and
 * how its VIP flags combine the account, the one-trial flag and a free-use count. The channel
 * comes from a temporary AccountConfig.ini, and the group is written straight into the private
 * roles dictionary of the ABTest manager, which the test cleans up in finally. PayHelp.Instance
 * and the signed-in user are shared, so every property a test sets is reset afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Netpower.AppBase;
using WMMediaPlayer.Pay;
using WMMediaPlayer.Tests.Config;
using Xunit;

namespace WMMediaPlayer.Tests.Pay
{
    /// <summary>PayHelp 的商品ID表与会员状态（渠道来自 AccountConfig.ini，价格实验分组由测试指定）</summary>
    [Collection("AccountConfig")]
    public class PayHelpTests
    {
        private static string Ids()
        {
            var pay = PayHelp.Instance;
            // Joins the seven results into one string, with lists joined by ',' and results joined
            // by '|', in the order of the expected strings below.
            return string.Join("|", string.Join(",", pay.GetGoodsID()), string.Join(",", pay.GetRetentionGoodsID()), pay.RetentionCommodityID(),
                pay.CommodityID(), pay.CloseID(), string.Join(",", pay.CloseCommodityID()), string.Join(",", pay.UnInstallCommodityID()));
        }

        /// <summary>
        /// In these rows SEM1 keeps uninstall ID 02348 in both groups while its other six results
        /// change, and the None row in group A equals the 全平台通用版 row in group B.
        /// </summary>
        [Theory]
        [InlineData("SEM1", "A", "02239,02238,02236|02236,02237|02237|02236|02240|02236,02240|02348")]
        [InlineData("None", "A", "0882,0883,0884|0885,0882|0885|0882|0882|0885,0882|02344")]
        [InlineData("SEM1", "B", "01372,01373,01374|01372,01375|01375|01372|01376|01376,01372|02348")]
        [InlineData("联想国风网络闪电电影", "B", "01218,01217,01215|01215,01216|01216|01215|01357|01215,01357|02343")]
        [InlineData("网盟特供", "B", "02321,02323,02324|02321,02322|02322|02321|02325|02321,02325|02346")]
        [InlineData("全平台通用版", "B", "0882,0883,0884|0885,0882|0885|0882|0882|0885,0882|02344")]
        public void ProductIdsFollowTheChannelAndThePriceExperiment(string channel, string priceGroup, string expected)
        {
            // roles is a private instance field, so reflection reads it from the current ABTest
            // object; the cast expects Dictionary<string, string>.
            var roles = (Dictionary<string, string>)typeof(ABTestManager).GetField("roles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppManager.Current.ABTest);
            roles["ExperimentPrice"] = priceGroup;
            try
            {
                using (AccountConfigFile.Write("PackageChannel=" + channel))
                {
                    Assert.Equal(expected, Ids());
                }
            }
            finally
            {
                // The key is removed in finally, so later tests do not see this group.
                roles.Remove("ExperimentPrice");
            }
        }

        [Fact]
        public void VipComesFromTheAccountAStoreFreeUseOrAOneTrial()
        {
            var pay = PayHelp.Instance;
            var user = AppManager.Current.Account.User;
            try
            {
                using (AccountConfigFile.Write("PackageChannel=SEM1"))
                {
                    // With SEM1 and no VIP account, both flags are false and VipDescribe shows the
                    // no-membership text.
                    Assert.False(pay.IsVip);
                    Assert.False(pay.IsPermanentVIP);
                    Assert.Equal("暂无会员", pay.VipDescribe);
                    // On SEM1 the OneTrial_251118 flag alone makes IsVip true.
                    pay.OneTrial_251118 = true;
                    Assert.True(pay.IsVip);
                    pay.OneTrial_251118 = false;
                    user.IsVip = user.IsPermanentVip = true;
                    user.VipExpiredTime = new DateTime(2030, 1, 2, 10, 0, 0);
                    Assert.True(pay.IsVip);
                    Assert.True(pay.IsPermanentVIP);
                    // VipDescribe drops the time of day and shows the date as year-month-day
                    // joined by dashes.
                    Assert.Equal("2030-01-02", pay.VipDescribe);
                    user.IsVip = user.IsPermanentVip = false;
                }
                using (AccountConfigFile.Write("PackageChannel=Microsoft商店"))
                {
                    // On this channel the trial flag does not count; MicrosoftFreeNumber 4 gives
                    // VIP and 5 does not.
                    pay.OneTrial_251118 = true;
                    Assert.False(pay.IsVip);
                    pay.MicrosoftFreeNumber = 4;
                    Assert.True(pay.IsVip);
                    pay.MicrosoftFreeNumber = 5;
                    Assert.False(pay.IsVip);
                }
            }
            finally
            {
                // Resets the shared PayHelp and user state, even when an assert has failed.
                pay.OneTrial_251118 = false;
                pay.MicrosoftFreeNumber = 0;
                user.IsVip = user.IsPermanentVip = false;
                user.VipExpiredTime = null;
            }
        }
    }
}
