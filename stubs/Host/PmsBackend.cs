// Stand-in for the PMS backend and the hotel gateway, the servers behind the module's proxies: it
// keeps their data in memory, read from a JSON file, and answers each call from it. Every answer is
// a copy, as a served response would be.
using System.Text.Json;
using System.Text.Json.Serialization;
using Mapster;
using PMS.Shared.AutomaticItemBooking.Interfaces.AutomaticItemBookingRule;
using PMS.Shared.Core.DTOs.AutomaticItemBookingRuleModule;
using PMS.Shared.Core.DTOs.Gateway;
using PMS.Shared.Core.DTOs.MasterDataModule.ConditionFields;
using PMS.Shared.Core.DTOs.MasterDataModule.Devices;
using PMS.Shared.Core.DTOs.MasterDataModule.Nations;
using PMS.Shared.Core.DTOs.MasterDataModule.Salutations;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.DTOs.ReservationModule.Reservations;
using PMS.Shared.Core.DTOs.Shared;
using PMS.Shared.Core.Enums;
using PMS.Shared.Core.Enums.MasterDataModule.Devices;
using PMS.Shared.Core.Interfaces.Gateway;
using PMS.Shared.MasterDataModule.Interfaces.Devices;
using PMS.Shared.MasterDataModule.Interfaces.HotelInformations;
using PMS.Shared.MasterDataModule.Interfaces.Nations;
using PMS.Shared.MasterDataModule.Interfaces.Salutations;
using PMS.Shared.ReservationModule.Interfaces.RegistrationForm;
using PMS.Shared.ReservationModule.Interfaces.Reservations;

namespace Stubs.Host;

