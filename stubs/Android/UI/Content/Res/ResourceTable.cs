// Stand-in for the aapt resource table: maps the app's R (CyvoMex.Resource) ids to names and reads Resources/ XML files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public static class ResourceTable
    {
        static readonly object gate = new object();
        static Dictionary<string, Dictionary<int, string>> byId;
        static Dictionary<string, Dictionary<string, int>> byName;
        static readonly Dictionary<string, int> generated = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static int nextGenerated = 0x7f500000;
        static readonly Dictionary<string, Dictionary<string, XElement>> values = new Dictionary<string, Dictionary<string, XElement>>();

        /// <summary>Folder of the resource XML files (Resources/ beside the binaries).</summary>
        public static string Folder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        static bool assembliesLoaded;

        /// <summary>Loads the assemblies beside the binaries (the app's among them), as the APK's are all loaded on a phone.</summary>
        public static void LoadAppAssemblies()
        {
            lock (gate)
            {
                if (assembliesLoaded) return;
                assembliesLoaded = true;
                var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
                foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)))
                {
                    try
                    {
                        var name = AssemblyName.GetAssemblyName(file);
                        if (loaded.Add(name.Name)) Assembly.Load(name);
                    }
                    catch { }
                }
            }
        }

        /// <summary>Assemblies that can hold Android types: this one and those referencing it (the app, the bindings).</summary>
        public static IEnumerable<Assembly> AndroidAssemblies()
        {
            LoadAppAssemblies();
            var me = typeof(ResourceTable).Assembly;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                bool ok;
                try { ok = a == me || (!a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.Name == me.GetName().Name)); } catch { ok = false; }
                if (ok) yield return a;
            }
        }

        /// <summary>The loadable types of an assembly (types that fail to load are skipped).</summary>
        public static IEnumerable<Type> TypesOf(Assembly a)
        {
            Type[] ts;
            try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); } catch { ts = Type.EmptyTypes; }
            return ts;
        }

        static void Load()
        {
            if (byId != null) return;
            LoadAppAssemblies();
            var ids = new Dictionary<string, Dictionary<int, string>>(StringComparer.OrdinalIgnoreCase);
            var names = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type r;
                try { r = asm.GetType("CyvoMex.Resource", false); } catch { continue; }
                if (r == null) continue;
                foreach (var kind in r.GetNestedTypes())
                {
                    if (!ids.TryGetValue(kind.Name, out var mi)) ids[kind.Name] = mi = new Dictionary<int, string>();
                    if (!names.TryGetValue(kind.Name, out var mn)) names[kind.Name] = mn = new Dictionary<string, int>();
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (f.FieldType != typeof(int)) continue;
                        int v = (int)f.GetValue(null);
                        mn[f.Name] = v;
                        if (!mi.ContainsKey(v)) mi[v] = f.Name;
                    }
                }
            }
            byName = names;
            byId = ids;
        }

        /// <summary>Name of a resource id of the given kind (Id, Layout, String, Menu, Array, Color...), or null.</summary>
        public static string NameOf(string kind, int id)
        {
            lock (gate)
            {
                Load();
                if (byId.TryGetValue(kind, out var m) && m.TryGetValue(id, out var n)) return n;
                foreach (var g in generated) if (g.Value == id && g.Key.StartsWith(kind + "/", StringComparison.OrdinalIgnoreCase)) return g.Key.Substring(kind.Length + 1);
                return null;
            }
        }

        /// <summary>Name of any resource id, whatever its kind.</summary>
        public static string NameOf(int id, out string kind)
        {
            lock (gate)
            {
                Load();
                foreach (var k in byId) if (k.Value.TryGetValue(id, out var n)) { kind = k.Key; return n; }
                foreach (var g in generated) if (g.Value == id) { int i = g.Key.IndexOf('/'); kind = g.Key.Substring(0, i); return g.Key.Substring(i + 1); }
                kind = null;
                return null;
            }
        }

        /// <summary>Id of a named resource; a name the app's R does not know gets a new id.</summary>
        public static int IdOf(string kind, string name, bool create = true)
        {
            lock (gate)
            {
                Load();
                if (byName.TryGetValue(kind, out var m))
                {
                    if (m.TryGetValue(name, out var v)) return v;
                    // Android matches resource names exactly, so getIdentifier finds nothing for a
                    // name that differs only in case, but this table falls back to the first R
                    // field whose name matches ignoring case.
                    foreach (var kv in m) if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
                }
                if (string.Equals(kind, "id", StringComparison.OrdinalIgnoreCase) || string.Equals(kind, "string", StringComparison.OrdinalIgnoreCase)) { }
                string key = kind + "/" + name;
                if (generated.TryGetValue(key, out var g)) return g;
                if (!create) return 0;
                // The real resource table has no entry for a name the build did not compile, but
                // here a kind/name pair the R classes lack gets its own id on request, counting up
                // from 0x7f500000, and later lookups give back the same id.
                return generated[key] = nextGenerated++;
            }
        }

        /// <summary>Parses "@id/x", "@+id/x", "@string/x", "@android:id/x" into kind and name.</summary>
        public static bool ParseReference(string value, out string kind, out string name, out bool framework)
        {
            kind = name = null;
            framework = false;
            if (string.IsNullOrEmpty(value) || (value[0] != '@' && value[0] != '?')) return false;
            var s = value.Substring(1).TrimStart('+');
            if (s.StartsWith("android:")) { framework = true; s = s.Substring(8); }
            int i = s.IndexOf('/');
            if (i < 0) return false;
            kind = s.Substring(0, i);
            name = s.Substring(i + 1);
            return true;
        }

        /// <summary>The path of a resource file (layout/menu/xml...) for an id, trying the exact name then any case.</summary>
        public static string FileOf(string folder, string kind, int id)
        {
            var name = NameOf(kind, id) ?? throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + kind + ")");
            return FileOf(folder, name);
        }

        public static string FileOf(string folder, string name)
        {
            var dir = Path.Combine(Folder, folder);
            var exact = Path.Combine(dir, name + ".xml");
            if (File.Exists(exact)) return exact;
            if (Directory.Exists(dir))
            {
                // Android resource file names must match exactly, but this stub also accepts an
                // .xml file whose name differs only in case.
                var f = Directory.GetFiles(dir, "*.xml").FirstOrDefault(x => string.Equals(Path.GetFileNameWithoutExtension(x), name, StringComparison.OrdinalIgnoreCase));
                if (f != null) return f;
            }
            throw new Resources.NotFoundException("Resource file " + folder + "/" + name + ".xml not found in " + Folder);
        }

        /// <summary>The &lt;string&gt;, &lt;color&gt;, &lt;string-array&gt;... elements of values[-qualifier]/*.xml, by "kind/name".</summary>
        static Dictionary<string, XElement> Values(string qualifier)
        {
            lock (gate)
            {
                string folder = string.IsNullOrEmpty(qualifier) ? "values" : "values-" + qualifier;
                if (values.TryGetValue(folder, out var d)) return d;
                d = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
                var dir = Path.Combine(Folder, folder);
                if (Directory.Exists(dir))
                {
                    foreach (var file in Directory.GetFiles(dir, "*.xml").OrderBy(x => x, StringComparer.Ordinal))
                    {
                        XDocument doc;
                        try { doc = XDocument.Load(file, LoadOptions.PreserveWhitespace); } catch { continue; }
                        foreach (var e in doc.Root.Elements())
                        {
                            var n = (string)e.Attribute("name");
                            if (n == null) continue;
                            string k = e.Name.LocalName;
                            if (k == "item") k = (string)e.Attribute("type") ?? k;
                            if (k == "string-array" || k == "integer-array") k = "array";
                            d[k + "/" + n] = e;
                        }
                    }
                }
                return values[folder] = d;
            }
        }

        /// <summary>Finds a value element for the locale (language first, then the default values/).</summary>
        public static XElement FindValue(string kind, string name, string language)
        {
            if (!string.IsNullOrEmpty(language) && Values(language).TryGetValue(kind + "/" + name, out var e)) return e;
            if (kind == "array" && !string.IsNullOrEmpty(language) && Values(language).TryGetValue("string-array/" + name, out e)) return e;
            return Values(null).TryGetValue(kind + "/" + name, out e) ? e : null;
        }

        /// <summary>Text of a string resource as Android reads it: escapes undone, surrounding quotes removed.</summary>
        public static string Unescape(string s)
        {
            if (s == null) return null;
            var sb = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n == 'u' && i + 4 < s.Length ? (char)Convert.ToInt32(s.Substring(i + 1, 4), 16) : n);
                    if (n == 'u' && i + 4 < s.Length) i += 4;
                }
                else if (c == '"') quoted = !quoted;
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (sb.Length == 0 || sb[sb.Length - 1] != ' ') sb.Append(' ');
                }
                else sb.Append(c);
            }
            return sb.ToString().Trim(' ');
        }
    }
}
