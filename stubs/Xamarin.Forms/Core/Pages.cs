// Stand-in for Xamarin.Forms (headless, terminal platform): pages, navigation, list and table views, the application.
using System.Collections;
using System.Collections.Specialized;
using System.Text.Json;
using System.Windows.Input;
using Xamarin.Forms.Platform.Terminal;

namespace Xamarin.Forms;

public interface INavigation
{
    IReadOnlyList<Page> NavigationStack { get; }
    Task PushAsync(Page page);
    Task<Page> PopAsync();
    void RemovePage(Page page);
}

public class Page : VisualElement
{
    public static readonly BindableProperty TitleProperty = BindableProperty.P<string>(nameof(Title));
    public static readonly BindableProperty IsBusyProperty = BindableProperty.P<bool>(nameof(IsBusy));
    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    public ImageSource IconImageSource { get; set; }
    public Thickness Padding { get; set; }
    public IList<ToolbarItem> ToolbarItems { get; }
    internal bool _shown;
    internal int _seq;

    public event EventHandler Appearing, Disappearing;

    public Page() => ToolbarItems = new ElementList<ToolbarItem>(this);
    internal override IEnumerable<Element> Kids => ToolbarItems;

    protected virtual void OnAppearing() { }
    protected virtual void OnDisappearing() { }
    protected virtual bool OnBackButtonPressed() => false;
    public bool SendBackButtonPressed() => OnBackButtonPressed();

    internal virtual IEnumerable<Page> Shown => [];

    internal void Show(bool on)
    {
        if (_shown == on) return;
        _shown = on;
        if (on) { OnAppearing(); Appearing?.Invoke(this, EventArgs.Empty); }
        else { OnDisappearing(); Disappearing?.Invoke(this, EventArgs.Empty); }
        foreach (var p in Shown.ToList()) p?.Show(on);
    }

    internal void Swap(Page old, Page now) { if (_shown) { old?.Show(false); now?.Show(true); } }

    public Task DisplayAlert(string title, string message, string cancel) => TerminalPlatform.Alert(title, message, null, cancel);
    public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => TerminalPlatform.Alert(title, message, accept, cancel);
}

[ContentProperty("Content")]
public class ContentPage : Page
{
    View _content;
    public View Content { get => _content; set { _content = value; Adopt(value); } }
    internal override IEnumerable<Element> Kids => base.Kids.Append(_content);
}

public class NavigationPage : Page, INavigation
{
    readonly List<Page> _stack = new();
    public NavigationPage() { }
    public NavigationPage(Page root) => Push(root);
    public Color BarBackgroundColor { get; set; }
    public Color BarTextColor { get; set; }
    public Page CurrentPage => _stack.LastOrDefault();
    public IReadOnlyList<Page> NavigationStack => _stack.ToList();
    internal override IEnumerable<Element> Kids => base.Kids.Concat(_stack);
    internal override IEnumerable<Page> Shown => [CurrentPage];

    /// <summary>
    /// Empty in this stub, so the value is dropped, unlike Xamarin.Forms, where it sets the
    /// BackButtonTitle attached property on the page.
    /// </summary>
    public static void SetBackButtonTitle(BindableObject page, string value) { }

    internal static INavigation For(Element e)
    {
        for (; e != null; e = e.Parent) if (e is NavigationPage n) return n;
        return new NoNavigation();
    }

    void Push(Page p) { var old = CurrentPage; _stack.Add(p); p.Parent = this; TerminalPlatform.Parking(p); Swap(old, p); }

    /// <summary>
    /// Pushes at once and returns a finished task with no transition, whereas Xamarin.Forms
    /// animates the push by default and completes the task after the transition.
    /// </summary>
    public Task PushAsync(Page page) { Push(page); return Task.CompletedTask; }

    public Task<Page> PopAsync()
    {
        if (_stack.Count < 2) return Task.FromResult<Page>(null);
        var p = CurrentPage;
        _stack.RemoveAt(_stack.Count - 1);
        Swap(p, CurrentPage);
        return Task.FromResult(p);
    }

