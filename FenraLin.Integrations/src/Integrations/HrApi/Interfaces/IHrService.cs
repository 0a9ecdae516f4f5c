/*
 * Contract for an HR service covering real-time balances, payroll status, salary registrations and
 * salary types for an employee or an organisation. Each call passes a token and the isBgUser flag,
 * and CanConnect comes from ICanConnect.
 */
using FenraLin.Integrations.HrApi.Entities.API;
using FenraLin.Integrations.RequestProvider.API.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenraLin.Integrations.HrApi.Interfaces
{
    public interface IHrService : ICanConnect
    {
        Task<List<RealTimeSaldiDTO>> GetRealTimeSaldi(int employeeId, int organisationId, int payrollSetupId, string jwt, bool isBgUser);

        Task<bool> GetPayrollStatus(int organisationId, string token, bool isBgUser);

        Task<SalaryRegistration> GetSalaries(int organisationId, int employeeId, string token, bool isBgUser);

        /// <summary>
        /// Unlike the other calls here, the token comes before the payload.
        /// </summary>
        Task<SalaryRegistration> PostSalary(int organisationId, int employeeId, string jwtToken, PostSalaryRegistration postSalaryRegistration, bool isBgUser);

        Task<List<ApiSalaryType>> GetSalaryTypes(int organisationId, int employeeId, string token, bool isBgUser);
    }
}
