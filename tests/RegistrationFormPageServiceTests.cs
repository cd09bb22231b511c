/*
 * Tests the registration-form page service against the sample data. The tests cover what opening a
 * link yields for a room link, an orderer link and no page information; how look-up lists and
 * condition-field settings are built; and what submitting saves, signs or reports. Each test first
 * runs HandleUri and then the page service, in that order, as the example program does, and each
 * test instance has its own provider and backend.
 */
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.Enums;
using PMS.Shared.Core.Enums.AddressModule.Contacts;

namespace GuestApp.Blazor.ReservationModule.Tests;

public class RegistrationFormPageServiceTests
{
    private static readonly Guid OrdererId = Guid.Parse("c0000000-0000-4000-8000-000000000001");
    private static readonly Guid MainGuestId = Guid.Parse("c0000000-0000-4000-8000-000000000002");
    private static readonly Guid PrivacyFieldId = Guid.Parse("d0000000-0000-4000-8000-000000000001");
    private static readonly Guid NewsletterFieldId = Guid.Parse("d0000000-0000-4000-8000-000000000002");
    /// <summary>
    /// Two segments, so HandleUri and IsOrdererLink treat it as the orderer's link to the whole
    /// reservation.
    /// </summary>
    private static readonly string OrdererLink = $"{ModuleHost.Code}/{ModuleHost.ReservationId}";

    private readonly ServiceProvider provider = ModuleHost.Start();
    private IRegistrationFormPageService Service => provider.GetRequiredService<IRegistrationFormPageService>();

    /// <summary>
    /// HandleUri must come first so the repository holds the code and ids that the page service
    /// reads.
    /// </summary>
    private async Task<RegistrationFormPageInformationDTO> OpenAsync(string link)
    {
        await provider.GetRequiredService<IHotelIdentityRepository>().HandleUri(link);
        return await Service.GetRegistrationFormPageInfosAsync(link);
    }

    [Fact]
    public async Task GetRegistrationFormPageInfos_RoomLink_GivesThatRoomPrepared()
    {
        var info = await OpenAsync(ModuleHost.RoomLink);

        // A room link is expected to narrow the reservation to that one room.
        var room = Assert.Single(info.Reservation!.ReservationRooms);
        Assert.Equal(ModuleHost.RoomId, room.Id);
        Assert.Equal(MainGuestId, info.Reservation.GroupLeaderId);
        Assert.False(info.Reservation.IsGroupReservation);
        // The stored room has one contact (see the last test); it is expected back as three, the
        // main guest at rank 0 and two companions.
        Assert.Equal(new[] { 0, 1, 2 }, room.ReservationRoomContacts.Select(x => x.Rank));
        Assert.Equal(new[] { PersonType.Guest, PersonType.CompanionGuests, PersonType.CompanionGuests }, room.ReservationRoomContacts.Select(x => x.PersonType));
        Assert.Equal(MainGuestId, room.ReservationRoomContacts[0].Id);
        // Each contact is expected to carry the page's contact field settings.
        Assert.All(room.ReservationRoomContacts, x => Assert.Equal(info.ContactFieldSettings, x.ContactFieldSettings!));
        Assert.Equal(2, info.ContactFieldSettings.Count);
        Assert.Equal(2, info.ChargeGroups.Count);
        Assert.False(info.IsOrdererLink);
        // Same object, not an equal copy: the service keeps the reservation it handed out.
        Assert.Same(info.Reservation, Service.GetActualReservation());
    }

    [Fact]
    public async Task GetRegistrationFormPageInfos_OrdererLink_GivesEveryRoomLedByTheOrderer()
    {
        var info = await OpenAsync(OrdererLink);

        Assert.Equal(2, info.Reservation!.ReservationRooms.Count);
        Assert.Equal(OrdererId, info.Reservation.GroupLeaderId);
        Assert.True(info.Reservation.IsGroupReservation);
        Assert.True(info.IsOrdererLink);
    }

    [Fact]
    public async Task GetRegistrationFormPageInfos_WithoutPageInformation_GivesAnEmptyPage()
    {
        // With no page information the service is expected to give an empty page rather than fail.
        provider.Backend().PageInformations.Clear();

        var info = await OpenAsync(ModuleHost.RoomLink);

        Assert.Null(info.Reservation);
        Assert.Empty(info.ChargeGroups);
        Assert.Null(Service.GetActualReservation());
    }

    [Fact]
    public async Task LookUpLists_NationsByRankThenNameOnlyEnabledByDefault_SalutationsFromTheBackend()
    {
        Assert.Equal(new[] { "Austria", "Germany", "France" }, (await Service.GetNationsAsync()).Select(x => x.Name));
        Assert.Equal(new[] { "Atlantis", "Austria", "Germany", "France" },
            (await ModuleHost.Start().GetRequiredService<IRegistrationFormPageService>().GetNationsAsync(false)).Select(x => x.Name));
        Assert.Equal(3, (await Service.GetSalutationsAsync()).Count());
    }

