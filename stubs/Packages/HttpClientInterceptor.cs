// Stand-in for the Toolbelt.Blazor.HttpClientInterceptor package, which is not served here: an
// HttpClient message handler that raises BeforeSendAsync before it sends each request.
namespace Toolbelt.Blazor
{
    public class HttpClientInterceptor : DelegatingHandler
    {
        public event Func<object, HttpClientInterceptorEventArgs, Task>? BeforeSendAsync;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            foreach (var handler in BeforeSendAsync?.GetInvocationList() ?? [])
            {
                await ((Func<object, HttpClientInterceptorEventArgs, Task>)handler)(this, new HttpClientInterceptorEventArgs(request));
            }
            return await base.SendAsync(request, cancellationToken);
        }
    }

    public class HttpClientInterceptorEventArgs(HttpRequestMessage request) : EventArgs
    {
        public HttpRequestMessage Request { get; } = request;
    }
}
