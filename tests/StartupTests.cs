using GuestApp.Blazor.ReservationModule.Data;
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using GuestApp.Blazor.ReservationModule.Services;
using Microsoft.Extensions.DependencyInjection;
using PMS.Blazor.Shared.Interfaces;

namespace GuestApp.Blazor.ReservationModule.Tests;

public class StartupTests
{
    private class RecordingLoader : IModuleLazyLoader
    {
        public readonly Dictionary<string, string[]> Routes = new();

        public void AddAssemblyReferences(IEnumerable<string> routeKeys, IEnumerable<string> assemblies)
        {
            foreach (var key in routeKeys)
            {
                Routes[key] = assemblies.ToArray();
            }
        }
    }

    [Fact]
    public void InitModule_HandsOverRouteKeysAndRegistersServices()
    {
        var loader = new RecordingLoader();
        var services = new ServiceCollection();

        Startup.InitModule(loader, services);

        Assert.Equal(new[] { "guestReservation", "hotelInfo", "ordererReservation", "RegistrationForm" }, loader.Routes.Keys);
        Assert.All(loader.Routes.Values, assemblies => Assert.Equal(new[] { "GuestApp.Blazor.ReservationModule.dll" }, assemblies));
        Assert.Equal(new Dictionary<Type, Type?>
        {
            [typeof(IRegistrationFormPageService)] = typeof(RegistrationFormPageService),
            [typeof(IHotelIdentityRepository)] = typeof(HotelIdentityRepository),
            [typeof(IHttpInterceptor)] = typeof(HttpInterceptor),
            [typeof(IRegistrationFormSettingsPageService)] = typeof(RegistrationFormSettingsPageService),
        }, services.ToDictionary(d => d.ServiceType, d => d.ImplementationType));
        Assert.All(services, d => Assert.Equal(ServiceLifetime.Scoped, d.Lifetime));
    }
}
