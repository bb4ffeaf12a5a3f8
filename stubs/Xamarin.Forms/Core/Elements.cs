// Stand-in for Xamarin.Forms (headless, terminal platform): the element tree, layouts and controls.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms.Platform.Terminal;

namespace Xamarin.Forms;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ContentPropertyAttribute(string name) : Attribute { public string Name => name; }

// A child list that parents what it holds and tells its owner.
class ElementList<T>(Element owner, Action<T, bool> changed = null) : Collection<T>
{
    protected override void InsertItem(int index, T item) { base.InsertItem(index, item); if (item is Element e) e.Parent = owner; changed?.Invoke(item, true); }
    protected override void RemoveItem(int index) { var item = this[index]; base.RemoveItem(index); if (item is Element e) e.Parent = null; changed?.Invoke(item, false); }
    protected override void SetItem(int index, T item) { RemoveItem(index); InsertItem(index, item); }
    protected override void ClearItems() { while (Count > 0) RemoveItem(Count - 1); }
}

public class Element : BindableObject
{
    Element _parent;
    internal string _name;
    internal int _num;
    internal Dictionary<string, object> _scope;

    public string ClassId { get; set; }

    public Element Parent
    {
        get => _parent;
        set { _parent = value; if (value != null) Inherit(value.BindingContext); OnParentSet(); }
    }

    protected virtual void OnParentSet() { }

    internal virtual IEnumerable<Element> Kids => [];

    protected override void OnBindingContextChanged() { foreach (var k in Kids.ToList()) if (k != null) k.Inherit(BindingContext); }

    public object FindByName(string name)
    {
        for (var e = this; e != null; e = e._parent) if (e._scope != null && e._scope.TryGetValue(name, out var o)) return o;
        return null;
    }

    internal void Adopt(Element e) { if (e != null) e.Parent = this; }
}

public static class NameScopeExtensions
{
    public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
}

public class VisualElement : Element
{
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.P<bool>(nameof(IsVisible), true);
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.P<bool>(nameof(IsEnabled), true);
    public static readonly BindableProperty HeightRequestProperty = BindableProperty.P<double>(nameof(HeightRequest), -1d);
    public static readonly BindableProperty WidthRequestProperty = BindableProperty.P<double>(nameof(WidthRequest), -1d);
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.P<Color>(nameof(BackgroundColor), Color.Default);

    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
    public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
    public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    public double MinimumWidthRequest { get; set; }
    public double Scale { get; set; } = 1;
    public bool InputTransparent { get; set; }
    public Brush Background { get; set; }
    public bool IsFocused { get; private set; }
    public IList<TriggerBase> Triggers { get; }
    public INavigation Navigation => NavigationPage.For(this);

    public event EventHandler<FocusEventArgs> Focused, Unfocused;

    public VisualElement() => Triggers = new ElementList<TriggerBase>(null, (t, add) => { if (add) t.Attach(this); });

    /// <summary>
    /// Sets IsFocused and raises Focused with no platform involved and always returns true, also
    /// passing a Picker or DatePicker to TerminalPlatform.Choose; in Xamarin.Forms the result
    /// reports whether the platform actually gave the element focus.
    /// </summary>
    public bool Focus() { Focusing(true); if (this is Picker or DatePicker) TerminalPlatform.Choose(this); return true; }
    public void Unfocus() => Focusing(false);
    internal void Focusing(bool on) { IsFocused = on; (on ? Focused : Unfocused)?.Invoke(this, new FocusEventArgs(this, on)); }
    /// <summary>
    /// Empty in this stub, so nothing is remeasured and no MeasureInvalidated event is raised,
    /// unlike Xamarin.Forms, which invalidates the element's measure here.
    /// </summary>
    protected void InvalidateMeasure() { }
}

public static class ViewExtensions
{
    /// <summary>
    /// Neither moves the view nor waits: the task is already finished with true, whereas
    /// Xamarin.Forms animates TranslationX and TranslationY over length milliseconds before the
    /// task completes.
    /// </summary>
    public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null) => Task.FromResult(true);
}

public class Easing { }
public class Brush { }
public class SolidColorBrush(Color color) : Brush { public Color Color => color; }

public class View : VisualElement
{
    public Thickness Margin { get; set; }
    public LayoutOptions HorizontalOptions { get; set; }
    public LayoutOptions VerticalOptions { get; set; }
    public IList<GestureRecognizer> GestureRecognizers { get; }
    public View() => GestureRecognizers = new ElementList<GestureRecognizer>(this);
    internal override IEnumerable<Element> Kids => GestureRecognizers;
}

public class GestureRecognizer : Element { }

public sealed class TapGestureRecognizer : GestureRecognizer
{
    public int NumberOfTapsRequired { get; set; } = 1;
    public event EventHandler Tapped;
    internal void Tap(View v) => Tapped?.Invoke(v, EventArgs.Empty);
}

