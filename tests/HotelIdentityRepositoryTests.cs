using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace GuestApp.Blazor.ReservationModule.Tests;

public class HotelIdentityRepositoryTests
{
    private readonly ServiceProvider provider = ModuleHost.Start();
    private IHotelIdentityRepository Repository => provider.GetRequiredService<IHotelIdentityRepository>();

    [Fact]
    public async Task HandleUri_StoresIdsAndCodeAndLooksUpHostAndHotel()
    {
        await Repository.HandleUri(ModuleHost.RoomLink);

        Assert.Equal(ModuleHost.ReservationId, await Repository.GetReservationId());
        Assert.Equal(ModuleHost.RoomId, await Repository.GetReservationRoomId());
        Assert.Equal(ModuleHost.Code, await Repository.GetRegistrationCode());
        Assert.Equal(ModuleHost.HotelHost, (await Repository.GetHostAsync()).Value);
        Assert.Equal(ModuleHost.HotelId, (await Repository.GetHIdAsync()).Value);
    }

    [Fact]
    public async Task HandleUri_ReadsIdsOneSegmentLaterWhenTheSecondIsNoGuid()
    {
        await Repository.HandleUri($"{ModuleHost.Code}/x/{ModuleHost.ReservationId}/{ModuleHost.RoomId}");

        Assert.Equal(ModuleHost.ReservationId, await Repository.GetReservationId());
        Assert.Equal(ModuleHost.RoomId, await Repository.GetReservationRoomId());
    }

    [Fact]
    public async Task SetRegistrationCode_AsksTheGatewayOnlyForANewCodeAndKeepsHostAndHotelWhenItFails()
    {
        await Repository.HandleUri(ModuleHost.RoomLink);
        provider.Backend().RegistrationCodes[ModuleHost.Code].Host = "http://localhost:5081";

        await Repository.HandleUri(ModuleHost.RoomLink);
        Assert.Equal(ModuleHost.HotelHost, (await Repository.GetHostAsync()).Value);

        await Repository.HandleUri($"UNKNOWN/{ModuleHost.ReservationId}");
        Assert.Equal("UNKNOWN", await Repository.GetRegistrationCode());
        Assert.Equal(ModuleHost.HotelHost, (await Repository.GetHostAsync()).Value);
        Assert.Equal(ModuleHost.HotelId, (await Repository.GetHIdAsync()).Value);
    }

    [Fact]
    public void IsOrdererLink_OnlyForTwoSegments()
    {
        Assert.True(Repository.IsOrdererLink($"{ModuleHost.Code}/{ModuleHost.ReservationId}"));
        Assert.False(Repository.IsOrdererLink(ModuleHost.RoomLink));
    }
}
