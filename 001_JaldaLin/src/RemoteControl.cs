using System.Net;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace JaldaLin;

/// <summary>
/// Local remote-control server: an HTTP listener on port 8080 of the device. / is the brightness
/// page (a slider per brightness target); /api/NAME calls the
/// IUserActions_Api method NAME, filling its parameters from the query string, and answers with
/// the JSON of its result; /api/GetProgramTile writes the tile PNG. It serves only while the app
/// runs (the listener lives in the app's process).
/// </summary>
public class RemoteControl : IRemoteControl
{
    private const string TAG = "RemoteControl/RemoteControl";
    public const int Port = 8080;

    /// <summary>
    /// The page shell around the brightness template; brightness_onchange is the template's
    /// slider handler.
    /// </summary>
    private const string PageFormat =
        "<!DOCTYPE html><html><head><meta charset=\"utf-8\">" +
        "<meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">" +
        "<title>JaldaLin remote control</title>" +
        "<style>body{{background:#222;color:#fff;font-family:sans-serif}}" +
        ".col-md-4{{display:inline-block;width:30%;min-width:200px;margin:4px;padding:8px;background:#111;vertical-align:top}}</style>" +
        "<script>function brightness_onchange(id, value) {{" +
        "fetch('/api/SetBrightness?id=' + id + '&brightness=' + value)" +
        ".then(function () {{ document.getElementById('label_' + id).textContent = value; }}); }}</script>" +
        "</head><body>{0}</body></html>";

    private HttpListener _listener;

    public bool Active { get; set; }

    public bool IsStarted => _listener != null;

    /// <summary>
    /// Null when the device has no network address.
    /// </summary>
    public string GetUrl()
    {
        var address = SelmerelNetworkInfo.GetNetworkAddress();
        return address == null ? null : $"http://{address.Address}:{Port}/";
    }

    public void StartStop()
    {
        if (IsStarted)
            Stop();
        else
            Start();
    }

    public void Start()
    {
        Logger.Info(TAG);
        if (IsStarted)
            return;

        var listener = new HttpListener();
        listener.Prefixes.Add($"http://+:{Port}/");
        try
        {
            listener.Start();
        }
        catch (HttpListenerException)
        {
            // Without the right to listen on all addresses, serve the local one only.
            listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{Port}/");
            listener.Start();
        }

        _listener = listener;
        Active = true;
        _ = Task.Run(() => Listen(listener));
    }

    public void Stop()
    {
        Logger.Info(TAG);
        var listener = _listener;
        _listener = null;
        Active = false;
        listener?.Close();
    }

    private async Task Listen(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                // Closed by Stop.
                return;
            }

            _ = Task.Run(() => Handle(context));
        }
    }

    private async Task Handle(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            var path = context.Request.Url!.AbsolutePath.Trim('/');
            var query = context.Request.QueryString;
            Logger.Info(TAG, $"request:{path}");

            if (path.Length == 0)
            {
                var page = await MainThread.InvokeOnMainThreadAsync(() => string.Format(PageFormat,
                    new global::JaldaLin.Modules.RemoteControl.Templates.Brightness().GenerateString()));
                response.ContentType = "text/html; charset=utf-8";
                await response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(page));
                return;
            }

            if (!path.StartsWith("api/", StringComparison.OrdinalIgnoreCase))
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }

            var api = SelmerelContainer.Current.Resolve<IUserActions_Api>();
            var name = path.Substring(4);

            if (name.Equals(nameof(IUserActions_Api.GetProgramTile), StringComparison.OrdinalIgnoreCase))
            {
                Guid.TryParse(query["uuid"], out var uuid);
                int.TryParse(query["size"], out var size);
                response.ContentType = "image/png";
                await MainThread.InvokeOnMainThreadAsync(() => api.GetProgramTile(uuid, size, response.OutputStream));
                return;
            }

            var method = typeof(IUserActions_Api).GetMethods()
                .Concat(typeof(IUserActions_Api).GetInterfaces().SelectMany(i => i.GetMethods()))
                .FirstOrDefault(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                                     && m.GetParameters().All(p => IsQueryType(p.ParameterType)));
            if (method == null)
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }

            var args = method.GetParameters().Select(p => ConvertArgument(query[p.Name], p)).ToArray();
            var result = await MainThread.InvokeOnMainThreadAsync(() => method.Invoke(api, args));
            if (result is Task task)
            {
                await task;
                result = null;
            }

            var json = JsonConvert.SerializeObject(result);
            var bytes = Encoding.UTF8.GetBytes(json);
            response.ContentType = "application/json";
            await response.OutputStream.WriteAsync(bytes);
        }
        catch (Exception ex)
        {
            Logger.Warn(TAG, ex);
            var error = ex is TargetInvocationException { InnerException: not null } t ? t.InnerException : ex;
            response.StatusCode = (int)HttpStatusCode.InternalServerError;
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { error = error.Message }));
            await response.OutputStream.WriteAsync(bytes);
        }
        finally
        {
            response.Close();
        }
    }

    private static bool IsQueryType(Type type) =>
        type == typeof(string) || type == typeof(Guid) || type.IsPrimitive || type.IsEnum;

    private static object ConvertArgument(string value, ParameterInfo parameter)
    {
        var type = parameter.ParameterType;
        if (value == null)
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(string))
            return value;
        if (type == typeof(Guid))
            return Guid.Parse(value);
        if (type.IsEnum)
            return Enum.Parse(type, value, true);

        return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
