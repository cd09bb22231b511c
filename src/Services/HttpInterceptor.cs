/*
 * Adds hotel and device headers to requests passing through the shared HttpClientInterceptor and
 * redirects them to the host kept in session storage. RegisterEvents subscribes OnBeforeSend and
 * DisposeEvents unsubscribes it, so each registration needs a matching dispose or the handler runs
 * more than once. When the hotel id or host is missing, the handler navigates to the root page,
 * and any exception is logged and not rethrown.
 */
using Blazored.SessionStorage;
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System;
using Toolbelt.Blazor;
using PMS.Shared.Core.Enums;

namespace GuestApp.Blazor.ReservationModule.Services
{
    public class HttpInterceptor : IHttpInterceptor
    {
        private readonly HttpClientInterceptor interceptor;
        private readonly ISessionStorageService sessionStorage;
        private readonly NavigationManager navigationManager;
        private readonly ILogger<HttpInterceptor> logger;

        public HttpInterceptor(HttpClientInterceptor interceptor, NavigationManager navigationManager,
            ISessionStorageService sessionStorage, ILogger<HttpInterceptor> logger)
        {
            this.interceptor = interceptor;
            this.navigationManager = navigationManager;
            this.sessionStorage = sessionStorage;
            this.logger = logger;
        }

        public void DisposeEvents()
        {
            interceptor.BeforeSendAsync -= OnBeforeSend;
        }
    

        public void RegisterEvents()
        {
            interceptor.BeforeSendAsync += OnBeforeSend;
        }


        private async Task OnBeforeSend(object sender, HttpClientInterceptorEventArgs e)
        {
            try
            {
                #region Add service specific headers

                // Each header is added only if the request does not already carry it, so headers
                // set explicitly by a caller take precedence.
                if (!e.Request.Headers.Contains("RequestSource"))
                {
                    e.Request.Headers.Add("RequestSource", RequestSource.Spa.ToString());
                }

                if (!e.Request.Headers.Contains("DId"))
                {
                    // The device id is generated once and saved, so later requests in the same
                    // browser session send the same value.
                    var deviceId = await sessionStorage.GetItemAsync<string>("DId");
                    
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        deviceId = Guid.NewGuid().ToString();
                        await sessionStorage.SetItemAsync<string>("DId", deviceId);
                    }
                    e.Request.Headers.Add("DId", deviceId);
              
                }

                if (!e.Request.Headers.Contains("RegistrationCode"))
                {
                    var registrationCode = await sessionStorage.GetItemAsync<string>("RegistrationCode");
                    if (!string.IsNullOrEmpty(registrationCode))
                    {

                        e.Request.Headers.Add("RegistrationCode", registrationCode);
                        await sessionStorage.SetItemAsync<string>("RegistrationCode", registrationCode);
                    }


                }
                if (!e.Request.Headers.Contains("HId"))
                {
                    var hId = await sessionStorage.GetItemAsync<string>("HId");


                    if (!string.IsNullOrEmpty(hId))
                    {
                        // A malformed stored value makes Parse throw into the catch below, which
                        // skips the host rewrite for this request.
                        var parsedHId = Guid.Parse(hId);
                        // A stored Guid.Empty adds no header, and because its text is non-empty it
                        // does not trigger the navigation below.
                        if ( parsedHId != Guid.Empty)
                        {
                            if (e.Request.Headers.Contains("HId"))
                            {
                                e.Request.Headers.Remove("HId");
                            }
                            e.Request.Headers.Add("HId", parsedHId.ToString());
                        }
                        
                    }
                    else
                    {
                        // Navigating does not stop this handler; the host rewrite below still
                        // runs.
                        navigationManager.NavigateTo("/", false, false);
                    }
                }
                #endregion


                var host = await sessionStorage.GetItemAsStringAsync("Host");

                if (!string.IsNullOrEmpty(host))
                {
                    Uri hostUri = new Uri(host);

                    // For a request to "<authority>/reservations?id=1" with host H, the authority
                    // is stripped and "/api" is prefixed, giving H + "/api/reservations?id=1". A
                    // path that already starts with "/api" is left as it is.
                    string authority = e.Request.RequestUri!.GetLeftPart(UriPartial.Authority);

                    var pathAndQuery = e.Request.RequestUri!.ToString().Replace(authority, "");
                    if ( !pathAndQuery.StartsWith("/api"))
                    {
                        pathAndQuery = "/api" + pathAndQuery;
                    }
                    e.Request.RequestUri = new Uri(host + pathAndQuery);
                    return;
                }

                // This is reached only when no host is stored; the request keeps its original
                // address.
                navigationManager.NavigateTo("/", false, false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.Message);
            }
        }


    }
}
