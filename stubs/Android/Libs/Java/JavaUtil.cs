// Stand-in for Java.Util (Locale, Calendar, TimeZone) over .NET's culture and clock.
using System;
using System.Globalization;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) : this(language, "")
        {
        }

        public Locale(string language, string country)
        {
            Language = (language ?? "").ToLowerInvariant();
            Country = (country ?? "").ToUpperInvariant();
        }

        public static Locale Default
        {
            get
            {
                var cultura = CultureInfo.CurrentCulture;
                // Everything after the first hyphen becomes the country, so "zh-Hans-CN" gives
                // country "HANS-CN" here, where Android's Locale would report "CN".
                var region = cultura.Name.Contains("-") ? cultura.Name.Substring(cultura.Name.IndexOf('-') + 1) : "";
                return new Locale(cultura.TwoLetterISOLanguageName, region);
            }
        }

        public string Language { get; }
        public string Country { get; }

        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
    }

    public class TimeZone : Java.Lang.Object
    {
        private readonly TimeZoneInfo zona;

        private TimeZone(TimeZoneInfo zona)
        {
            this.zona = zona;
        }

        public static TimeZone Default => new TimeZone(TimeZoneInfo.Local);
        public string ID => zona.Id;
        public string DisplayName => zona.StandardName;
    }

    public class Calendar : Java.Lang.Object
    {
        private Calendar()
        {
            TimeInMillis = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            TimeZone = TimeZone.Default;
        }

        public static Calendar Instance => new Calendar();
        public TimeZone TimeZone { get; set; }
        public long TimeInMillis { get; set; }
    }
}

namespace Java.Util
{
    public interface IEnumeration
    {
        bool HasMoreElements { get; }
        Java.Lang.Object NextElement();
    }

    public class NoSuchElementException : Java.Lang.RuntimeException
    {
    }

    public static class Collections
    {
        public static IEnumeration Enumeration(System.Collections.Generic.IEnumerable<Java.Lang.Object> elementos) => new Enumeracion(elementos);

        private class Enumeracion : IEnumeration
        {
            private readonly System.Collections.Generic.Queue<Java.Lang.Object> pendientes;

            public Enumeracion(System.Collections.Generic.IEnumerable<Java.Lang.Object> elementos)
            {
                pendientes = new System.Collections.Generic.Queue<Java.Lang.Object>(elementos);
            }

            public bool HasMoreElements => pendientes.Count > 0;

            public Java.Lang.Object NextElement()
            {
                if (pendientes.Count == 0)
                {
                    throw new NoSuchElementException();
                }
                return pendientes.Dequeue();
            }
        }
    }
}
