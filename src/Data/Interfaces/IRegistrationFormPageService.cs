/*
 * Contract for the guest registration form page, built on IPageServiceBase over ReservationDTO. It
 * loads page information from a URI and supplies salutation and nation lists. It saves reservation
 * rooms, submits guest data with an optional signature, and exposes the current reservation and
 * its condition field settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Clients.Shared.ViewModels;
using PMS.Blazor.Shared.Interfaces;
using PMS.Shared.Core.DTOs.MasterDataModule.Nations;
using PMS.Shared.Core.DTOs.MasterDataModule.Salutations;
using PMS.Shared.Core.DTOs.ReservationModule.Registration;
using PMS.Shared.Core.DTOs.ReservationModule.Reservations;
using PMS.Shared.Core.DTOs.Shared;

namespace GuestApp.Blazor.ReservationModule.Data.Interfaces
{
    public interface IRegistrationFormPageService : IPageServiceBase<ReservationDTO>
    {
        public Task<RegistrationFormPageInformationDTO> GetRegistrationFormPageInfosAsync(string uri);
        public Task<IEnumerable<SalutationDTO>> GetSalutationsAsync();
        /// <summary>
        /// Omitting the argument passes true.
        /// </summary>
        public Task<IEnumerable<NationDTO>> GetNationsAsync(bool onlyEnabledNations = true);
        public Task<PMSResult<EditContactsFromRegistrationFormResponseDTO>> SaveReservationRoomsAsync(RegistrationFormReservationDTO reservation);
        /// <summary>
        /// Errors come back as a tuple, not a PMSResult, so callers read errorMessage beside the
        /// reservation; signature is null when not supplied.
        /// </summary>
        public Task<(RegistrationFormReservationDTO reservation, string errorMessage)> SubmitGuestDataAsync(
            RegistrationFormReservationDTO reservation, string signature = null);
        /// <summary>
        /// Synchronous, unlike the other members of this contract.
        /// </summary>
        public RegistrationFormReservationDTO GetActualReservation();
        public Task<List<ConditionFieldSettingViewModel>> GetRegistrationFormConditionFieldSettingsAsync(List<ReservationConditionFieldDTO> reservationConditionFields,
                                                     Guid reservationId);
    }
}
