/*
 * Plain data carriers that the module's proxies and page services pass around, with no logic
 * beyond GetMainGuest. A reservation holds an orderer and rooms, and each room holds ranked
 * contacts. RegistrationFormReservationDTO extends the reservation with group-leader and
 * condition-field data. RegistrationFormPageInformationDTO bundles that reservation with the
 * contact field settings and charge groups a form page needs. Condition fields carry one
 * requirement per request source, which the page service turns into the per-source settings the
 * tests check.
 */
using PMS.Shared.Core.DTOs.AddressModule.Contacts;
using PMS.Shared.Core.DTOs.AutomaticItemBookingRuleModule;
using PMS.Shared.Core.DTOs.ReservationModule.Reservations;
using PMS.Shared.Core.Enums;
using PMS.Shared.Core.Enums.AddressModule.Contacts;
using PMS.Shared.Core.Enums.MasterDataModule.Devices;

namespace PMS.Shared.Core.DTOs.Gateway
{
    public class ForwardingInformationDTO
    {
        /// <summary>
        /// Base address the gateway gives for a registration code; the interceptor tests expect
        /// requests to be sent to it under "/api".
        /// </summary>
        public string Host { get; set; } = string.Empty;
        public Guid HotelId { get; set; }
    }
}

namespace PMS.Shared.Core.DTOs.AddressModule.Contacts
{
    public class ContactDTO
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Rank 0 marks the main guest for GetMainGuest; the page-service tests expect a room's
        /// contacts to be ranked 0, 1, 2 with only rank 0 of PersonType Guest.
        /// </summary>
        public int Rank { get; set; }
        public PersonType PersonType { get; set; }
        /// <summary>
        /// Set on submit: on the main guest when the form covers one room, on the orderer when it
        /// covers several (see the page-service tests).
        /// </summary>
        public string? SignatureBase64 { get; set; }
        public List<ContactFieldSettingDTO>? ContactFieldSettings { get; set; }
        public List<ContactToContactCustomFieldDTO>? ContactToContactCustomFields { get; set; }
    }

    public class ContactFieldSettingDTO
    {
    }

    public class ContactToContactCustomFieldDTO
    {
        public string? Value { get; set; }
    }
}

namespace PMS.Shared.Core.DTOs.AutomaticItemBookingRuleModule
{
    public class ChargeGroupOverviewDTO
    {
    }

    public class GetChargeGroupOverviewRequestDTO
    {
    }
}

namespace PMS.Shared.Core.DTOs.MasterDataModule.Nations
{
    public class NationDTO
    {
        public string Name { get; set; } = string.Empty;
        public int Rank { get; set; }
        public bool IsEnabled { get; set; }
    }
}

namespace PMS.Shared.Core.DTOs.MasterDataModule.Salutations
{
    public class SalutationDTO
    {
    }
}

namespace PMS.Shared.Core.DTOs.MasterDataModule.Devices
{
    public class DeviceDTO
    {
        public Guid Id { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}

namespace PMS.Shared.Core.DTOs.MasterDataModule.ConditionFields
{
    public class ConditionFieldDTO
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? Description { get; set; }
        public string? Link { get; set; }
        /// <summary>
        /// Starts as an empty list, never null; the stub backend filters on it, and the page
        /// service makes one setting per entry.
        /// </summary>
        public List<ConditionFieldSettingRequirementDTO> ConditionFieldSettingRequirements { get; set; } = new();
    }

    public class ConditionFieldSettingRequirementDTO
    {
        public bool IsRequired { get; set; }
        public bool IsVisible { get; set; }
        public int Rank { get; set; }
        public RequestSource RequestSource { get; set; }
    }
}

namespace PMS.Shared.Core.DTOs.ReservationModule.Reservations
{
    public class ReservationDTO
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Starts as an empty contact, so Orderer is not null unless a caller sets it so.
        /// </summary>
        public ContactDTO Orderer { get; set; } = new();
        public List<ReservationRoomDTO> ReservationRooms { get; set; } = new();
    }

    public class ReservationRoomDTO
    {
        public Guid Id { get; set; }
        public int Adults { get; set; }
        public int Children { get; set; }
        public string? SignatureBase64 { get; set; }
        /// <summary>
        /// The tests expect this list to be padded with companion guests when the form is opened,
        /// and the padded contacts to be saved as new ones.
        /// </summary>
        public List<ContactDTO> ReservationRoomContacts { get; set; } = new();

        /// <summary>
        /// The room's contact of rank 0, or null when the room has none.
        /// </summary>
        public ContactDTO? GetMainGuest() => ReservationRoomContacts.FirstOrDefault(x => x.Rank == 0);
    }

    public class ReservationConditionFieldDTO
    {
        public Guid ConditionFieldId { get; set; }
        public Guid ReservationId { get; set; }
        public RequestSource RequestSource { get; set; }
        public bool Value { get; set; }
    }

    /// <summary>
    /// Positional record; AssignReservationConditionField in PmsBackend stores a copy of the list
    /// for ReservationId.
    /// </summary>
    public record AssignConditionFieldDTO(Guid ReservationId, List<ReservationConditionFieldDTO> ReservationConditionFields, RequestSource RequestSource);
}

namespace PMS.Shared.Core.DTOs.ReservationModule.Registration
{
    public class RegistrationFormReservationDTO : ReservationDTO
    {
        /// <summary>
        /// The tests expect the main guest's id for a room link and the orderer's id for an orderer
        /// link.
        /// </summary>
        public Guid? GroupLeaderId { get; set; }
        public bool IsGroupReservation { get; set; }
        /// <summary>
        /// Nullable: null means the reservation has no condition-field answers, and
        /// AssignReservationConditionField replaces the whole list.
        /// </summary>
        public List<ReservationConditionFieldDTO>? ReservationConditionFields { get; set; }
    }

    public class RegistrationFormPageInformationDTO
    {
        public List<ContactFieldSettingDTO> ContactFieldSettings { get; set; } = new();
        /// <summary>
        /// Stays null when the backend has no page information; the tests then expect an empty
        /// page.
        /// </summary>
        public RegistrationFormReservationDTO? Reservation { get; set; }
        public bool IsOrdererLink { get; set; }
        public List<ChargeGroupOverviewDTO> ChargeGroups { get; set; } = new();
    }

    public class EditContactsFromRegistrationFormResponseDTO
    {
    }

    public class RegistrationFormSettingsDTO
    {
    }
}
