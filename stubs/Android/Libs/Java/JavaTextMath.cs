// Stand-in for Java.Text (SimpleDateFormat) and Java.Math (BigDecimal), the two classes the bindings and screens name.
using System;
using System.Globalization;

namespace Java.Math
{
    public class BigDecimal : Java.Lang.Object
    {
        public BigDecimal(string val)
        {
            Value = decimal.Parse(val, CultureInfo.InvariantCulture);
        }

        public BigDecimal(double val)
        {
            Value = (decimal)val;
        }

        protected BigDecimal(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public decimal Value { get; }
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }
}
