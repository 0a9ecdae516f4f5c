/*
 * Describes one absence type returned by the absence-type endpoints: code, name, units,
 * enabled/protected/payroll flags and a category.
 */
namespace FenraLin.Integrations.API.AbsenceApi.Entities.DTO
{
    public class AbsenceTypeDto
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsProtected { get; set; }
        public bool IsPayrollCode { get; set; }
        public string Category { get; set; }
    }
}
