/*
 * Tests the module's IHttpInterceptor, which hooks the intercepting handler once RegisterEvents is
 * called. With a stored host it sends each request to that host under "/api" and adds headers.
 * Without one it leaves the address and navigates to the root. After DisposeEvents it changes
 * nothing. RecordingHandler replaces the real inner handler, so no request leaves the process and
 * the test reads the final request.
 */
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Toolbelt.Blazor;

namespace GuestApp.Blazor.ReservationModule.Tests;

public class HttpInterceptorTests
{
    private class RecordingHandler : HttpMessageHandler
    {
        /// <summary>
        /// Holds the last request that reached the handler; each send overwrites it.
        /// </summary>
        public HttpRequestMessage? Request;

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            return Task.FromResult(new HttpResponseMessage());
        }
    }

    private readonly ServiceProvider provider = ModuleHost.Start();
    private readonly RecordingHandler server = new();

    public HttpInterceptorTests()
    {
        // Must happen before the first send, because DelegatingHandler refuses a new InnerHandler
        // once it has sent. The provider returns the same interceptor that the HttpClient factory
        // uses.
        provider.GetRequiredService<HttpClientInterceptor>().InnerHandler = server;
        provider.GetRequiredService<IHttpInterceptor>().RegisterEvents();
    }

    private async Task<HttpRequestMessage> SendAsync()
    {
        await provider.GetRequiredService<HttpClient>().GetAsync("reservations?page=1");
        return server.Request!;
    }

    private static string Header(HttpRequestMessage request, string name) => request.Headers.GetValues(name).Single();

    [Fact]
    public async Task Request_GetsHeadersAndGoesToTheStoredHostUnderApi()
    {
        await provider.GetRequiredService<IHotelIdentityRepository>().HandleUri(ModuleHost.RoomLink);

        var request = await SendAsync();
        var deviceId = Header(request, "DId");

        Assert.Equal($"{ModuleHost.HotelHost}/api/reservations?page=1", request.RequestUri!.ToString());
        Assert.Equal("Spa", Header(request, "RequestSource"));
        Assert.True(Guid.TryParse(deviceId, out _));
        Assert.Equal(ModuleHost.Code, Header(request, "RegistrationCode"));
        Assert.Equal(ModuleHost.HotelId.ToString(), Header(request, "HId"));
        // A second request must carry the same DId, so the device id is created once and kept.
        Assert.Equal(deviceId, Header(await SendAsync(), "DId"));
    }

    [Fact]
    public async Task Request_WithoutHost_KeepsItsAddressAndNavigatesToRoot()
    {
        var navigationManager = provider.GetRequiredService<NavigationManager>();
        // Moving away from the root first lets the test see that a request without a stored host
        // navigates back to it.
        navigationManager.NavigateTo("/form");

        var request = await SendAsync();

        // No HandleUri ran, so there is no host and the address is expected as the client built
        // it.
        Assert.Equal("http://localhost/reservations?page=1", request.RequestUri!.ToString());
        Assert.Equal("http://localhost/", navigationManager.Uri);
    }

    [Fact]
    public async Task Request_AfterDisposeEvents_IsNotChanged()
    {
        await provider.GetRequiredService<IHotelIdentityRepository>().HandleUri(ModuleHost.RoomLink);
        provider.GetRequiredService<IHttpInterceptor>().DisposeEvents();

        var request = await SendAsync();

        Assert.Equal("http://localhost/reservations?page=1", request.RequestUri!.ToString());
        // Expects no headers at all, so every header in the first test comes from the interceptor.
        Assert.Empty(request.Headers);
    }
}
