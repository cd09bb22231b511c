/*
 * Declares a two-method contract pairing event registration with event disposal.
 */
namespace GuestApp.Blazor.ReservationModule.Data.Interfaces
{
    public interface IHttpInterceptor
    {
        void RegisterEvents();
        void DisposeEvents();
    }
}
