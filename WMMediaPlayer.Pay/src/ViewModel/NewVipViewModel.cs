/*
 * Loads the goods IDs from PayHelp.Instance.GetGoodsID() and relabels each item by VipType,
 * leaving other types untouched.
 */
using Netpower.Models.App;

namespace WMMediaPlayer.Pay.ViewModel
{
    public class NewVipViewModel : VipViewModelBase
    {
        protected override string[] GetItemPriceById()
        {
            return PayHelp.Instance.GetGoodsID();
        }
        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            foreach (GoodsInfo gi in array)
            {
               
                switch (gi.VipType)
                {
                    case VipType.月度VIP:
                        gi.Name = "月度VIP";
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        // The per-day figure divides OrgPrice by 30, so 45 gives "1.50"; the
                        // yearly case divides by 365 instead.
                        gi.Desc2 = "折合" + (gi.OrgPrice / 30).ToString("f2") + "元/天";
                        gi.Desc3 = "0";
                        break;
                    case VipType.年度VIP:
                        gi.Name = "一年VIP";
                      
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        gi.Desc2 = "折合" + (gi.OrgPrice / 365).ToString("f2") + "元/天";
                        gi.Desc3 = "0";
                        break;
                    case VipType.终身VIP:
                        gi.Name = "终身VIP";
                        // The lifetime Price is OrgPrice plus the Coupons amount, so 198 with
                        // Coupons "50" gives 248, and Desc3 carries the same coupon string.
                        // decimal.Parse throws if Coupons is not numeric.
                        gi.Price= gi.OrgPrice + decimal.Parse(Coupons);
                        gi.Recommended = true;
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        gi.Desc2 = "周年特别活动价";
                        gi.Desc3 = Coupons;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
