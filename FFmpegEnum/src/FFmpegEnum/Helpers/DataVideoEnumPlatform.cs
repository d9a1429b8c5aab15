/*
 * Reads the PaymentSuffix text on a VideoEnum member by reflection, giving each video operation
 * its label, or null when the member has no such attribute.
 */
using System.Linq;
using Netpower.Models.App;

namespace FFmpegEnum.Helpers
{
    public static class DataVideoEnumPlatform
    {
        public static string GetVideoEnumSuffix(this VideoEnum dataServices)
        {
            var attribute = typeof(VideoEnum).GetMember(dataServices.ToString()).FirstOrDefault()
                .GetCustomAttributes(typeof(PaymentSuffixAttribute), false);
            if (attribute?.Length > 0)
                if (attribute[0] is PaymentSuffixAttribute providerService)
                    return providerService.Value;
            // Reached when the member carries no PaymentSuffix attribute.
            return null;
        }
    }
}
