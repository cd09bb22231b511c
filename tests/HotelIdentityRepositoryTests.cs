/*
 * Tests how HandleUri turns a link of code, reservation id and room id into stored values and a
 * gateway lookup of host and hotel id. xUnit makes a new instance per test, so each test builds
 * its own provider through ModuleHost.Start and gets its own backend data and session storage.
 */
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using PMS.Shared.Core.DTOs.Gateway;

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
        // The second segment "x" is not a Guid, so the reservation and room ids are expected from
        // the third and fourth segments.
        await Repository.HandleUri($"{ModuleHost.Code}/x/{ModuleHost.ReservationId}/{ModuleHost.RoomId}");

        Assert.Equal(ModuleHost.ReservationId, await Repository.GetReservationId());
        Assert.Equal(ModuleHost.RoomId, await Repository.GetReservationRoomId());
    }

    [Fact]
    public async Task SetRegistrationCode_AsksTheGatewayOnlyForANewCodeAndAgainAfterAFailedLookup()
    {
        await Repository.HandleUri(ModuleHost.RoomLink);
        // Changing the backend after the first lookup shows whether the repository asks again; it
        // must not, so the old host is still expected.
        provider.Backend().RegistrationCodes[ModuleHost.Code].Host = "http://localhost:5081";

        await Repository.HandleUri(ModuleHost.RoomLink);
        Assert.Equal(ModuleHost.HotelHost, (await Repository.GetHostAsync()).Value);

        var newLink = $"NEWCODE/{ModuleHost.ReservationId}";
        // NEWCODE is unknown to the backend, which answers with a failed PMSResult, so both host
        // and hotel id are expected to be faulty.
        await Repository.HandleUri(newLink);
        Assert.True((await Repository.GetHostAsync()).IsFaulty);
        Assert.True((await Repository.GetHIdAsync()).IsFaulty);

        var newHotelId = Guid.NewGuid();
        provider.Backend().RegistrationCodes["NEWCODE"] = new ForwardingInformationDTO { Host = "http://localhost:5081", HotelId = newHotelId };
        // Same link again, now that the code is known: a failed lookup must not be remembered, so
        // the gateway is asked again.
        await Repository.HandleUri(newLink);
        Assert.Equal("NEWCODE", await Repository.GetRegistrationCode());
        Assert.Equal("http://localhost:5081", (await Repository.GetHostAsync()).Value);
        Assert.Equal(newHotelId, (await Repository.GetHIdAsync()).Value);
    }

    [Fact]
    public void IsOrdererLink_OnlyForTwoSegments()
    {
        // Code plus reservation id (two segments) counts as an orderer link, and a room link
        // (three segments) does not.
        Assert.True(Repository.IsOrdererLink($"{ModuleHost.Code}/{ModuleHost.ReservationId}"));
        Assert.False(Repository.IsOrdererLink(ModuleHost.RoomLink));
    }
}
