/*
 * Wires the reservation module into the host app. InitModule gives the lazy loader four names
 * together with the module's own assembly. It then registers the module's four service interfaces
 * against their implementations as scoped services. It must run before anything resolves these
 * interfaces.
 */
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using GuestApp.Blazor.ReservationModule.Services;
using Microsoft.Extensions.DependencyInjection;
using IRegistrationFormPageService = GuestApp.Blazor.ReservationModule.Data.Interfaces.IRegistrationFormPageService;
using PMS.Blazor.Shared.Interfaces;

namespace GuestApp.Blazor.ReservationModule.Data
{
    public static class Startup
    {
        public static void InitModule(IModuleLazyLoader moduleLazyLoader, IServiceCollection services)
        {
            string[] requiredAssemblies = new[] { "GuestApp.Blazor.ReservationModule.dll" };
            moduleLazyLoader.AddAssemblyReferences(new[] { "guestReservation",
                                                           "hotelInfo",
                                                           "ordererReservation",
                                                           "RegistrationForm", 
						                                 }, requiredAssemblies);

            // The service type resolves through the alias above to this module's own interface.
            services.AddScoped<IRegistrationFormPageService, RegistrationFormPageService>();
            // Scoped lifetime yields one instance per dependency-injection scope, shared by
            // everything resolved in it.
            services.AddScoped<IHotelIdentityRepository, HotelIdentityRepository>();
            services.AddScoped<IHttpInterceptor, HttpInterceptor>();
            services.AddScoped<IRegistrationFormSettingsPageService, RegistrationFormSettingsPageService>();
        }
    }
}
