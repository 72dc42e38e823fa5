// Stand-in for Android.Webkit: a headless WebView that fetches pages with HttpClient (through the device's proxy), reports them to its WebViewClient and calls its JavaScript interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool SaveFormData { get; set; } = true;
        public bool AllowContentAccess { get; set; } = true;
        public bool AllowFileAccess { get; set; } = true;
        public bool AllowFileAccessFromFileURLs { get; set; }
        public int MinimumFontSize { get; set; } = 8;
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 10; CyvoMex Device) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/83.0 Mobile Safari/537.36";
        public bool SupportZoom { get; private set; } = true;
        public void SetSupportZoom(bool support) { SupportZoom = support; }
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
    }

    sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url, string method) { Url = Android.Net.Uri.Parse(url); Method = method; }
        public Android.Net.Uri Url { get; }
        public string Method { get; }
    }

    public enum ClientError { Unknown = -1, Connect = -6, Timeout = -8 }

    public class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError(ClientError code, string description) { ErrorCode = code; Description = description; }
        public ClientError ErrorCode { get; }
        public string Description { get; }
        public override string ToString() => ErrorCode + ": " + Description;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnLoadResource(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnReceivedTitle(WebView view, string title) { }
    }

    public class DownloadEventArgs : EventArgs
    {
        public DownloadEventArgs(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            Url = url; UserAgent = userAgent; ContentDisposition = contentDisposition; Mimetype = mimetype; ContentLength = contentLength;
        }
        public string Url { get; }
        public string UserAgent { get; }
        public string ContentDisposition { get; }
        public string Mimetype { get; }
        public long ContentLength { get; }
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();
        internal readonly CookieContainer Cookies = new CookieContainer();
        /// <summary>
        /// Both arguments are ignored; the platform toggles third-party cookie acceptance for that
        /// view. All views here share this one cookie container.
        /// </summary>
        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
    }

    /// <summary>
    /// A browser without a screen. Loading posts to the UI loop: OnPageStarted, the HTTP exchange (redirects are
    /// offered to ShouldOverrideUrlLoading), OnLoadResource, the page's calls of its JavaScript interfaces
    /// (script text like NAME.METHOD("arg", ...)), OnPageFinished. Non-page answers go to the Download event.
    /// </summary>
    public class WebView : ViewGroup
    {
        readonly Dictionary<string, Java.Lang.Object> jsInterfaces = new Dictionary<string, Java.Lang.Object>();
        readonly List<string> history = new List<string>();
        WebViewClient client = new WebViewClient();
        WebChromeClient chromeClient;
        int loadSerial;

        public WebView(Context context) : base(context) { Init(); }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public WebView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Init(); }
        protected WebView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { Init(); }

        /// <summary>
        /// The platform view gets its size from layout and has zero size before that; here the size
        /// is fixed at once.
        /// </summary>
        void Init()
        {
            // A web page fills the phone's screen.
            var dm = new DisplayMetrics();
            Width = dm.WidthPixels;
            Height = dm.HeightPixels;
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string OriginalUrl { get; private set; }
        public string Title { get; private set; }
        public int Progress { get; private set; }
        /// <summary>The HTML of the page shown (the device prints it).</summary>
        public string PageContent { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public int InitialScale { get; private set; }
        public bool IsPaused { get; private set; }

        public event EventHandler<DownloadEventArgs> Download;

        public WebViewClient WebViewClient => client;
        public void SetWebViewClient(WebViewClient c) { client = c ?? new WebViewClient(); }
        public void SetWebChromeClient(WebChromeClient c) { chromeClient = c; }
        public void SetInitialScale(int scaleInPercent) { InitialScale = scaleInPercent; }
        /// <summary>
        /// Empty; no response is cached between fetches, since each fetch builds a new HttpClient.
        /// </summary>
        public void ClearCache(bool includeDiskFiles) { }
        /// <summary>
        /// It only sets the flag; the platform call also pauses animations and similar processing.
        /// </summary>
        public void OnPause() { IsPaused = true; }
        public void OnResume() { IsPaused = false; }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { jsInterfaces[interfaceName] = obj; }

        public bool CanGoBack() => history.Count > 1;

        public void GoBack()
        {
            if (!CanGoBack()) return;
            history.RemoveAt(history.Count - 1);
            string prev = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            Start(prev, HttpMethod.Get, null, null);
        }

        public void LoadUrl(string url)
        {
            if (url != null && url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                string script = url.Substring("javascript:".Length);
                Post(() => RunScript(script));
                return;
            }
            Start(url, HttpMethod.Get, null, null);
        }

        public void PostUrl(string url, byte[] postData) => Start(url, HttpMethod.Post, postData, null);

        /// <summary>
        /// mimeType, encoding and historyUrl go unused, so the base URL, or about:blank, becomes
        /// the history entry; the platform records historyUrl there.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            int serial = ++loadSerial;
            string url = baseUrl ?? "about:blank";
            Post(() =>
            {
                if (serial != loadSerial) return;
                client.OnPageStarted(this, url, null);
                ShowPage(url, data ?? "", serial);
            });
        }

        /// <summary>A tap on the page: its touches (down, then up, mid-screen) reach the touch listeners, then the click;
        /// the page's link (its first one, as the page has no layout) is followed.</summary>
        public override bool PerformClick()
        {
            // The platform's PerformClick only calls the click listener; these synthetic touches
            // and the followed link exist only in this stub.
            float x = Width / 2f, y = Height / 2f;
            DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
            DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x, y));
            bool handled = base.PerformClick();
            var link = Regex.Match(PageContent ?? "", @"<a\s[^>]*href\s*=\s*""([^""]+)""", RegexOptions.IgnoreCase);
            if (link.Success)
            {
                var href = WebUtility.HtmlDecode(link.Groups[1].Value);
                OpenLink(Regex.IsMatch(href, "^[a-zA-Z][a-zA-Z0-9+.-]*:") ? href : new System.Uri(new System.Uri(Url), href).ToString());
            }
            return handled || link.Success;
        }

        /// <summary>Follows a link of the shown page as a tap would: the client may take it over.</summary>
        public void OpenLink(string url)
        {
            if (client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url, "GET"))) return;
            LoadUrl(url);
        }

        /// <summary>Sends the page's form as a person would: its named fields filled from "name=value&amp;..." (hidden ones keep their value), to its action.</summary>
        public void SubmitForm(string fields)
        {
            var form = Regex.Match(PageContent ?? "", @"<form\b([^>]*)>(.*?)</form>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!form.Success)
                throw new InvalidOperationException("the page has no form");
            string Attr(string tag, string name)
            {
                var a = Regex.Match(tag, @"\b" + name + @"\s*=\s*""([^""]*)""", RegexOptions.IgnoreCase);
                return a.Success ? WebUtility.HtmlDecode(a.Groups[1].Value) : null;
            }
            var given = fields.Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
            var inputs = Regex.Matches(form.Groups[2].Value, @"<(?:input|select|textarea)\b[^>]*>", RegexOptions.IgnoreCase).Cast<Match>()
                .Select(i => i.Value).Where(i => Attr(i, "name") != null).ToList();
            foreach (var k in given.Keys)
                if (!inputs.Any(i => Attr(i, "name") == k && Attr(i, "type") != "hidden"))
                    throw new InvalidOperationException("the form has no field " + k);
            var body = string.Join("&", inputs.Select(i => WebUtility.UrlEncode(Attr(i, "name")) + "=" + WebUtility.UrlEncode(given.TryGetValue(Attr(i, "name"), out var v) ? v : Attr(i, "value") ?? "")));
            var action = new System.Uri(new System.Uri(Url), Attr(form.Groups[1].Value, "action") ?? Url).ToString();
            if (string.Equals(Attr(form.Groups[1].Value, "method"), "post", StringComparison.OrdinalIgnoreCase))
                Start(action, HttpMethod.Post, Encoding.UTF8.GetBytes(body), null);
            else
                LoadUrl(action + (action.Contains("?") ? "&" : "?") + body);
        }

        /// <summary>Calls a method of a JavaScript interface as the page's script would; returns its result as text.</summary>
        public string CallJavascriptInterface(string interfaceName, string method, params string[] args)
        {
            if (!Settings.JavaScriptEnabled || !jsInterfaces.TryGetValue(interfaceName, out var target)) return null;
            var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && x.GetParameters().Length == args.Length);
            if (m == null) return null;
            var ps = m.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                values[i] = ps[i].ParameterType == typeof(string) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            // Interface methods run here on the UI loop, while the platform calls them on a
            // background thread of its own.
            return m.Invoke(target, values)?.ToString();
        }

        void Start(string url, HttpMethod method, byte[] body, IDictionary<string, string> headers)
        {
            int serial = ++loadSerial;
            Post(() =>
            {
                if (serial != loadSerial) return;
                client.OnPageStarted(this, url, null);
                chromeClient?.OnProgressChanged(this, 10);
                Fetch(url, method, body, headers, serial, 0);
            });
        }

        void Fetch(string url, HttpMethod method, byte[] body, IDictionary<string, string> headers, int serial, int redirects)
        {
            var ui = System.Threading.SynchronizationContext.Current;
            ui?.OperationStarted();
            Task.Run(async () =>
            {
                using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = CookieManager.Instance.Cookies }))
                {
                    var req = new HttpRequestMessage(method, url);
                    req.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
                    if (headers != null) foreach (var h in headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    var resp = await http.SendAsync(req).ConfigureAwait(false);
                    var bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return (resp, bytes);
                }
            }).ContinueWith(t => Post(() =>
            {
                ui?.OperationCompleted();
                if (serial != loadSerial) return;
                if (t.IsFaulted)
                {
                    var ex = t.Exception.GetBaseException();
                    var code = ex is HttpRequestException || ex is WebException ? ClientError.Connect : ClientError.Unknown;
                    client.OnReceivedError(this, new WebResourceRequest(url, method.Method), new WebResourceError(code, "net::ERR_CONNECTION_FAILED " + ex.Message));
                    client.OnPageFinished(this, url);
                    return;
                }
                var (resp, bytes) = t.Result;
                int status = (int)resp.StatusCode;
                if (status >= 300 && status < 400 && resp.Headers.Location != null && redirects < 20)
                {
                    string next = new System.Uri(new System.Uri(url), resp.Headers.Location).ToString();
                    if (client.ShouldOverrideUrlLoading(this, new WebResourceRequest(next, "GET"))) return;
                    Fetch(next, status == 307 || status == 308 ? method : HttpMethod.Get, status == 307 || status == 308 ? body : null, headers, serial, redirects + 1);
                    return;
                }
                string mime = resp.Content.Headers.ContentType?.MediaType ?? "text/html";
                var disposition = resp.Content.Headers.ContentDisposition;
                bool isPage = disposition == null || disposition.DispositionType != "attachment";
                isPage &= mime.StartsWith("text/") || mime.Contains("html") || mime.Contains("xml") || mime.Contains("json");
                if (!isPage && Download != null)
                {
                    Download(this, new DownloadEventArgs(url, Settings.UserAgentString, disposition?.ToString(), mime, bytes.LongLength));
                    client.OnPageFinished(this, url);
                    return;
                }
                // HTTP error statuses go to OnReceivedError here; the platform reports them to
                // OnReceivedHttpError and keeps OnReceivedError for network failures.
                if (status >= 400)
                    client.OnReceivedError(this, new WebResourceRequest(url, method.Method), new WebResourceError(ClientError.Unknown, "HTTP " + status + " " + resp.ReasonPhrase));
                var charset = resp.Content.Headers.ContentType?.CharSet;
                Encoding enc;
                try { enc = charset != null ? Encoding.GetEncoding(charset.Trim('"')) : Encoding.UTF8; } catch (ArgumentException) { enc = Encoding.UTF8; }
                ShowPage(url, enc.GetString(bytes), serial);
            }), TaskScheduler.Default);
        }

        void ShowPage(string url, string html, int serial)
        {
            if (history.Count == 0 || history[history.Count - 1] != url) history.Add(url);
            OriginalUrl ??= url;
            Url = url;
            PageContent = html;
            var m = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Title = m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value.Trim()) : url;
            chromeClient?.OnReceivedTitle(this, Title);
            // This is called once, for the page itself. Images, stylesheets and script files are
            // never fetched, while the platform calls this for each resource it loads.
            client.OnLoadResource(this, url);
            if (Settings.JavaScriptEnabled)
            {
                // Only inline script bodies are read and no script engine runs them; the file
                // named by a script's src is not fetched.
                foreach (Match s in Regex.Matches(html, @"<script[^>]*>(.*?)</script>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                {
                    if (serial != loadSerial) return;
                    RunScript(s.Groups[1].Value);
                }
            }
            if (serial != loadSerial) return;
            Progress = 100;
            chromeClient?.OnProgressChanged(this, 100);
            client.OnPageFinished(this, url);
        }

        /// <summary>Runs the calls of the registered interfaces found in a script: NAME.METHOD(literal, ...).</summary>
        void RunScript(string script)
        {
            if (!Settings.JavaScriptEnabled || jsInterfaces.Count == 0 || string.IsNullOrEmpty(script)) return;
            string names = string.Join("|", jsInterfaces.Keys.Select(Regex.Escape));
            foreach (Match m in Regex.Matches(script, @"\b(" + names + @")\s*\.\s*(\w+)\s*\("))
            {
                var args = ParseArgs(script, m.Index + m.Length);
                if (args != null) CallJavascriptInterface(m.Groups[1].Value, m.Groups[2].Value, args.ToArray());
            }
        }

        static List<string> ParseArgs(string s, int i)
        {
            var args = new List<string>();
            while (true)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i >= s.Length) return null;
                if (s[i] == ')') return args;
                if (s[i] == '"' || s[i] == '\'')
                {
                    char q = s[i++];
                    var sb = new StringBuilder();
                    while (i < s.Length && s[i] != q)
                    {
                        char c = s[i++];
                        if (c == '\\' && i < s.Length)
                        {
                            char e = s[i++];
                            switch (e)
                            {
                                case 'n': sb.Append('\n'); break;
                                case 't': sb.Append('\t'); break;
                                case 'r': sb.Append('\r'); break;
                                case 'u':
                                    if (i + 4 <= s.Length) { sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; }
                                    break;
                                default: sb.Append(e); break;
                            }
                        }
                        else sb.Append(c);
                    }
                    i++;
                    args.Add(sb.ToString());
                }
                else
                {
                    int start = i;
                    while (i < s.Length && s[i] != ',' && s[i] != ')') i++;
                    string lit = s.Substring(start, i - start).Trim();
                    // An argument that is not a literal, such as a variable or an expression,
                    // drops the whole call, where a script engine would evaluate it.
                    if (!Regex.IsMatch(lit, @"^(-?\d+(\.\d+)?|true|false|null)$")) return null;
                    args.Add(lit == "null" ? null : lit);
                }
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i < s.Length && s[i] == ',') i++;
            }
        }
    }

}
