/*
 * Page service for the registration form settings: it saves the settings through the settings
 * proxy, and lists, saves and deletes devices of a given type through the devices proxy.
 */
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using MapsterMapper;
using PMS.Blazor.Shared.Bases;
using PMS.Shared.Core.DTOs.MasterDataModule.Devices;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.Enums.MasterDataModule.Devices;
using PMS.Shared.MasterDataModule.Interfaces.Devices;
using PMS.Shared.MasterDataModule.Interfaces.HotelInformations;
using PMS.Shared.ReservationModule.Interfaces.RegistrationForm;

namespace GuestApp.Blazor.ReservationModule.Services;

public class RegistrationFormSettingsPageService : PageServiceBase<RegistrationFormSettingsDTO>, IRegistrationFormSettingsPageService
{
    private readonly IRegistrationFormSettingsProxy _registrationFormSettingsProxy;
    private readonly IDevicesProxy _devicesProxy;
    private readonly IRegistrationFormProcessesProxy _registrationFormProcessesProxy;

    public RegistrationFormSettingsPageService(
        IRegistrationFormSettingsProxy registrationFormSettingsProxy,
        IDevicesProxy devicesProxy,
        IRegistrationFormProcessesProxy registrationFormProcessesProxy,
        IConditionFieldProxy conditionFieldProxy,
        IMapper mapper) 
        : base(registrationFormSettingsProxy)
    {
        _registrationFormSettingsProxy = registrationFormSettingsProxy;
        _devicesProxy = devicesProxy;
        _registrationFormProcessesProxy = registrationFormProcessesProxy;
    }

    /// <summary>
    /// Overrides the base save so that settings go straight to the settings proxy, and the DTO
    /// returned by the proxy is handed back.
    /// </summary>
    public override async Task<RegistrationFormSettingsDTO> SaveAsync(RegistrationFormSettingsDTO entityDTO)
    {
        return await _registrationFormSettingsProxy.SaveAsync(entityDTO);
    }

    public async Task<DeviceDTO> SaveDeviceAsync(DeviceDTO deviceDTO)
    {
        return await _devicesProxy.SaveAsync(deviceDTO);
    }

    /// <summary>
    /// Returns whatever list the devices proxy gives for the requested type.
    /// </summary>
    public async Task<List<DeviceDTO>> GetDevicesAsync(DeviceType type)
    {
        return await _devicesProxy.GetDevicesByType(type, null);
    }

    /// <summary>
    /// Deletes by the DTO's id only; the other fields of deviceDTO are not read.
    /// </summary>
    public async Task DeleteDeviceAsync(DeviceDTO deviceDTO)
    {
        await _devicesProxy.DeleteAsync(deviceDTO.Id);
    }
}
