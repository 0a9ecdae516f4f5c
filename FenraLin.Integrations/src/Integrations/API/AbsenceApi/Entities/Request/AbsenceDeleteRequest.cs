/*
 * Body of the DELETE request that removes one employee's absence group by GroupId.
 */
namespace FenraLin.Integrations.API.AbsenceApi.Entities.Request
{
    public class AbsenceDeleteRequest
    {
        public int EmployeeId { get; set; }
        public string GroupId { get; set; }
    }
}
