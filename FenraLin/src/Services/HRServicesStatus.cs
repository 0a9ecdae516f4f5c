/*
 * Checks reachability of the HR and absence services and fetches payroll status, passing the
 * session's IsBgUser flag, organisation id and token through.
 */
using FenraLin.Integrations.API.AbsenceApi.Interfaces;
using FenraLin.Integrations.HrApi.Interfaces;
using System;
using System.Threading.Tasks;

namespace FenraLin.Services
{
    public class HRServicesStatus
    {
        private readonly IHrService _hrUserService;
        private readonly IAbsenceService _absenceService;
        private readonly Session _session;

        public HRServicesStatus(IHrService hrUserService, IAbsenceService absenceService, Session session)
        {
            _hrUserService = hrUserService;
            _absenceService = absenceService;
            _session = session;
        }

        public async Task<bool> CanConnectAll()
        {
            // Both checks run concurrently; the result is true only when both return true, and an
            // exception from either propagates from the await.
            var results = await Task.WhenAll(
                CanConnectAbsence(),
                CanConnectHrApi()
            );
            return Array.TrueForAll(results, x => x);
        }

        public async Task<bool> CanConnectHrApi()
        {
            return await _hrUserService.CanConnect(_session.IsBgUser);
        }

        public async Task<bool> CanConnectAbsence()
        {
            return await _absenceService.CanConnect(_session.IsBgUser);
        }

        public async Task<bool> UpdatePayrollStatus()
        {
            // Reads organisation id and JwtToken from the session at call time, so a later session
            // change affects the next call.
            return await _hrUserService.GetPayrollStatus(_session.OrganisationId, _session.JwtToken, _session.IsBgUser);
        }
    }
}
