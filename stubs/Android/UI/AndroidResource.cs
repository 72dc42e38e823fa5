// Stand-in for the framework's android.R (Android.Resource): the ids, layouts, colors and styles the app names.
using System.Linq;
using System.Reflection;

namespace Android
{
    public sealed partial class Resource
    {
        public sealed class Id
        {
            /// <summary>
            /// Only a handful of framework ids are defined here, unlike android.R, which has many
            /// more, so IdOf looks up names not listed in these nested classes through
            /// ResourceTable.
            /// </summary>
            public const int Home = 16908332;
            public const int Message = 16908299;
            public const int Text1 = 16908308;
            public const int Content = 16908290;
            public const int List = 16908298;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public sealed class Color
        {
            public const int Transparent = 17170445;
            public const int White = 17170443;
            public const int Black = 17170444;
        }

        public sealed class Drawable
        {
            public const int IcDialogAlert = 17301543;
        }

        public sealed class Style
        {
            public const int Theme = 16973829;
        }

        public sealed class String
        {
            public const int Ok = 17039370;
            public const int Cancel = 17039360;
        }

        /// <summary>Id of "@android:kind/name" (names as in android.R, e.g. text1, simple_list_item_1).</summary>
        public static int IdOf(string kind, string name)
        {
            var t = typeof(Resource).GetNestedType(char.ToUpperInvariant(kind[0]) + kind.Substring(1));
            var key = name.Replace("_", "");
            var f = t?.GetFields().FirstOrDefault(x => string.Equals(x.Name, key, System.StringComparison.OrdinalIgnoreCase));
            return f != null ? (int)f.GetValue(null) : Content.Res.ResourceTable.IdOf("android:" + kind, name);
        }

        public static string NameOf(int id)
        {
            foreach (var t in typeof(Resource).GetNestedTypes())
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if ((int)f.GetValue(null) == id) return "android:" + t.Name.ToLowerInvariant() + "/" + f.Name;
            return null;
        }

        internal static string StringOf(int id) => id == String.Ok ? "OK" : id == String.Cancel ? "Cancel" : null;

        internal static string ColorOf(int id) => id == Color.Transparent ? "#00000000" : id == Color.White ? "#FFFFFFFF" : id == Color.Black ? "#FF000000" : null;

        /// <summary>Builds a framework item layout (a single TextView with id text1).</summary>
        internal static Views.View Inflate(int id, Content.Context context)
        {
            if (id != Layout.SimpleListItem1 && id != Layout.SimpleSpinnerItem && id != Layout.SimpleSpinnerDropDownItem) return null;
            return new Widget.TextView(context) { Id = Id.Text1 };
        }
    }
}

namespace Android
{
    /// <summary>Stand-in for android.Manifest: the permission names the app asks for.</summary>
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string Camera = "android.permission.CAMERA";
        }
    }
}
