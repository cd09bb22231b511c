/*
 * Backs the guest registration form page: it loads the form's page information, the reservation
 * chosen by the hotel identity repository, charge groups, salutations, nations and condition
 * fields, then sends edited guest data back through the reservation proxy. SubmitGuestDataAsync
 * relies on state that GetRegistrationFormPageInfosAsync fills in: the contact field settings and
 * the list of contacts the reservation was loaded with. Loading keeps only one room when a room id
 * is known, and pads each room with blank contacts up to its adults plus children. Submitting
 * strips the page-only settings, clears the ids of newly added contacts, saves, and then restores
 * the settings.
 */
using Clients.Shared.ViewModels;
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using MapsterMapper;
using PMS.Blazor.Shared.Bases;
using PMS.Shared.AutomaticItemBooking.Interfaces.AutomaticItemBookingRule;
using PMS.Shared.Core.DTOs.AddressModule.Contacts;
using PMS.Shared.Core.DTOs.AutomaticItemBookingRuleModule;
using PMS.Shared.Core.DTOs.MasterDataModule.Nations;
using PMS.Shared.Core.DTOs.MasterDataModule.Salutations;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.DTOs.ReservationModule.Reservations;
using PMS.Shared.Core.DTOs.Shared;
using PMS.Shared.Core.Enums;
using PMS.Shared.Core.Enums.AddressModule.Contacts;
using PMS.Shared.MasterDataModule.Interfaces.HotelInformations;
using PMS.Shared.MasterDataModule.Interfaces.Nations;
using PMS.Shared.MasterDataModule.Interfaces.Salutations;
using PMS.Shared.ReservationModule.Interfaces.RegistrationForm;
using PMS.Shared.ReservationModule.Interfaces.Reservations;

namespace GuestApp.Blazor.ReservationModule.Services;

public class RegistrationFormPageService : PageServiceBase<ReservationDTO>, IRegistrationFormPageService
{
    private readonly IReservationProxy _reservationProxy;
    private readonly ISalutationProxy _salutationProxy;
    private readonly INationProxy _nationProxy;
    private readonly IRegistrationFormsProxy _registrationFormsProxy;
    private readonly IHotelIdentityRepository _hotelIdentityRepository;
    private readonly IConditionFieldProxy _conditionFieldProxy;
    private readonly IMapper _mapper;
    private readonly IChargeGroupProxy _chargeGroupProxy;

    /// <summary>
    /// Reservation stored by LoadReservationAsync and returned by GetActualReservation; it stays
    /// null until a reservation id is found.
    /// </summary>
    private RegistrationFormReservationDTO? _actualReservation = null;
    private IEnumerable<SalutationDTO> _salutations = Enumerable.Empty<SalutationDTO>();
    private IEnumerable<NationDTO> _nations = Enumerable.Empty<NationDTO>();
    /// <summary>
    /// Holds the orderer plus every contact that came with the loaded reservation;
    /// SubmitGuestDataAsync treats any contact whose id is not in this list as new and clears its
    /// id.
    /// </summary>
    private readonly List<ContactDTO> _initialReservationContacts = new();
    /// <summary>
    /// Copied from the page information and attached to each room contact; the submit path sets
    /// these to null before saving and puts them back afterwards.
    /// </summary>
    private IEnumerable<ContactFieldSettingDTO> _contactFieldSettings = Enumerable.Empty<ContactFieldSettingDTO>();

    public RegistrationFormPageService(
        IReservationProxy reservationProxy,
        ISalutationProxy salutationProxy,
        INationProxy nationProxy,
        IRegistrationFormsProxy registrationFormsProxy,
        IHotelIdentityRepository hotelIdentityRepository,
        IConditionFieldProxy conditionFieldProxy,
        IMapper mapper,
        IChargeGroupProxy chargeGroupProxy)
        : base(reservationProxy)
    {
        _reservationProxy = reservationProxy;
        _salutationProxy = salutationProxy;
        _nationProxy = nationProxy;
        _registrationFormsProxy = registrationFormsProxy;
        _hotelIdentityRepository = hotelIdentityRepository;
        _conditionFieldProxy = conditionFieldProxy;
        _mapper = mapper;
        _chargeGroupProxy = chargeGroupProxy;
    }