public abstract class Layout : View
{
    public Thickness Padding { get; set; }
}

[ContentProperty("Children")]
public abstract class Layout<T> : Layout where T : View
{
    public IList<T> Children { get; }
    protected Layout() => Children = new ElementList<T>(this);
    internal override IEnumerable<Element> Kids => base.Kids.Concat(Children);
}

public class StackLayout : Layout<View>
{
    public StackOrientation Orientation { get; set; }
    public double Spacing { get; set; } = 6;
}

public class Grid : Layout<View>
{
    public static readonly BindableProperty RowProperty = BindableProperty.P<int>("Row");
    public static readonly BindableProperty ColumnProperty = BindableProperty.P<int>("Column");
    public static readonly BindableProperty ColumnSpanProperty = BindableProperty.P<int>("ColumnSpan", 1);
    public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
    public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    public double RowSpacing { get; set; }
    public double ColumnSpacing { get; set; }
}

public class RowDefinition { public GridLength Height { get; set; } = GridLength.Star; }
public class ColumnDefinition { public GridLength Width { get; set; } = GridLength.Star; }

[ContentProperty("Content")]
public class ContentView : Layout
{
    View _content;
    public View Content { get => _content; set { _content = value; Adopt(value); } }
    internal override IEnumerable<Element> Kids => base.Kids.Append(_content);
}

[ContentProperty("Content")]
public class ScrollView : Layout
{
    View _content;
    public View Content { get => _content; set { _content = value; Adopt(value); } }
    public ScrollOrientation Orientation { get; set; }
    internal override IEnumerable<Element> Kids => base.Kids.Append(_content);
}

public class Label : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.P<string>(nameof(Text));
    public static readonly BindableProperty TextColorProperty = BindableProperty.P<Color>(nameof(TextColor), Color.Default);
    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public FormattedString FormattedText { get; set; }
    public double FontSize { get; set; }
    public FontAttributes FontAttributes { get; set; }
    public string FontFamily { get; set; }
    public TextAlignment HorizontalTextAlignment { get; set; }
    public TextAlignment VerticalTextAlignment { get; set; }
    public Thickness Padding { get; set; }
}

[ContentProperty("Spans")]
public class FormattedString { public IList<Span> Spans { get; } = new List<Span>(); }

public class Span
{
    public string Text { get; set; }
    public Color TextColor { get; set; }
    public double FontSize { get; set; }
    public FontAttributes FontAttributes { get; set; }
}

public class Button : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.P<string>(nameof(Text));
    public static readonly BindableProperty TextColorProperty = BindableProperty.P<Color>(nameof(TextColor), Color.Default);
    public static readonly BindableProperty BorderColorProperty = BindableProperty.P<Color>(nameof(BorderColor), Color.Default);
    public static readonly BindableProperty CommandProperty = BindableProperty.P<ICommand>(nameof(Command));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.P<object>(nameof(CommandParameter));
    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public double BorderWidth { get; set; }
    public int CornerRadius { get; set; }
    public int BorderRadius { get; set; }
    public double FontSize { get; set; }
    public FontAttributes FontAttributes { get; set; }
    public Thickness Padding { get; set; }
    public event EventHandler Clicked;
    /// <summary>
    /// CanExecute is checked only at click time and IsEnabled is left alone, whereas Xamarin.Forms
    /// ties the button's enabled state to the command's CanExecute and its CanExecuteChanged event.
    /// </summary>
    internal void Click() { Clicked?.Invoke(this, EventArgs.Empty); if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter); }
}