    public void RemovePage(Page page)
    {
        if (page == CurrentPage) { if (_stack.Count < 2) throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page."); PopAsync(); }
        else _stack.Remove(page);
    }

    protected override bool OnBackButtonPressed()
    {
        if (CurrentPage?.SendBackButtonPressed() == true) return true;
        if (_stack.Count > 1) { PopAsync(); return true; }
        return false;
    }

    class NoNavigation : INavigation
    {
        public IReadOnlyList<Page> NavigationStack => [];
        public Task PushAsync(Page page) => throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        public Task<Page> PopAsync() => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        public void RemovePage(Page page) => throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
    }
}

[ContentProperty("Children")]
public abstract class MultiPage<T> : Page where T : Page
{
    T _current;
    protected MultiPage() => Children = new ElementList<T>(this, (p, add) =>
    {
        if (add && _current == null) CurrentPage = p;
        else if (!add && p == _current) CurrentPage = Children.FirstOrDefault();
    });
    public IList<T> Children { get; }
    public T CurrentPage { get => _current; set { var old = _current; _current = value; Swap(old, value); } }
    internal override IEnumerable<Element> Kids => base.Kids.Concat(Children);
    internal override IEnumerable<Page> Shown => [_current];
    protected override bool OnBackButtonPressed() => _current?.SendBackButtonPressed() ?? false;
}

public class TabbedPage : MultiPage<Page> { }

public class MasterDetailPage : Page
{
    Page _master, _detail;
    public Page Master { get => _master; set { var o = _master; _master = value; Adopt(value); Swap(o, value); } }
    public Page Detail { get => _detail; set { var o = _detail; _detail = value; Adopt(value); Swap(o, value); } }
    public bool IsPresented { get; set; }
    internal override IEnumerable<Element> Kids => base.Kids.Append(_master).Append(_detail);
    internal override IEnumerable<Page> Shown => [_master, _detail];
    protected override bool OnBackButtonPressed()
    {
        if (IsPresented) { IsPresented = false; return true; }
        return _detail?.SendBackButtonPressed() ?? false;
    }
}

public class MenuItem : Element
{
    public static readonly BindableProperty TextProperty = BindableProperty.P<string>(nameof(Text));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.P<object>(nameof(CommandParameter));
    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public ICommand Command { get; set; }
    public bool IsDestructive { get; set; }
    public bool IsEnabled { get; set; } = true;
    public ImageSource IconImageSource { get; set; }
    public event EventHandler Clicked;
    internal void Click() { Clicked?.Invoke(this, EventArgs.Empty); if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter); }
}

public class ToolbarItem : MenuItem
{
    public static readonly BindableProperty NameProperty = BindableProperty.P<string>(nameof(Name));
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public ToolbarItemOrder Order { get; set; }
    public int Priority { get; set; }
}

public class Cell : Element
{
    public IList<MenuItem> ContextActions { get; }
    public bool IsEnabled { get; set; } = true;
    public event EventHandler Tapped;
    public Cell() => ContextActions = new ElementList<MenuItem>(this);
    internal override IEnumerable<Element> Kids => ContextActions;
    internal void Tap() => Tapped?.Invoke(this, EventArgs.Empty);
}

[ContentProperty("View")]
public class ViewCell : Cell
{
    View _view;
    public View View { get => _view; set { _view = value; Adopt(value); } }
    internal override IEnumerable<Element> Kids => base.Kids.Append(_view);
}

public class TextCell : Cell
{
    public string Text { get; set; }
    public string Detail { get; set; }
}

public class DataTemplate
{
    readonly Func<object> _make;
    public DataTemplate() { }
    public DataTemplate(Func<object> loadTemplate) => _make = loadTemplate;
    public DataTemplate(Type type) => _make = () => Activator.CreateInstance(type);
    public object CreateContent() => _make?.Invoke();
}

public class ItemsView<TVisual> : View where TVisual : BindableObject
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.P<IEnumerable>(nameof(ItemsSource), null, BindingMode.OneWay, (b, o, n) => ((ItemsView<TVisual>)b).Source(o, n));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.P<DataTemplate>(nameof(ItemTemplate), null, BindingMode.OneWay, (b, o, n) => { var v = (ItemsView<TVisual>)b; v.Cells.Clear(); v.Build(); });
    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    internal readonly List<TVisual> Cells = new();
    internal override IEnumerable<Element> Kids => base.Kids.Concat(Cells.OfType<Element>());

    void Source(object o, object n)
    {
        if (o is INotifyCollectionChanged oc) oc.CollectionChanged -= Changed;
        if (n is INotifyCollectionChanged nc) nc.CollectionChanged += Changed;
        Build();
    }

    void Changed(object s, NotifyCollectionChangedEventArgs e) => Device.BeginInvokeOnMainThread(Build);

    void Build()
    {
        var old = Cells.ToList();
        Cells.Clear();
        foreach (var i in ItemsSource?.Cast<object>().ToList() ?? [])
        {
            var c = old.FirstOrDefault(o => ReferenceEquals(o.BindingContext, i));
            if (!old.Remove(c))
            {
                c = (TVisual)(ItemTemplate?.CreateContent() ?? new TextCell { Text = i?.ToString() });
                c.BindingContext = i;
                if (c is Element e) e.Parent = this;
            }
            Cells.Add(c);
        }
        foreach (var c in old) if (c is Element e) e.Parent = null;
    }
}