    /// <summary>
    /// Uses only the first page information entry returned; when there is none, it returns an empty
    /// DTO without loading the reservation or the charge groups.
    /// </summary>
    public async Task<RegistrationFormPageInformationDTO> GetRegistrationFormPageInfosAsync(string uri)
    {
        var registrationFormPageInformations = await _registrationFormsProxy.GetRegistrationFormPageInformationAsync();
        var info = registrationFormPageInformations?.FirstOrDefault();

        if (info is not null)
        {
            // Must be set before LoadReservationAsync, because preparing the reservation copies
            // these settings into every room contact.
            _contactFieldSettings = info.ContactFieldSettings;

            info.Reservation = await LoadReservationAsync();
            info.IsOrdererLink = _hotelIdentityRepository.IsOrdererLink(uri);

            // Starts as an empty list so that the page gets no charge groups, rather than null,
            // when the overview call fails.
            info.ChargeGroups = new List<ChargeGroupOverviewDTO>();
            var chargeGroupResult = await _chargeGroupProxy.GetOverviewAsync(new GetChargeGroupOverviewRequestDTO());

            if (chargeGroupResult.IsSuccessfull)
            {
                info.ChargeGroups = chargeGroupResult.Value.ToList();
            }
        }

        return info ?? new RegistrationFormPageInformationDTO();
    }

    /// <summary>
    /// Returns null when the repository has no reservation id or the id is Guid.Empty.
    /// </summary>
    private async Task<RegistrationFormReservationDTO?> LoadReservationAsync()
    {
        RegistrationFormReservationDTO? reservation = null;

        var reservationId = await _hotelIdentityRepository.GetReservationId();
        var reservationRoomId = await _hotelIdentityRepository.GetReservationRoomId();

        if (reservationId.HasValue && reservationId.Value != Guid.Empty)
        {
            reservation = await GetRegistrationFormReservationByIdAsync(reservationId.Value);

            _actualReservation = reservation;

            // With a known room id only that room is kept; for example, a reservation with rooms A
            // and B opened with B's id ends up holding just B.
            if ((reservationRoomId is not null && reservationRoomId != Guid.Empty) && (reservation is not null && reservation.ReservationRooms is not null))
            {
                reservation.ReservationRooms = reservation.ReservationRooms.Where(x => x.Id == reservationRoomId).ToList();
            }
        }

        if (reservation is not null)
        {
            await PrepareReservation(reservation);
        }

        return reservation;
    }

    /// <summary>
    /// Chooses the group leader: with a room id, the main guest of the remaining room (null if the
    /// room or guest is missing); without one, the orderer, and the reservation is flagged as a
    /// group reservation.
    /// </summary>
    private async Task PrepareReservation(RegistrationFormReservationDTO reservation)
    {
        var reservationRoomId = await _hotelIdentityRepository.GetReservationRoomId();

        if (reservationRoomId is not null && reservationRoomId != Guid.Empty)
        {
            reservation.ReservationRooms = reservation.ReservationRooms.Where(x => x.Id == reservationRoomId).ToList();
            reservation.GroupLeaderId = reservation.ReservationRooms.FirstOrDefault()?.GetMainGuest()?.Id;
        }
        else
        {
            reservation.GroupLeaderId = reservation.Orderer.Id;
            reservation.IsGroupReservation = true;
        }

        // Rebuilt on each load so that ids from an earlier reservation do not count as known at
        // submit time.
        _initialReservationContacts.Clear();
        _initialReservationContacts.Add(reservation.Orderer);

        foreach (var reservationRoom in reservation.ReservationRooms)
        {
            // Runs before the padding step, so the placeholder contacts added next are never
            // recorded as initial contacts.
            InitializeReservationRoomContacts(reservationRoom, reservation.Orderer.Id);
            AddMissingContactsToReservationRoom(reservationRoom);
        }
    }

