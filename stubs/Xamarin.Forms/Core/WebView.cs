// Stand-in for Xamarin.Forms (headless, terminal platform): the web view, a plain browser made of AngleSharp and AngleSharp.Js.
using System.Globalization;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Io;
using AngleSharp.Js;

namespace Xamarin.Forms;

/// <summary>
/// In Xamarin.Forms, WebViewSource is an abstract BindableObject. Here it is a plain concrete
/// class, and UrlWebViewSource.Url is an ordinary property rather than a bindable one.
/// </summary>
public class WebViewSource
{
    /// <summary>
    /// Xamarin.Forms can also turn a Uri into a UrlWebViewSource implicitly, but this stub converts
    /// only a string.
    /// </summary>
    public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
}

public class UrlWebViewSource : WebViewSource { public string Url { get; set; } }

public enum WebNavigationEvent { Back = 1, Forward, NewPage, Refresh }
public enum WebNavigationResult { Success = 1, Cancel, Timeout, Failure }

public class WebNavigationEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : EventArgs
{
    public WebNavigationEvent NavigationEvent => navigationEvent;
    public WebViewSource Source => source;
    public string Url => url;
}

public class WebNavigatingEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : WebNavigationEventArgs(navigationEvent, source, url)
{
    public bool Cancel { get; set; }
}

public class WebNavigatedEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url, WebNavigationResult result) : WebNavigationEventArgs(navigationEvent, source, url)
{
    public WebNavigationResult Result => result;
}

public class WebView : View
{
    static IBrowsingContext _browser;
    static IBrowsingContext Browser => _browser ??= BrowsingContext.New(Configuration.Default
        .WithDefaultLoader(new LoaderOptions { IsResourceLoadingEnabled = true }).WithDefaultCookies().WithCss().WithJs());

    public static readonly BindableProperty SourceProperty = BindableProperty.P<WebViewSource>(nameof(Source), null, BindingMode.OneWay,
        (b, o, n) => { if (n is UrlWebViewSource { Url: { } u }) Device.BeginInvokeOnMainThread(() => ((WebView)b).Go(u, c => c.OpenAsync(u))); });
    public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public event EventHandler<WebNavigatingEventArgs> Navigating;
    public event EventHandler<WebNavigatedEventArgs> Navigated;
    internal IDocument Document;
    internal string Url;
    bool _loading;

    public WebView()
    {
        // The phone's renderer hands the page a JavaScript evaluator through this property (Melbenia's WebViewJS).
        var p = GetType().GetProperty("EvaluateJavascript");
        if (p?.PropertyType == typeof(Func<string, Task<string>>) && p.CanWrite) p.SetValue(this, new Func<string, Task<string>>(EvaluateJavaScriptAsync));
    }

    public Task<string> EvaluateJavaScriptAsync(string script)
    {
        object r;
        try { r = Document?.ExecuteScript(script); } catch { r = null; }
        return Task.FromResult(r switch
        {
            null => null,
            bool b => b ? "true" : "false",
            double d => d.ToString(CultureInfo.InvariantCulture),
            _ => r.ToString() is "undefined" or "null" ? null : r.ToString()
        });
    }

