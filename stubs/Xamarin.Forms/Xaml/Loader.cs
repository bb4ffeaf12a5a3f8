// Stand-in for Xamarin.Forms (headless, terminal platform): the run-time XAML loader and markup extensions.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml;

public interface IMarkupExtension { object ProvideValue(IServiceProvider serviceProvider); }

public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, AllowMultiple = true)]
public sealed class XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) : Attribute { public XamlCompilationOptions XamlCompilationOptions => xamlCompilationOptions; }

public class XamlParseException(string message) : Exception(message) { }

public static class Extensions
{
    public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
    {
        new Loader(view, true).Fill(view, XDocument.Parse(xaml).Root);
        return view;
    }
}

class Loader(object root, bool top)
{
    static readonly XNamespace XF = "http://xamarin.com/schemas/2014/forms", X = "http://schemas.microsoft.com/winfx/2009/xaml";
    static readonly object Skip = new();
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.IgnoreCase;
    readonly Dictionary<string, object> _scope = new();
    XElement _cur;

    internal void Fill(object o, XElement el)
    {
        var prev = _cur;
        _cur = el;
        if (o == root && o is Element r) r._scope = _scope;
        foreach (var a in el.Attributes())
        {
            if (a.IsNamespaceDeclaration) continue;
            if (a.Name.Namespace == X)
            {
                if (a.Name.LocalName == "Name") { _scope[a.Value] = o; if (top && o is Element e) e._name = a.Value; }
            }
            else if (a.Name.Namespace == XNamespace.None) Set(o, a.Name.LocalName, a.Value);
        }
        foreach (var c in el.Elements())
        {
            var n = c.Name.LocalName;
            // Property elements of VisualStateManager are dropped here, so visual states are never
            // applied, unlike Xamarin.Forms.
            int dot = n.IndexOf('.');
            if (dot < 0) Content(o, Create(c), c);
            else if (n[..dot] != "VisualStateManager")
            {
                var items = c.Elements().Select(Create).ToList();
                if (items.Count == 0) Set(o, n, c.Value.Trim());
                else if (Member(o, n[(dot + 1)..], out _, out var pi) && pi?.GetValue(o) is IList list && !(pi.CanWrite && items.Count == 1 && pi.PropertyType.IsInstanceOfType(items[0])))
                    foreach (var i in items) list.Add(i);
                else Set(o, n, items[0]);
            }
        }
        _cur = prev;
    }

    object Create(XElement el)
    {
        var n = el.Name.LocalName;
        if (el.Name.Namespace == X) return Conv(el.Value, XType(n));
        if (n == "OnPlatform") return Platform(el);
        if (n == "DataTemplate")
        {
            var c = el.Elements().FirstOrDefault();
            return new DataTemplate(() =>
            {
                var l = new Loader(root, false);
                var o = l.Create(c);
                if (o is Element e) e._scope = l._scope;
                return o;
            });
        }
        var t = Type(el.Name.Namespace, n) ?? throw new XamlParseException($"Type {el.Name.LocalName} not found in {el.Name.NamespaceName}");
        if (!el.HasElements && !el.Attributes().Any() && el.Value.Trim() != "") return Conv(el.Value.Trim(), t);
        var obj = Activator.CreateInstance(t, true);
        Fill(obj, el);
        return obj;
    }

    void Content(object o, object child, XElement c)
    {
        if (o is ResourceDictionary rd) { rd[c.Attribute(X + "Key")?.Value ?? child.GetType().FullName] = child; return; }
        var name = o.GetType().GetCustomAttribute<ContentPropertyAttribute>()?.Name ?? throw new XamlParseException($"{o.GetType().Name} has no content property");
        var pi = Binding.Prop(o.GetType(), name);
        if (pi.GetValue(o) is IList list && !pi.PropertyType.IsInstanceOfType(child)) list.Add(child);
        else pi.SetValue(o, child);
    }

    object Platform(XElement el)
    {
        var t = TypeArg(el.Attribute(X + "TypeArguments")?.Value);
        // This stub always picks the Android entry, whatever platform runs, unlike Xamarin.Forms,
        // which matches Device.RuntimePlatform.
        foreach (var on in el.Elements(XF + "On"))
            if (on.Attribute("Platform")?.Value.Split(',').Any(p => p.Trim() == Device.Android) == true) return Conv(on.Attribute("Value")?.Value, t);
        foreach (var key in new[] { Device.Android, "Default" })
        {
            if (el.Attribute(key) is { } a) return Conv(a.Value, t);
            if (el.Element(XF + ("OnPlatform." + key)) is { } p) return p.HasElements ? Create(p.Elements().First()) : Conv(p.Value.Trim(), t);
        }
        return Skip;
    }

