/*
 * Test helper that builds a module provider the way the example program does and names the
 * sample-data values the tests link to. Backend works because AddHostServices registers one
 * PmsBackend under every proxy interface, so changes made through it are seen by the module.
 */
using GuestApp.Blazor.ReservationModule.Data;
using Microsoft.Extensions.DependencyInjection;
using PMS.Shared.ReservationModule.Interfaces.Reservations;
using Stubs.Host;

namespace GuestApp.Blazor.ReservationModule.Tests;

/// <summary>
/// Starts the module as its host does: InitModule, then the host's services over the sample data.
/// </summary>
internal static class ModuleHost
{
    public const string Code = "A7K2Q9";
    public const string HotelHost = "http://localhost:5080";
    public static readonly Guid HotelId = Guid.Parse("11111111-1111-4111-8111-111111111111");
    public static readonly Guid ReservationId = Guid.Parse("22222222-2222-4222-8222-222222222222");
    public static readonly Guid RoomId = Guid.Parse("a0000000-0000-4000-8000-000000000001");
    /// <summary>
    /// Room link: code, reservation id and room id as three segments; dropping the room id gives an
    /// orderer link.
    /// </summary>
    public static readonly string RoomLink = $"{Code}/{ReservationId}/{RoomId}";

    /// <summary>
    /// A caller may pass its own loader to inspect the routes InitModule adds; otherwise a fresh
    /// one is used.
    /// </summary>
    public static ServiceProvider Start(HostModuleLazyLoader? loader = null)
    {
        var services = new ServiceCollection();
        Startup.InitModule(loader ?? new HostModuleLazyLoader(), services);
        return services.AddHostServices(HostServices.SampleDataFile).BuildServiceProvider();
    }

    /// <summary>
    /// Any proxy interface resolves to the same instance; IReservationProxy is just one of them.
    /// </summary>
    public static PmsBackend Backend(this IServiceProvider provider) => (PmsBackend)provider.GetRequiredService<IReservationProxy>();
}