    async void Go(string url, Func<IBrowsingContext, Task<IDocument>> load)
    {
        var a = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, Source, url);
        Navigating?.Invoke(this, a);
        if (a.Cancel) return;
        _loading = true;
        Url = url;
        var r = WebNavigationResult.Success;
        try
        {
            Document = await Task.Run(() => load(Browser));
            Url = Document.Url;
        }
        catch { r = WebNavigationResult.Failure; }
        _loading = false;
        Navigated?.Invoke(this, new WebNavigatedEventArgs(WebNavigationEvent.NewPage, Source, Url, r));
    }

    IElement Find(string name, string selector)
    {
        bool Is(string s) => string.Equals(s?.Trim(), name, StringComparison.OrdinalIgnoreCase);
        return Document?.QuerySelectorAll(selector).FirstOrDefault(e => Is(e.GetAttribute("name")) || Is(e.Id) || Is(e.GetAttribute("value")) || Is(e.TextContent));
    }

    internal string Type(string name, string text)
    {
        switch (Find(name, "input,textarea,select"))
        {
            case IHtmlInputElement i: i.Value = text; break;
            case IHtmlTextAreaElement t: t.Value = text; break;
            case IHtmlSelectElement s: s.Value = s.Options.FirstOrDefault(o => o.Value == text || o.Text.Trim() == text)?.Value ?? text; break;
            default: return $"no input {name} on the page";
        }
        return null;
    }

    internal string Tap(string name)
    {
        var e = Find(name, "a,button,input");
        if (e == null) return $"no button or link {name} on the page";
        if (e is IHtmlInputElement { Type: "checkbox" or "radio" } c) { c.IsChecked = c.Type == "radio" || !c.IsChecked; return null; }
        if (!e.Dispatch(new AngleSharp.Dom.Events.Event("click", true, true))) return null;
        if (e is IHtmlAnchorElement { Href: { Length: > 0 } href } && !href.StartsWith("javascript:"))
            Go(href, b => b.OpenAsync(href));
        else if ((e is IHtmlButtonElement { Type: "submit" } b ? b.Form : e is IHtmlInputElement { Type: "submit" or "image" } i ? i.Form : null) is { } f)
        {
            var req = f.GetSubmission((IHtmlElement)e);
            if (req != null) Go(req.Target.Href, b => b.OpenAsync(req, CancellationToken.None));
        }
        return null;
    }

    static readonly HashSet<string> Block = ["p", "div", "br", "li", "tr", "td", "th", "h1", "h2", "h3", "h4", "h5", "h6", "form", "table", "ul", "ol", "section", "header", "footer", "label", "span", "dt", "dd"];
    static readonly HashSet<string> Skip = ["SCRIPT", "STYLE", "NOSCRIPT", "A", "BUTTON", "SELECT", "OPTION", "TEXTAREA", "TITLE", "HEAD"];

    internal IEnumerable<string> Lines()
    {
        yield return "web: " + (Url ?? (Source as UrlWebViewSource)?.Url) + (_loading ? " (loading...)" : "");
        if (_loading || Document == null) yield break;
        if (Document.ContentType?.Contains("html") != true) { yield return "  (" + Document.ContentType + ")"; yield break; }
        var text = "";
        foreach (var n in Document.Body?.Descendants() ?? [])
        {
            string line = null;
            if (n.GetAncestors().Prepend(n).OfType<IElement>().Any(e => e.HasAttribute("hidden") || (e.GetAttribute("style") ?? "").Replace(" ", "").Contains("display:none"))) continue;
            if (n is IText t) { if (!t.GetAncestors().Any(a => a is IElement { TagName: var tn } && Skip.Contains(tn))) text += t.Data; continue; }
            if (n is not IElement e) continue;
            line = e switch
            {
                IHtmlInputElement { Type: "hidden" } => null,
                IHtmlInputElement { Type: "submit" or "button" or "image" or "reset" } i => $"<{i.Value}>",
                IHtmlInputElement { Type: "checkbox" or "radio" } i => $"[{(i.IsChecked ? "x" : " ")}] {i.Name}",
                IHtmlInputElement i => $"input {i.Name ?? i.Id} = \"{i.Value}\"",
                IHtmlTextAreaElement i => $"input {i.Name ?? i.Id} = \"{i.Value}\"",
                IHtmlSelectElement sl => $"select {sl.Name ?? sl.Id} = \"{sl.SelectedOptions.FirstOrDefault()?.Text}\" ({string.Join(", ", sl.Options.Select(o => o.Text.Trim()))})",
                IHtmlButtonElement b => $"<{b.TextContent.Trim()}>",
                IHtmlAnchorElement { Href: { Length: > 0 } } a => $"link: {a.TextContent.Trim()}",
                _ => Block.Contains(e.LocalName) ? "" : null
            };
            if (line == null) continue;
            var s = string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            text = "";
            if (s != "") yield return "  " + s;
            if (line != "") yield return "  " + line;
        }
        var rest = string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        if (rest != "") yield return "  " + rest;
    }
}
