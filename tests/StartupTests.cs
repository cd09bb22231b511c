/*
 * Checks that starting the host with a lazy loader hands over four route keys, each mapped to the
 * module's single assembly. It also checks that each service interface resolves to its concrete
 * implementation.
 */
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using GuestApp.Blazor.ReservationModule.Services;
using Microsoft.Extensions.DependencyInjection;
using Stubs.Host;

namespace GuestApp.Blazor.ReservationModule.Tests;

public class StartupTests
{
    [Fact]
    public void InitModule_HandsOverRouteKeysAndEveryServiceResolves()
    {
        var loader = new HostModuleLazyLoader();
        using var provider = ModuleHost.Start(loader);

        // Assert.Equal compares the two sequences item by item, so the keys must arrive in exactly
        // this order, with RegistrationForm's casing as written.
        Assert.Equal(new[] { "guestReservation", "hotelInfo", "ordererReservation", "RegistrationForm" }, loader.Routes.Keys);
        Assert.All(loader.Routes.Values, assemblies => Assert.Equal(new[] { "GuestApp.Blazor.ReservationModule.dll" }, assemblies));
        Assert.IsType<RegistrationFormPageService>(provider.GetRequiredService<IRegistrationFormPageService>());
        Assert.IsType<HotelIdentityRepository>(provider.GetRequiredService<IHotelIdentityRepository>());
        Assert.IsType<HttpInterceptor>(provider.GetRequiredService<IHttpInterceptor>());
        Assert.IsType<RegistrationFormSettingsPageService>(provider.GetRequiredService<IRegistrationFormSettingsPageService>());
    }
}