public class InputView : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.P<string>(nameof(Text), null, BindingMode.TwoWay,
        (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
    public static readonly BindableProperty PlaceholderProperty = BindableProperty.P<string>(nameof(Placeholder));
    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public Color PlaceholderColor { get; set; }
    public Color TextColor { get; set; }
    public Keyboard Keyboard { get; set; }
    public bool IsReadOnly { get; set; }
    public double FontSize { get; set; }
    public event EventHandler<TextChangedEventArgs> TextChanged;
}

public class Entry : InputView
{
    public bool IsPassword { get; set; }
    public TextAlignment HorizontalTextAlignment { get; set; }
}

public class Editor : InputView { }
public class SearchBar : InputView { }

public class Picker : View
{
    public static readonly BindableProperty TitleProperty = BindableProperty.P<string>(nameof(Title));
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.P<IList>(nameof(ItemsSource), null, BindingMode.OneWay, (b, o, n) => ((Picker)b).Fill(o, n));
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.P<int>(nameof(SelectedIndex), -1, BindingMode.TwoWay, (b, o, n) => ((Picker)b).IndexChanged());
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.P<object>(nameof(SelectedItem), null, BindingMode.TwoWay,
        (b, o, n) => { var p = (Picker)b; p.SelectedIndex = p.ItemsSource?.IndexOf(n) ?? p.Items.IndexOf(n as string); });
    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    /// <summary>
    /// Only the upper end is clamped here, so a value below -1 is stored as given; Xamarin.Forms
    /// coerces the index into the range -1 to Items.Count - 1.
    /// </summary>
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, Math.Min(value, Items.Count - 1)); }
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public IList<string> Items { get; } = new PickerItems();
    BindingBase _display;
    bool _filling;
    public BindingBase ItemDisplayBinding { get => _display; set { _display = value; if (ItemsSource != null) Refill(null, null); } }
    public double FontSize { get; set; }
    public Color TextColor { get; set; }
    public event EventHandler SelectedIndexChanged;

    public Picker()
    {
        ((PickerItems)Items).Locked = () => ItemsSource != null && !_filling;
        ((ObservableCollection<string>)Items).CollectionChanged += (s, e) => { if (!_filling && SelectedIndex >= Items.Count) SelectedIndex = -1; };
    }

    sealed class PickerItems : ObservableCollection<string>
    {
        public Func<bool> Locked;
        void Check() { if (Locked()) throw new InvalidOperationException("Items can not be changed while ItemsSource is set"); }
        protected override void ClearItems() { Check(); base.ClearItems(); }
        protected override void InsertItem(int i, string s) { Check(); base.InsertItem(i, s); }
    }

    void Fill(object o, object n)
    {
        if (o is INotifyCollectionChanged oc) oc.CollectionChanged -= Refill;
        if (n is INotifyCollectionChanged nc) nc.CollectionChanged += Refill;
        Refill(null, null);
    }

    void Refill(object s, EventArgs e)
    {
        var sel = SelectedItem;
        _filling = true;
        Items.Clear();
        foreach (var i in ItemsSource ?? Array.Empty<object>()) Items.Add((_display is Binding b ? Binding.Read(i, b.Path) : i)?.ToString());
        _filling = false;
        SelectedIndex = ItemsSource?.IndexOf(sel) ?? -1;
    }

    void IndexChanged()
    {
        int i = SelectedIndex;
        SelectedItem = i < 0 ? null : ItemsSource != null ? (i < ItemsSource.Count ? ItemsSource[i] : null) : i < Items.Count ? Items[i] : null;
        SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
    }
}

public class Switch : View
{
    public static readonly BindableProperty IsToggledProperty = BindableProperty.P<bool>(nameof(IsToggled), false, BindingMode.TwoWay,
        (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));
    public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
    public Color OnColor { get; set; }
    public Color ThumbColor { get; set; }
    public event EventHandler<ToggledEventArgs> Toggled;
}

public class DatePicker : View
{
    public static readonly BindableProperty DateProperty = BindableProperty.P<DateTime>(nameof(Date), DateTime.Today, BindingMode.TwoWay,
        (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)));
    public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
    public string Format { get; set; } = "d";
    public double FontSize { get; set; }
    public Color TextColor { get; set; }
    public event EventHandler<DateChangedEventArgs> DateSelected;
}

public class ActivityIndicator : View
{
    public static readonly BindableProperty IsRunningProperty = BindableProperty.P<bool>(nameof(IsRunning));
    public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
    public Color Color { get; set; }
}

public class BoxView : View { public Color Color { get; set; } }

public abstract class TriggerBase
{
    public Type TargetType { get; set; }
    internal abstract void Attach(VisualElement v);
}

[ContentProperty("Setters")]
public sealed class DataTrigger : TriggerBase
{
    public DataTrigger() { }
    public DataTrigger(Type targetType) => TargetType = targetType;
    public BindingBase Binding { get; set; }
    public object Value { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();

    internal override void Attach(VisualElement v)
    {
        var old = new Dictionary<BindableProperty, object>();
        v.SetBinding(BindableProperty.P<object>("trigger", null, BindingMode.OneWay, (b, o, n) =>
        {
            bool on = Equals(n?.ToString(), Value?.ToString());
            foreach (var s in Setters)
                if (v.GetType().GetField(s.Property + "Property", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy)?.GetValue(null) is BindableProperty p)
                {
                    if (on) { old.TryAdd(p, v.GetValue(p)); v.SetValue(p, s.Value is string str ? Xaml.Loader.Conv(str, p.ReturnType) : s.Value); }
                    else if (old.Remove(p, out var was)) v.SetValue(p, was);
                }
        }), Binding);
    }
}

public class Setter
{
    public string Property { get; set; }
    public object Value { get; set; }
}

/// <summary>
/// VisualElement in this stub has no Behaviors collection to hold a behavior, while in
/// Xamarin.Forms adding one to Behaviors calls OnAttachedTo and removing it calls OnDetachingFrom.
/// </summary>
public abstract class Behavior<T> : BindableObject where T : BindableObject
{
    protected virtual void OnAttachedTo(T bindable) { }
    protected virtual void OnDetachingFrom(T bindable) { }
}
