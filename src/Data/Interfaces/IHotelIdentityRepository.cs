/*
 * Declares storage for a hotel's identity and a guest's session values. Hotel id and host come
 * back wrapped in PMSResult. The registration code comes back as a plain string, and the
 * reservation ids as nullable Guid.
 */
using System;
using System.Threading.Tasks;
using PMS.Shared.Core.DTOs.Shared;

namespace GuestApp.Blazor.ReservationModule.Data.Interfaces
{
    public interface IHotelIdentityRepository
    {
        Task<PMSResult<Guid>> GetHIdAsync();
        Task<PMSResult<string>> GetHostAsync();
        Task<PMSResult> SetHIdAsync(Guid hid);
        Task<PMSResult> SetHostAsync(string host);
        Task<string> GetRegistrationCode();
        Task SetDeviceName(string deviceName);
        Task SetRegistrationCode(string registrationCode);
        /// <summary>
        /// This is the only synchronous member, so callers can test a URI without awaiting.
        /// </summary>
        bool IsOrdererLink(string uri);
        Task HandleUri(string uri);
        Task SetReservationId(Guid reservationId);
        Task SetReservationRoomId(Guid reservationRoomId);
        Task<Guid?> GetReservationId();
        Task<Guid?> GetReservationRoomId();
    }
}
