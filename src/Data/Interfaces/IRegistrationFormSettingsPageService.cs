/*
 * Contract for the registration form settings page, extending IPageServiceBase over
 * RegistrationFormSettingsDTO. It lists devices filtered by DeviceType, saves a device and returns
 * a DeviceDTO, and deletes a device.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PMS.Blazor.Shared.Interfaces;
using PMS.Shared.Core.DTOs.MasterDataModule.Devices;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.Enums.MasterDataModule.Devices;

namespace GuestApp.Blazor.ReservationModule.Data.Interfaces
{
    public interface IRegistrationFormSettingsPageService : IPageServiceBase<RegistrationFormSettingsDTO>
    {
        public Task<List<DeviceDTO>> GetDevicesAsync(DeviceType type);
        public Task<DeviceDTO> SaveDeviceAsync(DeviceDTO deviceDTO);
        public Task DeleteDeviceAsync(DeviceDTO deviceDTO);
    }
}
