/*
 * Body of the absence list request: the employee, a From–To window and a type filter that
 * GetAbsences sets to 0.
 */
using System;

namespace FenraLin.Integrations.API.AbsenceApi.Entities.Request
{
    public class AbsenceListRequest
    {
        public int EmployeeId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public int TypeId { get; set; }
    }
}