    /// <summary>
    /// Rank 0 marks the main guest and any other rank a companion; contacts already recorded by id
    /// are not added twice.
    /// </summary>
    private void InitializeReservationRoomContacts(ReservationRoomDTO reservationRoom, Guid ordererId)
    {
        foreach (var contact in reservationRoom.ReservationRoomContacts)
        {
            contact.ContactFieldSettings = _contactFieldSettings.ToList();
            contact.PersonType = contact.Rank == 0 ? PersonType.Guest : PersonType.CompanionGuests;

            if (!_initialReservationContacts.Any(x => x.Id == contact.Id)) 
            {
                _initialReservationContacts.Add(contact);
            }
        }
    }

    /// <summary>
    /// Pads the room with new contacts up to Adults + Children. Example: 2 adults, 1 child and 1
    /// existing contact adds ranks 1 and 2 as companion guests; with no existing contact, rank 0
    /// would become the guest. Rooms that already have as many contacts or more are left as they
    /// are.
    /// </summary>
    private void AddMissingContactsToReservationRoom(ReservationRoomDTO reservationRoom)
    {
        var expectedNumberOfContacts = reservationRoom.Adults + reservationRoom.Children;
        if (reservationRoom.ReservationRoomContacts.Count < expectedNumberOfContacts)
        {
            for (int i = reservationRoom.ReservationRoomContacts.Count; i < expectedNumberOfContacts; i++)
            {
                reservationRoom.ReservationRoomContacts.Add(new ContactDTO { Id = Guid.NewGuid(), Rank = i, ContactFieldSettings = _contactFieldSettings.ToList(), PersonType = i == 0 ? PersonType.Guest : PersonType.CompanionGuests });
            }
        }
    }

    /// <summary>
    /// Caches the salutations for the lifetime of this service; an empty result is fetched again on
    /// the next call.
    /// </summary>
    public async Task<IEnumerable<SalutationDTO>> GetSalutationsAsync()
    {
        if (_salutations == null || _salutations.Count() == 0)
        {
            _salutations = await _salutationProxy.GetAsync();
        }

        return _salutations;
    }

    /// <summary>
    /// The filter flag only affects the fetch that fills the cache; later calls return the cached
    /// list whatever flag is passed. Results are sorted by descending rank, then by name.
    /// </summary>
    public async Task<IEnumerable<NationDTO>> GetNationsAsync(bool onlyEnabledNations = true)
    {
        if (_nations == null || _nations.Count() == 0)
        {
            _nations = await _nationProxy.GetFilteredAsync(filterAllEnabledNations: onlyEnabledNations);
        }

        return _nations.OrderByDescending(n => n.Rank).ThenBy(n => n.Name).ToList();
    }

    public async Task<PMSResult<EditContactsFromRegistrationFormResponseDTO>> SaveReservationRoomsAsync(RegistrationFormReservationDTO reservation)
    {
        return await _reservationProxy.SaveRegistrationFormReservationRoomsAsync(reservation);
    }

    private async Task<RegistrationFormReservationDTO?> GetRegistrationFormReservationByIdAsync(Guid reservationId, string? cultureCode = null)
    {
        return await _reservationProxy.GetRegistrationFormReservationByIdAsync(reservationId, false, cultureCode);
    }

