/*
 * Keeps the guest's hotel context in browser session storage under fixed keys: host, hotel id,
 * registration code, device name, reservation id and reservation room id. HandleUri splits an
 * incoming path into a registration code and optional reservation and room ids. It stores the ids,
 * then calls SetRegistrationCode, which asks the gateway proxy for the host and hotel id. The host
 * and hotel id getters report failure for empty values, which is what SetRegistrationCode writes
 * after a failed lookup.
 */
using Blazored.SessionStorage;
using GuestApp.Blazor.ReservationModule.Data.Interfaces;
using PMS.Shared.Core.DTOs.Shared;
using PMS.Shared.Core.Interfaces.Gateway;

namespace GuestApp.Blazor.ReservationModule.Services
{
    public class HotelIdentityRepository : IHotelIdentityRepository
    {
        private readonly ISessionStorageService sessionStorage;
        private readonly IHotelGatewayProxy proxy;

        public HotelIdentityRepository(ISessionStorageService sessionStorageService, IHotelGatewayProxy hotelGatewayProxy)
        {
            this.sessionStorage = sessionStorageService;
            this.proxy = hotelGatewayProxy;
        }
        public async Task<PMSResult<string>> GetHostAsync()
        {
            var host = await sessionStorage.GetItemAsync<string>("Host");
            // An empty string counts as no host, so the cleared value written after a failed
            // lookup reads back as a failure.
            return string.IsNullOrEmpty(host) ? PMSResult.Fail<string>() : host.ToPMSSuccess();
        }

        public async Task<PMSResult> SetHostAsync(string host)
        {
            await sessionStorage.SetItemAsStringAsync("Host", host);
            return PMSResult.Success();
        }

        public async Task<PMSResult<Guid>> GetHIdAsync()
        {
            var hid = await sessionStorage.GetItemAsync<Guid?>("HId");
            // A missing key yields null, and a stored Guid.Empty is also treated as missing, so
            // both give a failure.
            return hid != null && hid != Guid.Empty ? hid.Value.ToPMSSuccess() : PMSResult.Fail<Guid>("");
        }

        public async Task<PMSResult> SetHIdAsync(Guid hid)
        {
            await sessionStorage.SetItemAsync<Guid>("HId", hid);
            return PMSResult.Success();
        }

        public async Task<string> GetRegistrationCode()
        {
            // A missing code becomes an empty string, so the Equals call in SetRegistrationCode
            // never runs on null.
            return await sessionStorage.GetItemAsync<string>("RegistrationCode") ?? string.Empty;
        }

        public async Task SetDeviceName(string deviceName)
        {
            await sessionStorage.SetItemAsync("deviceName", deviceName);
        }

        public async Task SetReservationId(Guid reservationId)
        {
            await sessionStorage.SetItemAsync<Guid>("RId", reservationId);
        }
        public async Task SetReservationRoomId(Guid reservationRoomId)
        {
            await sessionStorage.SetItemAsync<Guid>("RRId", reservationRoomId);
        }
        public async Task<Guid?> GetReservationId()
        {
            return await sessionStorage.GetItemAsync<Guid?>("RId");
        }
        public async Task<Guid?> GetReservationRoomId()
        {
            return await sessionStorage.GetItemAsync<Guid?>("RRId");
        }

        /// <summary>
        /// The gateway is only asked for the host and hotel when the code differs from the stored
        /// one, so reopening the same link makes no extra call. If the lookup fails, the code, Host
        /// and HId are cleared, so no earlier hotel is used and the same link asks again.
        /// </summary>
        public async Task SetRegistrationCode(string registrationCode)
        {
            var storedRegistrationCode = await GetRegistrationCode();
            // The comparison is ordinal and case-sensitive, so a code that differs only in letter
            // case triggers a new gateway lookup.
            if (!storedRegistrationCode.Equals(registrationCode))
            {
                await sessionStorage.SetItemAsync<string>("RegistrationCode", registrationCode);

                var forwardingInformation = await proxy.GetForwardingInformationForRegistrationCode(registrationCode);
                if (forwardingInformation.IsSuccessfull)
                {
                    await SetHostAsync(forwardingInformation.Value.Host);
                    await SetHIdAsync(forwardingInformation.Value.HotelId);                    
                }
                else
                {
                    await sessionStorage.SetItemAsync<string>("RegistrationCode", string.Empty);
                    await SetHostAsync(string.Empty);
                    await SetHIdAsync(Guid.Empty);
                }
            }
        }
        /// <summary>
        /// This returns true only when the path has exactly two slash-separated segments, such as
        /// "code/id". An empty string, a single segment, or three or more segments give false, and
        /// the segment contents are not checked.
        /// </summary>
        public bool IsOrdererLink(string uri)
        {
            if (uri.Length > 0)
            {
                var parts = uri.Split('/');
                if ( parts.Length == 2)
                {
                    return true;
                }
            }
            return false;
        }
        public async Task HandleUri(string uri)
        {
            if (uri.Length > 0)
            {
                var parts = uri.Split('/');
                if (parts != null && parts.Length >= 2)
                {
                    // The path is read as code/reservationId/roomId. When the second segment is
                    // not a Guid, both indexes shift by one, giving code/x/reservationId/roomId.
                    int reservationIdIndex = 1;
                    int reservationRoomIdIndex = 2;
                    var reservationId = Guid.Empty;
                    var reservationRoomId = Guid.Empty;
                    var regCode = parts[0] ;

                    // TryParse writes Guid.Empty on failure, so any missing or unparsable id ends
                    // up stored as Guid.Empty.
                    if (Guid.TryParse(parts[reservationIdIndex], out reservationId))
                    {

                        if (reservationRoomIdIndex <= parts.Length - 1)
                        {
                            Guid.TryParse(parts[reservationRoomIdIndex], out reservationRoomId);
                        }
                        
                    }
                    else
                    {
                        // For "abc/xyz/g1/g2", "xyz" fails to parse, so the ids come from segments
                        // 2 and 3. For "abc/xyz", both bounds checks fail and both ids stay
                        // Guid.Empty.
                        reservationIdIndex++;
                        reservationRoomIdIndex++;
                        if (reservationIdIndex <= parts.Length - 1)
                        {
                            Guid.TryParse(parts[reservationIdIndex], out reservationId);
                        }

                        if (reservationRoomIdIndex <= parts.Length - 1)
                        {
                            Guid.TryParse(parts[reservationRoomIdIndex], out reservationRoomId);
                        }
                    }                  
                    
                    // Both ids are written on every handled path, even as Guid.Empty, so ids from
                    // an earlier link are replaced. The registration code is handled last.
                    await SetReservationId(reservationId);
                    await SetReservationRoomId(reservationRoomId);
                    await SetRegistrationCode(regCode);
                }                
                
            }
           
        }
    }
}