public class ListView : ItemsView<Cell>
{
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.P<object>(nameof(SelectedItem), null, BindingMode.OneWayToSource,
        (b, o, n) => { var l = (ListView)b; l.ItemSelected?.Invoke(l, new SelectedItemChangedEventArgs(n, l.IndexOf(n))); });
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.P<bool>(nameof(IsRefreshing), false, BindingMode.TwoWay);
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
    public ListViewSelectionMode SelectionMode { get; set; } = ListViewSelectionMode.Single;
    public SeparatorVisibility SeparatorVisibility { get; set; }
    public bool HasUnevenRows { get; set; }
    public bool IsPullToRefreshEnabled { get; set; }
    public ICommand RefreshCommand { get; set; }
    object _header, _footer;
    public object Header { get => _header; set { _header = value; Adopt(value as Element); } }
    public object Footer { get => _footer; set { _footer = value; Adopt(value as Element); } }
    public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
    public event EventHandler<ItemTappedEventArgs> ItemTapped;
    internal override IEnumerable<Element> Kids => base.Kids.Append(_header as Element).Append(_footer as Element);

    int IndexOf(object item) => item == null ? -1 : Cells.FindIndex(c => Equals(c.BindingContext, item));

    internal void TapRow(int i)
    {
        var c = Cells[i];
        c.Tap();
        if (SelectionMode != ListViewSelectionMode.None) SelectedItem = c.BindingContext;
        ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, c.BindingContext, i));
    }

    internal void Pull()
    {
        // Sets IsRefreshing and runs RefreshCommand but raises no Refreshing event and ignores
        // IsPullToRefreshEnabled; the Xamarin.Forms ListView raises Refreshing on a pull and
        // allows the pull only when pull-to-refresh is enabled.
        IsRefreshing = true;
        if (RefreshCommand?.CanExecute(null) == true) RefreshCommand.Execute(null);
    }
}

public class TableView : View
{
    TableRoot _root = new();
    public TableRoot Root { get => _root; set { _root = value; } }
    public TableIntent Intent { get; set; }
    public bool HasUnevenRows { get; set; }
    internal IEnumerable<Cell> AllCells => _root.SelectMany(s => s).Select(c => { if (c.Parent != this) c.Parent = this; return c; });
    internal override IEnumerable<Element> Kids => base.Kids.Concat(AllCells);
}

public class TableSectionBase<T> : List<T>
{
    public TableSectionBase() { }
    public TableSectionBase(string title) => Title = title;
    public string Title { get; set; }
}

public sealed class TableRoot : TableSectionBase<TableSection> { public TableRoot() { } public TableRoot(string title) : base(title) { } }
public sealed class TableSection : TableSectionBase<Cell> { public TableSection() { } public TableSection(string title) : base(title) { } }

/// <summary>
/// A plain string-keyed dictionary with no MergedDictionaries, no Source and no implicit styles,
/// all of which the Xamarin.Forms ResourceDictionary supports.
/// </summary>
public class ResourceDictionary : Dictionary<string, object> { }

public class Application : Element
{
    static Application _current;
    Page _main;
    public static Application Current { get => _current; set => _current = value; }
    public IDictionary<string, object> Properties { get; }
    public ResourceDictionary Resources { get; set; } = new();

    public Application()
    {
        _current = this;
        Properties = LoadProperties();
    }

    public Page MainPage
    {
        get => _main;
        set
        {
            var old = _main;
            _main = value;
            Adopt(value);
            Device.BeginInvokeOnMainThread(() => { old?.Show(false); value?.Show(true); });
        }
    }

    internal override IEnumerable<Element> Kids => [_main];

    protected virtual void OnStart() { }
    protected virtual void OnSleep() { }
    protected virtual void OnResume() { }
    protected internal virtual void OnAppLinkRequestReceived(Uri uri) { }
    internal void Start() => OnStart();

    internal static string PropertiesFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".melbenia", "properties.json");

    static Dictionary<string, object> LoadProperties()
    {
        var d = new Dictionary<string, object>();
        if (File.Exists(PropertiesFile))
            foreach (var (k, v) in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(PropertiesFile)))
                d[k] = v.ValueKind switch
                {
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Number => v.TryGetInt32(out var i) ? i : v.TryGetInt64(out var l) ? (object)l : v.GetDouble(),
                    JsonValueKind.String => v.GetString(),
                    _ => null
                };
        return d;
    }

    /// <summary>
    /// Synchronous and internal in this stub, writing to a JSON file in the user's profile;
    /// Xamarin.Forms offers the public SavePropertiesAsync instead and also saves Properties when
    /// the app goes to sleep.
    /// </summary>
    internal void SaveProperties()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PropertiesFile));
        lock (Properties) File.WriteAllText(PropertiesFile, JsonSerializer.Serialize(Properties.ToDictionary(p => p.Key, p => p.Value)));
    }
}
