/*
 * Enums shared by the DTOs; the JSON options in the example program and in PmsBackend.Load read
 * and write them by name through JsonStringEnumConverter.
 */
namespace PMS.Shared.Core.Enums
{
    public enum RequestSource
    {
        Spa,
        RegistrationForm
    }
}

namespace PMS.Shared.Core.Enums.AddressModule.Contacts
{
    public enum PersonType
    {
        Guest,
        CompanionGuests
    }
}

namespace PMS.Shared.Core.Enums.MasterDataModule.Devices
{
    public enum DeviceType
    {
        Tablet,
        SignaturePad
    }
}