    [Fact]
    public async Task ConditionFieldSettings_OnePerRequirementOfTheFieldsShown_ValueFromTheMatchingEntry()
    {
        var storedFields = provider.Backend().Reservations[0].ReservationConditionFields!;

        var fields = await Service.GetRegistrationFormConditionFieldSettingsAsync(storedFields, ModuleHost.ReservationId);
        // An id that matches no stored answer is expected to give every setting the value false.
        var otherReservation = await Service.GetRegistrationFormConditionFieldSettingsAsync(storedFields, Guid.NewGuid());

        // The privacy field has two requirements, one per request source, so it yields two
        // settings, and only its RegistrationForm one takes the stored true.
        Assert.Equal(new[] { (PrivacyFieldId, RequestSource.RegistrationForm, true), (PrivacyFieldId, RequestSource.Spa, false), (NewsletterFieldId, RequestSource.RegistrationForm, false) },
            fields.Select(x => (x.ConditionFieldId, x.RequestSource, x.Value)));
        Assert.Equal(new[] { "Privacy policy", "Privacy policy", "Newsletter" }, fields.Select(x => x.Name));
        Assert.True(fields[0].IsRequired);
        Assert.All(otherReservation, x => Assert.False(x.Value));
    }

    [Fact]
    public async Task SubmitGuestData_OneRoom_SignsTheMainGuestAndSavesNewContacts()
    {
        var reservation = (await OpenAsync(ModuleHost.RoomLink)).Reservation!;
        // Ids of the padded contacts are taken before submitting, to check that the stored ones
        // are new.
        var paddedIds = reservation.ReservationRooms[0].ReservationRoomContacts.Skip(1).Select(x => x.Id).ToList();
        // Changing an answer on the page must reach the backend, so submit is expected to save
        // condition fields too.
        reservation.ReservationConditionFields![0].Value = false;

        var (submitted, errorMessage) = await Service.SubmitGuestDataAsync(reservation, "signature");

        Assert.Equal(string.Empty, errorMessage);
        var room = submitted.ReservationRooms[0];
        Assert.Equal("signature", room.SignatureBase64);
        // One room: the room and its main guest get the signature, and the orderer does not.
        Assert.Equal("signature", room.GetMainGuest()!.SignatureBase64);
        Assert.Null(submitted.Orderer.SignatureBase64);
        // The field settings are expected back on every contact after a successful submit.
        Assert.All(room.ReservationRoomContacts, x => Assert.Equal(2, x.ContactFieldSettings!.Count));
        var stored = provider.Backend().Reservations[0];
        Assert.False(stored.ReservationConditionFields![0].Value);
        var storedContacts = stored.ReservationRooms.Single(x => x.Id == ModuleHost.RoomId).ReservationRoomContacts;
        Assert.Equal(MainGuestId, storedContacts[0].Id);
        Assert.Equal("signature", storedContacts[0].SignatureBase64);
        // Padded contacts are expected to be stored under ids that are neither empty nor the ones
        // they had on the page.
        Assert.All(storedContacts.Skip(1), x => Assert.True(x.Id != Guid.Empty && !paddedIds.Contains(x.Id)));
        Assert.Equal(3, storedContacts.Select(x => x.Id).Distinct().Count());
    }

    [Fact]
    public async Task SubmitGuestData_SeveralRooms_SignsTheOrderer()
    {
        var reservation = (await OpenAsync(OrdererLink)).Reservation!;

        var (submitted, errorMessage) = await Service.SubmitGuestDataAsync(reservation, "signature");

        Assert.Equal(string.Empty, errorMessage);
        Assert.Equal("signature", submitted.Orderer.SignatureBase64);
        // Several rooms: only the orderer is signed, and no main guest is.
        Assert.Null(submitted.ReservationRooms.Single(x => x.Id == ModuleHost.RoomId).GetMainGuest()!.SignatureBase64);
    }

    [Fact]
    public async Task SubmitGuestData_FailedSave_GivesTheErrorTextAndRestoresTheContacts()
    {
        var reservation = (await OpenAsync(ModuleHost.RoomLink)).Reservation!;
        // An unknown id makes the backend's SaveRegistrationFormReservationRoomsAsync fail with
        // its not-found text.
        reservation.Id = Guid.NewGuid();

        var (submitted, errorMessage) = await Service.SubmitGuestDataAsync(reservation);

        Assert.Equal($"Reservation {reservation.Id} not found.", errorMessage);
        // Even after a failed save the contacts are expected to have their field settings again.
        Assert.All(submitted.ReservationRooms[0].ReservationRoomContacts, x => Assert.Equal(2, x.ContactFieldSettings!.Count));
    }

    [Fact]
    public async Task SubmitGuestData_SingleRoomWithoutMainGuest_SavesNothing()
    {
        var reservation = (await OpenAsync(ModuleHost.RoomLink)).Reservation!;
        // Removes the rank-0 contact, so the one-room form has no main guest to sign.
        reservation.ReservationRooms[0].ReservationRoomContacts.RemoveAt(0);

        var (_, errorMessage) = await Service.SubmitGuestDataAsync(reservation, "signature");

        Assert.Equal("Der Hauptgast konnte nicht gefunden werden.", errorMessage);
        // The stored room still has only its single sample contact, so nothing was saved.
        Assert.Single(provider.Backend().Reservations[0].ReservationRooms.Single(x => x.Id == ModuleHost.RoomId).ReservationRoomContacts);
    }
}
