/*
 * Contracts for each backend call the module makes. Some wrap their answer in PMSResult so a
 * failure carries text instead of throwing, while others return the value directly or null.
 * IProxyBase<T> adds SaveAsync, so the device, reservation and registration-form-settings proxies
 * each get a SaveAsync for their own type. In this program PmsBackend implements all of them, and
 * AddHostServices registers that single object under every interface it has.
 */
using PMS.Shared.Core.DTOs.AutomaticItemBookingRuleModule;
using PMS.Shared.Core.DTOs.Gateway;
using PMS.Shared.Core.DTOs.MasterDataModule.ConditionFields;
using PMS.Shared.Core.DTOs.MasterDataModule.Devices;
using PMS.Shared.Core.DTOs.MasterDataModule.Nations;
using PMS.Shared.Core.DTOs.MasterDataModule.Salutations;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.DTOs.ReservationModule.Reservations;
using PMS.Shared.Core.DTOs.Shared;
using PMS.Shared.Core.Enums.MasterDataModule.Devices;
using PMS.Shared.Core.Interfaces;

namespace PMS.Shared.Core.Interfaces
{
    /// <summary>
    /// A backend proxy that saves one kind of entity; the page service base is built on it.
    /// </summary>
    public interface IProxyBase<T>
    {
        Task<T> SaveAsync(T entityDTO);
    }
}

namespace PMS.Shared.Core.Interfaces.Gateway
{
    public interface IHotelGatewayProxy
    {
        Task<PMSResult<ForwardingInformationDTO>> GetForwardingInformationForRegistrationCode(string registrationCode);
    }
}

namespace PMS.Shared.AutomaticItemBooking.Interfaces.AutomaticItemBookingRule
{
    public interface IChargeGroupProxy
    {
        Task<PMSResult<IEnumerable<ChargeGroupOverviewDTO>>> GetOverviewAsync(GetChargeGroupOverviewRequestDTO request);
    }
}

namespace PMS.Shared.MasterDataModule.Interfaces.HotelInformations
{
    public interface IConditionFieldProxy
    {
        /// <summary>
        /// In PmsBackend, true keeps only fields with a visible RegistrationForm requirement, and
        /// false returns every field.
        /// </summary>
        Task<IEnumerable<ConditionFieldDTO>> GetAsync(bool loadIsVisibleInRegistrationFormOnly);
    }
}

namespace PMS.Shared.MasterDataModule.Interfaces.Nations
{
    public interface INationProxy
    {
        /// <summary>
        /// In PmsBackend, true keeps only enabled nations, and false returns all of them.
        /// </summary>
        Task<IEnumerable<NationDTO>> GetFilteredAsync(bool filterAllEnabledNations);
    }
}

namespace PMS.Shared.MasterDataModule.Interfaces.Salutations
{
    public interface ISalutationProxy
    {
        Task<IEnumerable<SalutationDTO>> GetAsync();
    }
}

namespace PMS.Shared.MasterDataModule.Interfaces.Devices
{
    public interface IDevicesProxy : IProxyBase<DeviceDTO>
    {
        Task<List<DeviceDTO>> GetDevicesByType(DeviceType type, string? cultureCode);
        Task DeleteAsync(Guid id);
    }
}

namespace PMS.Shared.ReservationModule.Interfaces.RegistrationForm
{
    public interface IRegistrationFormsProxy
    {
        /// <summary>
        /// The result type allows null as well as an empty sequence; PmsBackend returns a list.
        /// </summary>
        Task<IEnumerable<RegistrationFormPageInformationDTO>?> GetRegistrationFormPageInformationAsync();
    }

    public interface IRegistrationFormSettingsProxy : IProxyBase<RegistrationFormSettingsDTO>
    {
    }

    public interface IRegistrationFormProcessesProxy
    {
    }
}

namespace PMS.Shared.ReservationModule.Interfaces.Reservations
{
    public interface IReservationProxy : IProxyBase<ReservationDTO>
    {
        /// <summary>
        /// PmsBackend returns null for an unknown id and ignores the other two arguments.
        /// </summary>
        Task<RegistrationFormReservationDTO?> GetRegistrationFormReservationByIdAsync(Guid reservationId, bool loadDeleted, string? cultureCode);
        Task<List<ReservationConditionFieldDTO>> AssignReservationConditionField(AssignConditionFieldDTO assignConditionFieldDTO);
        /// <summary>
        /// On failure the ErrorText is what the page-service tests expect back as
        /// SubmitGuestDataAsync's errorMessage.
        /// </summary>
        Task<PMSResult<EditContactsFromRegistrationFormResponseDTO>> SaveRegistrationFormReservationRoomsAsync(RegistrationFormReservationDTO reservation);
    }
}