    Type TypeArg(string s)
    {
        if (s == null) return typeof(object);
        var i = s.IndexOf(':');
        return i < 0 ? Type(_cur.GetDefaultNamespace(), s) : Type(_cur.GetNamespaceOfPrefix(s[..i]), s[(i + 1)..]);
    }

    /// <summary>
    /// Only these five x: types are known here; others, such as x:Int64 or x:Char, give null, so
    /// their text stays a string, unlike Xamarin.Forms.
    /// </summary>
    static Type XType(string n) => n switch { "String" => typeof(string), "Double" => typeof(double), "Int32" => typeof(int), "Boolean" => typeof(bool), "Object" => typeof(object), _ => null };

    static Type Type(XNamespace ns, string name)
    {
        if (ns == X) return XType(name);
        if (ns == XF || ns == XNamespace.None) return typeof(View).Assembly.GetType("Xamarin.Forms." + name);
        var s = ns.NamespaceName;
        if (!s.StartsWith("clr-namespace:")) return null;
        // The assembly= part of a clr-namespace is ignored here, and every loaded assembly is
        // searched instead.
        var full = s[14..].Split(';')[0] + "." + name;
        return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full)).FirstOrDefault(t => t != null);
    }

    bool Member(object o, string n, out BindableProperty bp, out PropertyInfo pi)
    {
        bp = o.GetType().GetField(n + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
        pi = Binding.Prop(o.GetType(), n);
        return bp != null || pi != null;
    }

    void Set(object o, string n, object v)
    {
        int dot = n.IndexOf('.');
        if (dot > 0)
        {
            var owner = Type(_cur.GetDefaultNamespace(), n[..dot]);
            n = n[(dot + 1)..];
            if (owner != null && !owner.IsInstanceOfType(o))
            {
                if (owner.GetField(n + "Property")?.GetValue(null) is BindableProperty ap && o is BindableObject ab)
                    ab.SetValue(ap, v is string s ? Conv(s, ap.ReturnType) : v);
                return;
            }
        }
        if (o.GetType().GetEvent(n) is { } ev && v is string h)
        {
            MethodInfo m = null;
            for (var t = root.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethod(h, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, root, m ?? throw new XamlParseException($"No method {h} for event {n}")));
            return;
        }
        // An unknown property is skipped silently here, unlike Xamarin.Forms, which throws a
        // XamlParseException.
        if (!Member(o, n, out var bp, out var pi)) return;
        var type = bp?.ReturnType ?? pi.PropertyType;
        // A value starting with {} keeps those two characters here, whereas Xamarin.Forms strips
        // that escape.
        if (v is string str && str.StartsWith('{') && !str.StartsWith("{}")) { int i = 1; v = Ext(str, ref i, type); }
        else if (v is string s2) v = Conv(s2, type);
        if (v == Skip) return;
        if (v is Binding b && o is BindableObject bo && type != typeof(BindingBase)) bo.Bind(bp, bp == null ? pi : null, b);
        else if (pi?.CanWrite == true) pi.SetValue(o, v is string s3 ? Conv(s3, type) : v);
        else if (bp != null) ((BindableObject)o).SetValue(bp, v);
    }

    object Ext(string s, ref int i, Type target)
    {
        void Ws(ref int j) { while (j < s.Length && char.IsWhiteSpace(s[j])) j++; }
        int st = i;
        while (s[i] != ' ' && s[i] != '}') i++;
        var name = s[st..i];
        var pos = new List<object>();
        var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        while (true)
        {
            Ws(ref i);
            if (s[i] == '}') { i++; break; }
            string key = null;
            object val;
            if (s[i] != '{' && s[i] != '\'')
            {
                st = i;
                while (s[i] != ',' && s[i] != '}' && s[i] != '=') i++;
                if (s[i] == '=') { key = s[st..i].Trim(); i++; Ws(ref i); }
                else i = st;
            }
            if (s[i] == '{') { i++; val = Ext(s, ref i, typeof(object)); }
            else if (s[i] == '\'') { st = ++i; while (s[i] != '\'') i++; val = s[st..i++]; }
            else { st = i; while (s[i] != ',' && s[i] != '}') i++; val = s[st..i].Trim(); }
            if (key == null) pos.Add(val); else named[key] = val;
            Ws(ref i);
            if (s[i] == ',') i++;
        }
        object Arg(string k) => named.TryGetValue(k, out var v) ? v : pos.FirstOrDefault();
        var c = name.IndexOf(':');
        var ns = c < 0 ? _cur.GetDefaultNamespace() : _cur.GetNamespaceOfPrefix(name[..c]);
        var local = name[(c + 1)..];
        switch (ns == X || ns == XF ? local : null)
        {
            case "Binding":
                return new Binding((string)Arg("Path"), named.TryGetValue("Mode", out var md) ? Enum.Parse<BindingMode>((string)md) : BindingMode.Default,
                    (IValueConverter)named.GetValueOrDefault("Converter"), named.GetValueOrDefault("ConverterParameter"), (string)named.GetValueOrDefault("StringFormat"), named.GetValueOrDefault("Source"));
            case "StaticResource":
                var key = (string)Arg("Key");
                // StaticResource looks only in application resources here, not in the element's
                // and its parents' dictionaries, which Xamarin.Forms searches first.
                if ((root as Application)?.Resources is { } own && own.TryGetValue(key, out var r1)) return r1;
                if (Application.Current?.Resources is { } res && res.TryGetValue(key, out var r)) return r;
                throw new XamlParseException($"StaticResource not found for key {key}");
            case "Static":
                var m = (string)Arg("Member");
                int d = m.LastIndexOf('.');
                var t = TypeArg(m[..d]) ?? throw new XamlParseException($"Type not found for x:Static {m}");
                var mem = t.GetMember(m[(d + 1)..], Any).FirstOrDefault() ?? throw new XamlParseException($"Member not found for x:Static {m}");
                return mem is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)mem).GetValue(null);
            case "Reference":
                // An unknown name gives null here, unlike Xamarin.Forms, which throws.
                return _scope.GetValueOrDefault((string)Arg("Name"));
            case "OnPlatform":
                return named.TryGetValue(Device.Android, out var a) || named.TryGetValue("Default", out a) ? (a is string sa ? Conv(sa, target) : a) : Skip;
        }
        var et = Type(ns, local) ?? Type(ns, local + "Extension") ?? throw new XamlParseException($"Markup extension {name} not found");
        var ext = Activator.CreateInstance(et, true);
        foreach (var (k, v) in named) Set(ext, k, v);
        // ProvideValue gets null here instead of the service provider that Xamarin.Forms passes.
        return ext is IMarkupExtension me ? me.ProvideValue(null) : ext;
    }

    internal static object Conv(string s, Type t)
    {
        if (t == null || t == typeof(string) || t == typeof(object)) return s;
        t = Nullable.GetUnderlyingType(t) ?? t;
        var inv = CultureInfo.InvariantCulture;
        if (t == typeof(bool)) return bool.Parse(s);
        if (t == typeof(double)) return double.TryParse(s, NumberStyles.Float, inv, out var d) ? d : Device.GetNamedSize(Enum.Parse<NamedSize>(s, true), (Type)null);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(Thickness))
        {
            var p = s.Split(',').Select(x => double.Parse(x, inv)).ToArray();
            return p.Length switch { 1 => new Thickness(p[0]), 2 => new Thickness(p[0], p[1]), _ => new Thickness(p[0], p[1], p[2], p[3]) };
        }
        if (t == typeof(Color) && s.StartsWith('#')) return Color.FromHex(s);
        if (t == typeof(GridLength))
            return s.ToLowerInvariant() == "auto" ? GridLength.Auto : s.EndsWith('*') ? new GridLength(s == "*" ? 1 : double.Parse(s[..^1], inv), GridUnitType.Star) : new GridLength(double.Parse(s, inv));
        if (t == typeof(Type)) return Type(XF, s);
        if (t.GetMember(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase).FirstOrDefault() is { } sm && sm is FieldInfo or PropertyInfo)
            return sm is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)sm).GetValue(null);
        if (t.GetMethod("op_Implicit", [typeof(string)]) is { } op) return op.Invoke(null, [s]);
        return Convert.ChangeType(s, t, inv);
    }
}
