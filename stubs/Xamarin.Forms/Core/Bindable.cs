// Stand-in for Xamarin.Forms (headless, terminal platform): bindable objects and properties, the binding engine.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms;

public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

public class BindableProperty
{
    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate object CoerceValueDelegate(BindableObject bindable, object value);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    public string PropertyName { get; private set; }
    public Type ReturnType { get; private set; }
    public object DefaultValue { get; private set; }
    public BindingMode DefaultBindingMode { get; private set; }
    internal BindingPropertyChangedDelegate Changed;

    /// <summary>
    /// This stub keeps only the name, type, default and changed callback. It ignores validateValue,
    /// propertyChanging, coerceValue and defaultValueCreator, so an invalid value is stored here
    /// where Xamarin.Forms would throw ArgumentException, and no coercion runs.
    /// </summary>
    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay,
        ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
        CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        => new() { PropertyName = propertyName, ReturnType = returnType, DefaultValue = defaultValue ?? (returnType.IsValueType ? Activator.CreateInstance(returnType) : null),
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode, Changed = propertyChanged };

    internal static BindableProperty P<T>(string name, object def = null, BindingMode mode = BindingMode.OneWay, Action<BindableObject, object, object> changed = null)
        => Create(name, typeof(T), null, def, mode, propertyChanged: changed == null ? null : (b, o, n) => changed(b, o, n));
}

public interface IValueConverter
{
    object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
}

/// <summary>
/// Unlike Xamarin.Forms, this BindingBase has no FallbackValue or TargetNullValue, so an unresolved
/// path always gives the property's default.
/// </summary>
public abstract class BindingBase
{
    public BindingMode Mode { get; set; }
    public string StringFormat { get; set; }
}

public class Binding : BindingBase
{
    public Binding() { }
    public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
    { Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source; }
    public string Path { get; set; }
    public IValueConverter Converter { get; set; }
    public object ConverterParameter { get; set; }
    public object Source { get; set; }

    /// <summary>
    /// Paths are split on dots only, and Prop skips indexed properties. A path such as Items[0]
    /// therefore resolves to nothing here, whereas Xamarin.Forms binds through indexers.
    /// </summary>
    internal string[] Parts => (Path ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    internal static PropertyInfo Prop(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
            if (t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) is { } p && p.GetIndexParameters().Length == 0) return p;
        return null;
    }

    internal static object Read(object o, string path)
    {
        foreach (var p in new Binding(path).Parts) o = o == null ? null : Prop(o.GetType(), p)?.GetValue(o);
        return o;
    }

    internal static object To(object v, Type t)
    {
        if (v == null || t == null || t.IsInstanceOfType(v)) return v ?? (t != null && t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null);
        if (t == typeof(string)) return string.Format(CultureInfo.CurrentCulture, "{0}", v);
        if (v is string s) try { return Xaml.Loader.Conv(s, t); } catch { }
        try { return System.Convert.ChangeType(v, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.CurrentCulture); } catch { return t.IsValueType ? Activator.CreateInstance(t) : null; }
    }
}

// One applied binding: a target (bindable property or plain CLR property) fed from a source path.
class BindingExpr
{
    readonly BindableObject _t; readonly BindableProperty _p; readonly PropertyInfo _clr; readonly Binding _b;
    readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> _subs = new();

    public BindingExpr(BindableObject t, BindableProperty p, PropertyInfo clr, Binding b) { _t = t; _p = p; _clr = clr; _b = b; }
    Type Type => _p?.ReturnType ?? _clr.PropertyType;
    BindingMode Mode => _b.Mode != BindingMode.Default ? _b.Mode : _p?.DefaultBindingMode ?? BindingMode.OneWay;
    object Src => _b.Source ?? (_p == BindableObject.BindingContextProperty ? _t._inh : _t.BindingContext);

