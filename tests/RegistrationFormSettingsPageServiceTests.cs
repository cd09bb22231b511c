/*
 * Tests the registration form settings page service against the provider returned by
 * ModuleHost.Start. One test lists devices by type, saves a signature pad, then deletes it,
 * re-reading the listing after each change. The other saves settings and checks them through the
 * provider's backend.
 */
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using PMS.Shared.Core.DTOs.MasterDataModule.Devices;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.Enums.MasterDataModule.Devices;

namespace GuestApp.Blazor.ReservationModule.Tests;

public class RegistrationFormSettingsPageServiceTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test starts its own provider.
    /// </summary>
    private readonly ServiceProvider provider = ModuleHost.Start();
    private IRegistrationFormSettingsPageService Service => provider.GetRequiredService<IRegistrationFormSettingsPageService>();

    [Fact]
    public async Task Devices_ListedByType_SavedWithANewId_Deleted()
    {
        var tablets = await Service.GetDevicesAsync(DeviceType.Tablet);
        var saved = await Service.SaveDeviceAsync(new DeviceDTO { DeviceType = DeviceType.SignaturePad });

        // Tablets were read before the save, so the signature pad cannot affect this count of two.
        Assert.Equal(2, tablets.Count);
        Assert.All(tablets, x => Assert.Equal(DeviceType.Tablet, x.DeviceType));
        Assert.NotEqual(Guid.Empty, saved.Id);
        Assert.Contains(await Service.GetDevicesAsync(DeviceType.SignaturePad), x => x.Id == saved.Id);

        // Delete is given the DTO that save returned, which carries the Id the next check looks
        // for.
        await Service.DeleteDeviceAsync(saved);

        Assert.DoesNotContain(await Service.GetDevicesAsync(DeviceType.SignaturePad), x => x.Id == saved.Id);
    }

    [Fact]
    public async Task SaveAsync_SavesTheSettings()
    {
        Assert.NotNull(await Service.SaveAsync(new RegistrationFormSettingsDTO()));
        Assert.NotNull(provider.Backend().Settings);
    }
}