public class PmsBackend : IHotelGatewayProxy, IReservationProxy, ISalutationProxy, INationProxy, IRegistrationFormsProxy,
    IConditionFieldProxy, IChargeGroupProxy, IRegistrationFormSettingsProxy, IDevicesProxy, IRegistrationFormProcessesProxy
{
    public Dictionary<string, ForwardingInformationDTO> RegistrationCodes { get; set; } = new();
    public List<RegistrationFormReservationDTO> Reservations { get; set; } = new();
    public List<SalutationDTO> Salutations { get; set; } = new();
    public List<NationDTO> Nations { get; set; } = new();
    public List<ConditionFieldDTO> ConditionFields { get; set; } = new();
    public List<ChargeGroupOverviewDTO> ChargeGroups { get; set; } = new();
    public List<RegistrationFormPageInformationDTO> PageInformations { get; set; } = new();
    public List<DeviceDTO> Devices { get; set; } = new();
    public RegistrationFormSettingsDTO? Settings { get; set; }

    public static PmsBackend Load(string dataFile)
    {
        var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
        return JsonSerializer.Deserialize<PmsBackend>(File.ReadAllText(dataFile), options)!;
    }

    public Task<PMSResult<ForwardingInformationDTO>> GetForwardingInformationForRegistrationCode(string registrationCode)
    {
        return Task.FromResult(RegistrationCodes.TryGetValue(registrationCode, out var information)
            ? information.Adapt<ForwardingInformationDTO>().ToPMSSuccess()
            : PMSResult.Fail<ForwardingInformationDTO>($"Unknown registration code '{registrationCode}'."));
    }

    public Task<RegistrationFormReservationDTO?> GetRegistrationFormReservationByIdAsync(Guid reservationId, bool loadDeleted, string? cultureCode)
    {
        return Task.FromResult(FindReservation(reservationId)?.Adapt<RegistrationFormReservationDTO>());
    }

    public Task<List<ReservationConditionFieldDTO>> AssignReservationConditionField(AssignConditionFieldDTO assignConditionFieldDTO)
    {
        var conditionFields = assignConditionFieldDTO.ReservationConditionFields.Adapt<List<ReservationConditionFieldDTO>>();
        var reservation = FindReservation(assignConditionFieldDTO.ReservationId);
        if (reservation is not null)
        {
            reservation.ReservationConditionFields = conditionFields;
        }
        return Task.FromResult(conditionFields.Adapt<List<ReservationConditionFieldDTO>>());
    }

    /// <summary>
    /// Each contact with an empty id is new and gets one; each room replaces the stored room of its id.
    /// </summary>
    public Task<PMSResult<EditContactsFromRegistrationFormResponseDTO>> SaveRegistrationFormReservationRoomsAsync(RegistrationFormReservationDTO reservation)
    {
        var stored = FindReservation(reservation.Id);
        if (stored is null)
        {
            return Task.FromResult(PMSResult.Fail<EditContactsFromRegistrationFormResponseDTO>($"Reservation {reservation.Id} not found."));
        }
        foreach (var room in reservation.ReservationRooms.Adapt<List<ReservationRoomDTO>>())
        {
            room.ReservationRoomContacts.Where(x => x.Id == Guid.Empty).ToList().ForEach(x => x.Id = Guid.NewGuid());
            stored.ReservationRooms[stored.ReservationRooms.FindIndex(x => x.Id == room.Id)] = room;
        }
        return Task.FromResult(new EditContactsFromRegistrationFormResponseDTO().ToPMSSuccess());
    }

    public Task<ReservationDTO> SaveAsync(ReservationDTO entityDTO)
    {
        Reservations.RemoveAll(x => x.Id == entityDTO.Id);
        Reservations.Add(entityDTO.Adapt<RegistrationFormReservationDTO>());
        return Task.FromResult(entityDTO.Adapt<ReservationDTO>());
    }

    public Task<IEnumerable<SalutationDTO>> GetAsync()
    {
        return Task.FromResult(Salutations.Adapt<IEnumerable<SalutationDTO>>());
    }

    public Task<IEnumerable<NationDTO>> GetFilteredAsync(bool filterAllEnabledNations)
    {
        return Task.FromResult(Nations.Where(x => x.IsEnabled || !filterAllEnabledNations).Adapt<IEnumerable<NationDTO>>());
    }

    public Task<IEnumerable<ConditionFieldDTO>> GetAsync(bool loadIsVisibleInRegistrationFormOnly)
    {
        return Task.FromResult(ConditionFields.Where(x => !loadIsVisibleInRegistrationFormOnly
            || x.ConditionFieldSettingRequirements.Any(r => r.IsVisible && r.RequestSource == RequestSource.RegistrationForm))
            .Adapt<IEnumerable<ConditionFieldDTO>>());
    }

    public Task<PMSResult<IEnumerable<ChargeGroupOverviewDTO>>> GetOverviewAsync(GetChargeGroupOverviewRequestDTO request)
    {
        return Task.FromResult(ChargeGroups.Adapt<IEnumerable<ChargeGroupOverviewDTO>>().ToPMSSuccess());
    }

    public Task<IEnumerable<RegistrationFormPageInformationDTO>?> GetRegistrationFormPageInformationAsync()
    {
        return Task.FromResult<IEnumerable<RegistrationFormPageInformationDTO>?>(PageInformations.Adapt<List<RegistrationFormPageInformationDTO>>());
    }

    public Task<RegistrationFormSettingsDTO> SaveAsync(RegistrationFormSettingsDTO entityDTO)
    {
        Settings = entityDTO.Adapt<RegistrationFormSettingsDTO>();
        return Task.FromResult(Settings.Adapt<RegistrationFormSettingsDTO>());
    }

    public Task<List<DeviceDTO>> GetDevicesByType(DeviceType type, string? cultureCode)
    {
        return Task.FromResult(Devices.Where(x => x.DeviceType == type).Adapt<List<DeviceDTO>>());
    }

    /// <summary>
    /// A device without an id is new and gets one; otherwise it replaces the stored device of its id.
    /// </summary>
    public Task<DeviceDTO> SaveAsync(DeviceDTO entityDTO)
    {
        var device = entityDTO.Adapt<DeviceDTO>();
        if (device.Id == Guid.Empty)
        {
            device.Id = Guid.NewGuid();
        }
        Devices.RemoveAll(x => x.Id == device.Id);
        Devices.Add(device);
        return Task.FromResult(device.Adapt<DeviceDTO>());
    }

    public Task DeleteAsync(Guid id)
    {
        Devices.RemoveAll(x => x.Id == id);
        return Task.CompletedTask;
    }

    private RegistrationFormReservationDTO? FindReservation(Guid reservationId)
    {
        return Reservations.FirstOrDefault(x => x.Id == reservationId);
    }
}