    public void Apply()
    {
        Unsub();
        if (Mode == BindingMode.OneWayToSource) { Back(); return; }
        object o = Src;
        foreach (var part in _b.Parts)
        {
            var pi = o == null ? null : Binding.Prop(o.GetType(), part);
            if (pi == null) { o = this; break; }
            // Subscriptions are made in every mode, so a OneTime binding here keeps updating on
            // source changes. Xamarin.Forms does not listen to source property changes for
            // OneTime.
            Sub(o, part);
            o = pi.GetValue(o);
        }
        if (o == this) o = _p?.DefaultValue;
        else
        {
            if (_b.Converter != null) o = _b.Converter.Convert(o, Type, _b.ConverterParameter, CultureInfo.CurrentCulture);
            if (_b.StringFormat != null && o != null) o = string.Format(CultureInfo.CurrentCulture, _b.StringFormat, o);
        }
        o = Binding.To(o, Type);
        if (_p != null) _t.Set(_p, o, this); else if (_clr.CanWrite) _clr.SetValue(_t, o);
    }

    void Sub(object o, string name)
    {
        if (o is not INotifyPropertyChanged n) return;
        PropertyChangedEventHandler h = (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Device.BeginInvokeOnMainThread(Apply); };
        n.PropertyChanged += h; _subs.Add((n, h));
    }

    public void Unsub() { foreach (var (n, h) in _subs) n.PropertyChanged -= h; _subs.Clear(); }

    public void Back()
    {
        if (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource) return;
        var parts = _b.Parts;
        if (parts.Length == 0) return;
        object o = Src;
        for (int i = 0; i < parts.Length - 1 && o != null; i++) o = Binding.Prop(o.GetType(), parts[i])?.GetValue(o);
        var pi = o == null ? null : Binding.Prop(o.GetType(), parts[^1]);
        if (pi == null || !pi.CanWrite) return;
        object v = _p != null ? _t.GetValue(_p) : _clr.GetValue(_t);
        if (_b.Converter != null) v = _b.Converter.ConvertBack(v, pi.PropertyType, _b.ConverterParameter, CultureInfo.CurrentCulture);
        pi.SetValue(o, Binding.To(v, pi.PropertyType));
    }
}

public class BindableObject : INotifyPropertyChanged
{
    public static readonly BindableProperty BindingContextProperty = BindableProperty.P<object>("BindingContext");
    readonly Dictionary<BindableProperty, object> _v = new();
    readonly Dictionary<object, BindingExpr> _b = new();
    internal object _inh;
    object _ctx;
    bool _own;

    public event PropertyChangedEventHandler PropertyChanged;

    public object BindingContext { get => _ctx; set { _own = true; SetCtx(value); } }

    void SetCtx(object c)
    {
        if (Equals(c, _ctx)) return;
        _ctx = c;
        foreach (var e in _b) if (e.Key != BindingContextProperty) e.Value.Apply();
        OnBindingContextChanged();
        OnPropertyChanged(nameof(BindingContext));
    }

    internal void Inherit(object c)
    {
        _inh = c;
        if (_b.TryGetValue(BindingContextProperty, out var b)) b.Apply();
        else if (!_own) SetCtx(c);
    }

    protected virtual void OnBindingContextChanged() { }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    public object GetValue(BindableProperty property) => property == BindingContextProperty ? _ctx : _v.TryGetValue(property, out var o) ? o : property.DefaultValue;

    public void SetValue(BindableProperty property, object value) => Set(property, value, null);

    internal void Set(BindableProperty p, object v, BindingExpr from)
    {
        if (p == BindingContextProperty) { if (from != null) SetCtx(v); else BindingContext = v; return; }
        var old = GetValue(p);
        if (Equals(old, v)) return;
        _v[p] = v;
        p.Changed?.Invoke(this, old, v);
        OnPropertyChanged(p.PropertyName);
        if (from == null && _b.TryGetValue(p, out var b)) b.Back();
    }

    public void SetBinding(BindableProperty targetProperty, BindingBase binding) => Bind(targetProperty, null, (Binding)binding);

    internal void Bind(BindableProperty p, PropertyInfo clr, Binding b)
    {
        object key = (object)p ?? clr;
        if (_b.TryGetValue(key, out var old)) old.Unsub();
        var e = _b[key] = new BindingExpr(this, p, clr, b);
        e.Apply();
    }
}

public static class BindableObjectExtensions
{
    public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
}

public sealed class Command : ICommand
{
    readonly Action _a;
    public Command(Action execute) => _a = execute;
    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter) => true;
    public void Execute(object parameter) => _a();
}
