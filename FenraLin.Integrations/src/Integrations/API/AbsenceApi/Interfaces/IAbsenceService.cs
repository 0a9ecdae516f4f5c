/*
 * Contract for reading and changing absences and listing projects for one employee in an
 * organisation. Every call takes the caller's token, the isBgUser flag and a user id. The contract
 * also carries the connection test from ICanConnect.
 */
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;
using FenraLin.Integrations.RequestProvider.API.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenraLin.Integrations.API.AbsenceApi.Interfaces
{
    public interface IAbsenceService : ICanConnect
    {
        Task<List<AbsenceGroupDto>> GetAbsences(int organisationId, int employeeId, string token, bool isBgUser, int userId);
        Task<AbsenceGroupDto> PostAbsence(int organisationId, int employeeId, AbsenceActionRequest absence, string token, bool isBgUser, int userId);
        Task<bool> DeleteAbsenceGroup(int organisationId, int employeeId, AbsenceDeleteRequest request, string token, bool isBgUser, int userId);
        Task<List<ProjectDto>> GetProjects(int organisationId, int employeeId, string token, bool isBgUser, int userId);
    }
}
