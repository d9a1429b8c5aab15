/*
 * Enumerates two VIP price types named A and B.
 */
namespace ABTestMangage.Enums
{
    public enum VipPriceType
    {
        A, B
    }
}
