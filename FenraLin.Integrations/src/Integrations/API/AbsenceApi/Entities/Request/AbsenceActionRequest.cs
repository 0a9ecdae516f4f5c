/*
 * Body of the PUT that creates or updates an absence: the employee, the absence group itself and a
 * map of decimal balances keyed by int.
 */
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using System.Collections.Generic;

namespace FenraLin.Integrations.API.AbsenceApi.Entities.Request
{
    public class AbsenceActionRequest
    {
        public int EmployeeId { get; set; }
        public AbsenceGroupDto Absence { get; set; }
        public Dictionary<int, decimal> Balances { get; set; }
    }
}
