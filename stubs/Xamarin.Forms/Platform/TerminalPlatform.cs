// Stand-in for Xamarin.Forms (headless, terminal platform): the phone's screen and touch as text and typed commands.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using FFImageLoading.Forms;

namespace Xamarin.Forms.Platform.Terminal;

public class TerminalPlatform : IDisposable
{
    static TerminalPlatform _current;
    static int _global;
    readonly BlockingCollection<Action> _q = new();
    readonly Thread _ui;
    readonly List<(string Text, Func<string, string> Answer)> _prompts = new();
    readonly StringBuilder _out = new();
    int _pending, _ops;
    long _stamp;
    bool _quit;
    Dictionary<string, Element> _ids = new();
    Page _parkedOn;
    Type _parkedBy;

    sealed class Context(TerminalPlatform p) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => p.Enqueue(() => d(state));
        public override void OperationStarted() { Interlocked.Increment(ref p._ops); Interlocked.Increment(ref p._stamp); }
        public override void OperationCompleted() { if (p._parkedBy != null && AsyncVoid() == p._parkedBy) p._parkedBy = null; Interlocked.Decrement(ref p._ops); Interlocked.Increment(ref p._stamp); }
        public override SynchronizationContext CreateCopy() => this;
    }

    // The task scheduler of each action: what it queues (ContinueWith, StartNew) runs on the thread pool, as on the phone, and is pending until it ends.
    sealed class Tasks(TerminalPlatform p) : TaskScheduler
    {
        protected override void QueueTask(Task t)
        {
            Interlocked.Increment(ref p._pending);
            ThreadPool.UnsafeQueueUserWorkItem(_ => { try { TryExecuteTask(t); } finally { Interlocked.Increment(ref p._stamp); Interlocked.Decrement(ref p._pending); } }, null);
        }
        protected override bool TryExecuteTaskInline(Task t, bool queued) => TryExecuteTask(t);
        protected override IEnumerable<Task> GetScheduledTasks() => [];
    }

    public TerminalPlatform()
    {
        _current = this;
        _ui = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            var tasks = new Tasks(this);
            foreach (var a in _q.GetConsumingEnumerable())
            {
                // An exception from a queued action is printed, and the loop goes on to the next
                // action. On a phone, an unhandled exception on the UI thread ends the app.
                try { var t = new Task(a); t.RunSynchronously(tasks); t.GetAwaiter().GetResult(); }
                catch (Exception x)
                {
                    var e = x is System.Reflection.TargetInvocationException or AggregateException ? x.GetBaseException() : x;
                    var m = new StackTrace(e).GetFrames().Select(f => f.GetMethod()).FirstOrDefault(m => m?.DeclaringType?.Namespace?.StartsWith("System") == false);
                    Print($"error: {e.GetType().Name}: {e.Message}" + (m == null ? "" : $" (in {m.DeclaringType.Name}.{m.Name})"));
                }
                Interlocked.Increment(ref _stamp);
                Interlocked.Decrement(ref _pending);
            }
        }) { IsBackground = true, Name = "UI" };
        _ui.Start();
    }

    void Enqueue(Action a)
    {
        Interlocked.Increment(ref _pending);
        Interlocked.Increment(ref _stamp);
        _q.Add(a);
    }

    // An async void handler that pushed a page and awaits its closing waits for the user, as one awaiting an alert does.
    internal static void Parking(Page p) { if (_current is { } t) (t._parkedOn, t._parkedBy) = (p, AsyncVoid()); }

    static Type AsyncVoid() => new StackTrace().GetFrames().Select(f => f.GetMethod()?.DeclaringType)
        .FirstOrDefault(t => t?.GetField("<>t__builder")?.FieldType == typeof(System.Runtime.CompilerServices.AsyncVoidMethodBuilder));

    internal static void Post(Action a)
    {
        var p = _current;
        if (p == null || p._q.IsAddingCompleted) a(); else p.Enqueue(a);
    }

    public static void Print(string message)
    {
        var p = _current;
        if (p == null) Console.WriteLine(message);
        else lock (p._out) p._out.AppendLine(message);
    }

    public string Load(Func<Application> createApp)
    {
        Enqueue(() => createApp().Start());
        return Finish();
    }

    public string Execute(string command)
    {
        Enqueue(() => Do(command.Trim()));
        return Finish();
    }

    public void Dispose()
    {
        _q.CompleteAdding();
        if (_current == this) _current = null;
    }

    public static void Run(Func<Application> createApp, TextReader input, TextWriter output)
    {
        using var p = new TerminalPlatform();
        output.WriteLine(p.Load(createApp));
        bool echo = input != Console.In || Console.IsInputRedirected;
        for (string line; !p._quit && (line = input.ReadLine()) != null;)
        {
            if (line.Trim() == "") continue;
            if (echo) output.WriteLine("> " + line);
            output.WriteLine(p.Execute(line));
            output.Flush();
        }
    }

    string Finish()
    {
        var sw = Stopwatch.StartNew();
        long seen = -1, quiet = 0;
        string late = null;
        while (true)
        {
            int ops = Volatile.Read(ref _ops);
            bool idle = Volatile.Read(ref _pending) == 0 && (ops <= 0 || Prompt != null || ops == 1 && _parkedBy != null && _parkedOn._shown);
            long st = Interlocked.Read(ref _stamp);
            if (!idle || st != seen) { seen = st; quiet = sw.ElapsedMilliseconds; }
            else if (sw.ElapsedMilliseconds - quiet >= 200) break;
            if (sw.ElapsedMilliseconds > 60000) { late = "(the app did not settle within 60 s; the screen may be incomplete)\n"; break; }
            Thread.Sleep(10);
        }
        // Properties are saved here after every command has settled. Xamarin.Forms saves them by
        // itself only when the app goes to sleep or when SavePropertiesAsync is called.
        try { Application.Current?.SaveProperties(); } catch (Exception e) { Print("error saving properties: " + e.Message); }
        string msgs;
        lock (_out) { msgs = _out.ToString(); _out.Clear(); }
        return msgs + late + Render();
    }

    (string Text, Func<string, string> Answer)? Prompt { get { lock (_prompts) return _prompts.Count > 0 ? _prompts[0] : null; } }

    static Task<T> Open<T>(string text, Func<string, TaskCompletionSource<T>, string> answer, T none)
    {
        var p = _current;
        if (p == null) return Task.FromResult(none);
        var tcs = new TaskCompletionSource<T>();
        lock (p._prompts) p._prompts.Add((text, a => answer(a, tcs)));
        Interlocked.Increment(ref p._stamp);
        return tcs.Task;
    }

    internal static Task<bool> Alert(string title, string message, string accept, string cancel) =>
        Open($"--- alert: {title} ---\n{message}\nanswer: {(accept == null ? "" : accept + " | ")}{cancel}", (a, t) =>
        {
            if (a == null || a.Equals(cancel, StringComparison.OrdinalIgnoreCase)) t.SetResult(false);
            else if (a.Equals(accept, StringComparison.OrdinalIgnoreCase)) t.SetResult(true);
            else return $"no choice \"{a}\" in the alert";
            return null;
        }, false);

    internal static Task<T> AskFile<T>(string what, Func<string, T> make) where T : class =>
        Open($"--- {what}: answer PATH, or answer with nothing to cancel ---", (a, t) =>
        {
            if (string.IsNullOrEmpty(a)) t.SetResult(null);
            else if (File.Exists(a)) t.SetResult(make(Path.GetFullPath(a)));
            else return "no such file: " + a;
            return null;
        }, (T)null);

    // The dialog a phone opens when the app focuses a picker or a date picker.
    internal static void Choose(VisualElement v) =>
        Open(v is Picker p ? $"--- choose{(string.IsNullOrEmpty(p.Title) ? "" : " " + p.Title)}: answer N or TEXT of {string.Join(" ", p.Items.Select((s, i) => $"{i + 1}) {s}"))}, or answer with nothing to cancel ---"
            : "--- choose a date: answer yyyy-MM-dd, or answer with nothing to cancel ---", (a, t) =>
        {
            if (!string.IsNullOrEmpty(a) && (v is Picker pk ? !Pick(pk, a) : !Date((DatePicker)v, a))) return "not a choice: " + a;
            v.Unfocus();
            t.SetResult(true);
            return null;
        }, false);

    static bool Pick(Picker p, string a)
    {
        int i = p.Items.ToList().FindIndex(s => string.Equals(s, a, StringComparison.OrdinalIgnoreCase));
        if (i < 0 && int.TryParse(a, out var n)) i = n - 1;
        if (i < 0 || i >= p.Items.Count) return false;
        p.SelectedIndex = i;
        return true;
    }

    static bool Date(DatePicker d, string a)
    {
        if (!DateTime.TryParseExact(a, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var date)) return false;
        d.Date = date;
        return true;
    }

    void Do(string line)
    {
        var w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var cmd = w.Length > 0 ? w[0].ToLowerInvariant() : "show";
        var rest = w.Length > 1 ? w[1] : "";
        var app = Application.Current;
        var prompt = Prompt;
        if (cmd is "show") return;
        if (cmd is "quit") { _quit = true; Print("bye"); return; }
        if (cmd is "answer" or "back" && prompt is { } pr)
        {
            if (pr.Answer(cmd == "back" ? null : Unquote(rest)) is { } err) { Print(err); return; }
            lock (_prompts) _prompts.RemoveAt(0);
            return;
        }
        if (cmd is "answer") { Print("nothing to answer"); return; }
        if (cmd is "link") { app.OnAppLinkRequestReceived(new Uri(rest)); return; }
        if (prompt != null) { Print("an alert is open: answer it first"); return; }
        Render();
        var a = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var id = a.Length > 0 ? a[0] : "";
        var arg = Unquote(a.Length > 1 ? a[1] : "");
        var e = _ids.GetValueOrDefault(id);
        MasterDetailPage md = null;
        TabbedPage multi = null;
        for (var p = app?.MainPage; p != null;)
            p = p switch { NavigationPage n => n.CurrentPage, MasterDetailPage m => (md = m).IsPresented ? m.Master : m.Detail, TabbedPage t => (multi = t).CurrentPage, _ => null };
        int.TryParse(arg, out var num);
        if (cmd is "tap" or "type" or "pick" or "toggle" or "date" or "row" && e is VisualElement { IsEnabled: false } or MenuItem { IsEnabled: false } or InputView { IsReadOnly: true }) { Print(id + " is disabled"); return; }
        switch (cmd)
        {
            case "tap":
                if (e is Button b) b.Click();
                else if (e is MenuItem mi) mi.Click();
                else if (e is InputView iv0) { iv0.Focus(); iv0.Unfocus(); }
                else if (e is ListView { IsPullToRefreshEnabled: true } lv) lv.Pull();
                else if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps) taps.ForEach(t => t.Tap(v));
                else Unknown(cmd, id, e);
                break;
            case "type":
                // The whole text is set in one assignment, so Text changes once. A user typing on
                // a phone changes Text once per keystroke.
                if (e is InputView iv) { iv.Focus(); iv.Text = arg; iv.Unfocus(); }
                else Unknown(cmd, id, e);
                break;
            case "pick":
            case "date":
                if (e is Picker or DatePicker)
                {
                    var v = (VisualElement)e;
                    v.Focusing(true);
                    if (!(e is Picker pk ? Pick(pk, arg) : Date((DatePicker)e, arg))) Print(e is Picker ? $"no item {arg} in {id}" : "date must be yyyy-MM-dd");
                    v.Unfocus();
                }
                else Unknown(cmd, id, e);
                break;
            case "toggle":
                if (e is Switch sw) sw.IsToggled = !sw.IsToggled;
                else Unknown(cmd, id, e);
                break;
            case "row":
                var row = int.TryParse(a.Length > 1 ? a[1] : "", out var r) ? r - 1 : -1;
                if (e is ListView l && row >= 0 && row < l.Cells.Count) l.TapRow(row);
                else if (e is TableView tv && tv.AllCells.ElementAtOrDefault(row) is { } cell) cell.Tap();
                else if (e is ListView or TableView) Print($"no row {row + 1} in {id}");
                else Unknown(cmd, id, e);
                break;
            case "menu":
                if (md != null) md.IsPresented = true; else Print("there is no menu on this screen");
                break;
            case "tab":
                if (multi is { } tp && int.TryParse(rest, out var k) && k >= 1 && k <= tp.Children.Count) tp.CurrentPage = tp.Children[k - 1];
                else Print(multi == null ? "there are no tabs on this screen" : "no tab " + rest);
                break;
            case "back":
                if (app?.MainPage?.SendBackButtonPressed() != true) Print("back: nothing to go back to (the app would close)");
                break;
            case "web":
                var wv = _ids.Values.OfType<WebView>().FirstOrDefault();
                var wa = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                var msg = wv == null ? "there is no web page on this screen"
                    : id == "type" && wa.Length > 0 ? wv.Type(wa[0], Unquote(wa.Length > 1 ? wa[1] : ""))
                    : id == "tap" && wa.Length > 0 ? wv.Tap(arg) : "use: web type NAME TEXT, or web tap NAME";
                if (msg != null) Print(msg);
                break;
            default:
                Print($"unknown command: {cmd} (commands: tap, type, pick, toggle, date, row, menu, tab, back, answer, web type, web tap, link, show, quit)");
                break;
        }
    }

    void Unknown(string cmd, string id, Element e) => Print(e == null ? $"no element {id} on this screen" : $"cannot {cmd} {id}");

    static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : s;

    string Id(Element e)
    {
        if (e._name != null) return e._name;
        if (e._num == 0)
        {
            var p = e.Parent;
            while (p != null && p is not Page) p = p.Parent;
            e._num = p is Page pg ? ++pg._seq : ++_global;
        }
        return e._num.ToString();
    }

    string Render()
    {
        var sb = new StringBuilder();
        var ids = new Dictionary<string, Element>(StringComparer.OrdinalIgnoreCase);
        string rowId = null;
        int rowK = 0;
        void Line(Element e, bool vis, string ind, string text)
        {
            if (text == null) return;
            var id = rowId != null ? rowId + "." + ++rowK : Id(e);
            if (!vis) return;
            ids.TryAdd(id, e);
            sb.Append(ind).Append('[').Append(id).Append("] ").AppendLine(text);
        }
        void Walk(Element e, bool vis, string ind, bool row)
        {
            if (e == null) return;
            if (e is VisualElement ve) vis &= ve.IsVisible;
            var text = e switch
            {
                Label l when !row => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text is { Length: > 0 } t ? t : null,
                Button b => $"<{b.Text}>" + (b.IsEnabled ? "" : " (disabled)"),
                InputView i => $"= \"{(i is Entry { IsPassword: true } ? new string('*', i.Text?.Length ?? 0) : i.Text)}\"" + (string.IsNullOrEmpty(i.Placeholder) ? "" : $" ({i.Placeholder})"),
                Picker p => $"picker{(string.IsNullOrEmpty(p.Title) ? "" : " " + p.Title)}: \"{(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")}\" | " + string.Join(" ", p.Items.Select((s, i) => $"{i + 1}) {s}")),
                Switch s => "switch: " + (s.IsToggled ? "on" : "off"),
                DatePicker d => "date: " + d.Date.ToString("yyyy-MM-dd"),
                ActivityIndicator a => a.IsRunning ? "(loading...)" : null,
                CachedImage c => "image: " + c.Source,
                ListView lv => "list:" + (lv.Cells.Count == 0 ? " (no rows)" : "") + (lv.IsPullToRefreshEnabled ? " (tap to refresh)" : "") + (lv.IsRefreshing ? " (refreshing...)" : ""),
                TableView => "table:",
                WebView wv => string.Join("\n" + ind, wv.Lines()),
                _ => null
            };
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) text = (text ?? "") + " (tap)";
            Line(e, vis, ind, text);
            switch (e)
            {
                case ListView l:
                    Walk(l.Header as Element, vis, ind, false);
                    for (int i = 0; i < l.Cells.Count; i++) Row(l.Cells[i], i, vis, ind);
                    Walk(l.Footer as Element, vis, ind, false);
                    break;
                case TableView t:
                    int n = 0;
                    _ = t.AllCells.Count();
                    foreach (var s in t.Root)
                    {
                        if (vis && !string.IsNullOrEmpty(s.Title)) sb.Append(ind).Append("  ").AppendLine(s.Title);
                        foreach (var c in s) Row(c, n++, vis, ind);
                    }
                    break;
                case Grid g:
                    foreach (var c in g.Children.OrderBy(c => c.GetValue(Grid.RowProperty)).ThenBy(c => c.GetValue(Grid.ColumnProperty))) Walk(c, vis, ind, row);
                    break;
                case Layout<View> ly:
                    foreach (var c in ly.Children.ToList()) Walk(c, vis, ind, row);
                    break;
                case ContentView cv: Walk(cv.Content, vis, ind, row); break;
                case ScrollView sv: Walk(sv.Content, vis, ind, row); break;
                case ContentPage cp: Walk(cp.Content, vis, ind, row); break;
            }
        }
        void Row(Cell c, int i, bool vis, string ind)
        {
            var texts = new List<string>();
            void Texts(Element e)
            {
                if (e is VisualElement { IsVisible: false }) return;
                if (e is Label l && (l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text) is { Length: > 0 } t) texts.Add(t);
                foreach (var k in e switch { Layout<View> ly => ly.Children.Cast<Element>(), ContentView cv => [cv.Content], ScrollView sv => [sv.Content], _ => [] }) if (k != null) Texts(k);
            }
            if (c is ViewCell { View: { } vw }) Texts(vw);
            if (c is TextCell tc) texts.AddRange(new[] { tc.Text, tc.Detail }.Where(s => !string.IsNullOrEmpty(s)));
            if (vis) sb.Append(ind).Append("  ").Append(i + 1).Append(". ").AppendLine(string.Join(" | ", texts));
            (rowId, rowK) = (Id((Element)c.Parent) + "." + (i + 1), 0);
            if (c is ViewCell vc) Walk(vc.View, vis, ind + "     ", true);
            foreach (var m in c.ContextActions) Line(m, vis, ind + "     ", $"<{m.Text}> (action)");
            rowId = null;
        }

        var page = Application.Current?.MainPage;
        for (var p = page; p != null;)
        {
            if (p is NavigationPage n) p = n.CurrentPage;
            else if (p is MasterDetailPage m) p = m.IsPresented ? m.Master : m.Detail;
            else
            {
                sb.Append("== ").Append(p.Title).Append(" ==").Append(p.IsBusy ? " (busy)" : "").AppendLine(page is MasterDetailPage md ? md.IsPresented ? " (menu open)" : " (menu)" : "");
                foreach (var t in p.ToolbarItems) Line(t, true, "", $"<{t.Text ?? t.Name}> (toolbar)");
                if (p is TabbedPage tp)
                {
                    sb.Append("tabs:").AppendJoin(" |", tp.Children.Select((c, i) => $" {i + 1} {c.Title}{(c == tp.CurrentPage ? " [current]" : "")}")).AppendLine();
                    p = tp.CurrentPage;
                    if (p != null) foreach (var t in p.ToolbarItems) Line(t, true, "", $"<{t.Text ?? t.Name}> (toolbar)");
                }
                if (p != null) Walk(p, true, "", false);
                break;
            }
        }
        if (page == null) sb.AppendLine("(no page)");
        if (Prompt is { } pr) sb.AppendLine(pr.Text);
        _ids = ids;
        return sb.ToString();
    }
}