    /// <summary>
    /// Returns the reservation together with an error message that is empty on success. Condition
    /// fields are assigned first and replaced by the proxy's result, even if the later save fails.
    /// </summary>
    public async Task<(RegistrationFormReservationDTO reservation, string errorMessage)> SubmitGuestDataAsync(RegistrationFormReservationDTO reservation, string? signature = null)
    {
        var errorMessage = string.Empty;

        var updatedConditionFields = await _reservationProxy.AssignReservationConditionField(new AssignConditionFieldDTO(
            reservation.Id,
            reservation.ReservationConditionFields!,
            RequestSource.RegistrationForm));
        reservation.ReservationConditionFields = updatedConditionFields;

        if (reservation.Orderer is not null)
        {
            // Settings are page-only data and are cleared before sending; null custom values are
            // sent as empty strings.
            reservation.Orderer.ContactFieldSettings = null;

            if (reservation.Orderer.ContactToContactCustomFields is not null)
            {
                reservation.Orderer.ContactToContactCustomFields.ForEach(x => { x.Value = x.Value ?? ""; });
            }
        }

        if (!string.IsNullOrEmpty(signature))
        {
            // With exactly one room the signature belongs to that room's main guest, and the
            // method returns an error before anything is saved if there is none; with several
            // rooms the orderer signs.
            if (reservation.ReservationRooms.Count == 1)
            {
                var mainGuest = reservation.ReservationRooms.First().GetMainGuest();

                if (mainGuest is not null)
                {
                    mainGuest.SignatureBase64 = signature;
                }
                else
                {
                    errorMessage = "Der Hauptgast konnte nicht gefunden werden.";
                    return (reservation, errorMessage);
                }
            }
            else
            {
                reservation.Orderer.SignatureBase64 = signature;
            }
        }

        // Each room also receives the signature, in addition to the signing contact.
        foreach (var reservationRoom in reservation.ReservationRooms)
        {
            if (!string.IsNullOrEmpty(signature))
            {
                reservationRoom.SignatureBase64 = signature;
            }

            foreach (var contact in reservationRoom.ReservationRoomContacts)
            {
                contact.ContactFieldSettings = null;

                if (contact.ContactToContactCustomFields is not null)
                {
                    contact.ContactToContactCustomFields.ForEach(x => { x.Value = x.Value ?? ""; });
                }

                // Contacts that were not loaded with the reservation, such as the placeholders
                // added when padding rooms, get Guid.Empty as their id before the save.
                if (!_initialReservationContacts.Any(c => c.Id.Equals(contact.Id)))
                {
                    contact.Id = Guid.Empty;
                }
            }
        }

        var result = await SaveReservationRoomsAsync(reservation);

        // A failed save only sets the error text; the restore steps below run either way.
        if (result.IsFaulty)
        {
            errorMessage = result.ErrorText;
        }

        // Puts the field settings back and turns blank custom values into null, so the form shows
        // them as unset again. Ids that were cleared are not restored.
        foreach (var reservationRoom in reservation.ReservationRooms)
        {
            foreach (var contact in reservationRoom.ReservationRoomContacts)
            {
                contact.ContactFieldSettings = _contactFieldSettings.ToList();
                if (contact.ContactToContactCustomFields is not null)
                {
                    foreach (var contactField in contact.ContactToContactCustomFields.Where(x => string.IsNullOrWhiteSpace(x.Value)))
                    {
                        contactField.Value = null;
                    }
                }
            }
        }

        return (reservation, errorMessage);
    }

    public RegistrationFormReservationDTO? GetActualReservation()
    {
        return _actualReservation;
    }

    /// <summary>
    /// Builds one view model for each pair of a registration-form condition field and one of its
    /// requirements, so a field with two requirements yields two entries. Value is true only if a
    /// stored reservation field matches the field id, reservation id and request source and is
    /// itself true; otherwise it is false.
    /// </summary>
    public async Task<List<ConditionFieldSettingViewModel>> GetRegistrationFormConditionFieldSettingsAsync(List<ReservationConditionFieldDTO>? reservationConditionFields, Guid reservationId)
    {
        var conditionFields = await _conditionFieldProxy.GetAsync(loadIsVisibleInRegistrationFormOnly: true);
        var registrationConditionFields = new List<ConditionFieldSettingViewModel>();

        foreach (var field in conditionFields)
        {
            foreach (var settings in field.ConditionFieldSettingRequirements)
            {
                bool value = false;

                if (reservationConditionFields is not null && reservationConditionFields.Any())
                {
                    var foundConditionField = reservationConditionFields.FirstOrDefault(x => x.ConditionFieldId == field.Id && x.ReservationId == reservationId && x.RequestSource == settings.RequestSource);
                    value = foundConditionField is not null && foundConditionField.Value;
                }

                var conditionFieldSetting = new ConditionFieldSettingViewModel
                {
                    ConditionFieldId = field.Id,
                    Name = field.Name,
                    Description = field.Description,
                    Link = field.Link,
                    IsRequired = settings.IsRequired,
                    IsVisible = settings.IsVisible,
                    Rank = settings.Rank,
                    Value = value,
                    RequestSource = settings.RequestSource
                };

                registrationConditionFields.Add(conditionFieldSetting);
            }
        }

        return registrationConditionFields;
    }
}
