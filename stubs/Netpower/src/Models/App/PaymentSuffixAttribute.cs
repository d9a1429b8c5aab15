// Stand-in for the maker's app framework (Netpower.Models.App): the label attribute that enum
// members carry and that the project's GetVideoEnumSuffix helpers read back.
using System;

namespace Netpower.Models.App
{
    [AttributeUsage(AttributeTargets.Field)]
    public class PaymentSuffixAttribute : Attribute
    {
        public PaymentSuffixAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
