// Stand-in for Java.Text (SimpleDateFormat) and Java.Math (BigDecimal), the two classes the bindings and screens name.
using System;
using System.Globalization;

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        private readonly string patron;

        public SimpleDateFormat(string pattern)
        {
            patron = pattern.Replace("a", "tt").Replace("E", "ddd");
        }

        public string Format(DateTime fecha) => fecha.ToString(patron, CultureInfo.InvariantCulture);
    }
}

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
        public double DoubleValue() => (double)Value;
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }
}
