// Stand-in data for the company's services: the seed file (organisations, users with their
// sign-in details, absence and salary codes, projects, entitlements, addresses) the servers start from.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace FenraLin.Servers
{
    public class Seed
    {
        public List<SeedOrganisation> Organisations { get; set; }
        public List<SeedUser> Users { get; set; }
        public List<SeedAbsenceType> AbsenceTypes { get; set; }
        public List<SeedProject> Projects { get; set; }
        public List<SeedSalaryType> SalaryTypes { get; set; }
        public List<SeedEntitlement> Entitlements { get; set; }
        public List<SeedAddress> Addresses { get; set; }

        public static Seed Load(string path)
        {
            return JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }
    }

    public class SeedOrganisation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool PayrollLocked { get; set; }
        public List<SeedModule> Modules { get; set; }
    }

    public class SeedModule
    {
        public int ModuleId { get; set; }
        public int ProductId { get; set; }
        public string Name { get; set; }
        public bool IsOrganisationModule { get; set; }
        public bool IsActive { get; set; }
    }

    public class SeedUser
    {
        public string SsoId { get; set; }
        public string Cvr { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Pin { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public int UserId { get; set; }
        public int EmployeeId { get; set; }
        public int OrganisationId { get; set; }
        public int PayrollSetupId { get; set; }
        public bool IsAppEnabled { get; set; }
        public SeedRole Role { get; set; }
        public Dictionary<string, int> CrudSecurity { get; set; }
        public Dictionary<string, bool> BooleanSecurity { get; set; }

        public bool IsLeader => BooleanSecurity.TryGetValue("ApproveItems", out var approves) && approves;
        public string Initials => $"{GivenName.FirstOrDefault()}{FamilyName.FirstOrDefault()}";
    }

    public class SeedRole
    {
        public int Id { get; set; }
        public int NameTextId { get; set; }
        public string Description { get; set; }
    }

    public class SeedAbsenceType
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsProtected { get; set; }
        public bool IsPayrollCode { get; set; }
        public string Category { get; set; }
    }

    public class SeedProject
    {
        public int ProjectId { get; set; }
        public string ProjectNumber { get; set; }
        public string Name { get; set; }
        public System.DateTime? StartDate { get; set; }
        public System.DateTime? EndDate { get; set; }
        public List<string> AbsenceCodes { get; set; }
        public List<string> SalaryCodes { get; set; }
    }

    public class SeedSalaryType
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public Dictionary<string, string> Options { get; set; }
    }

    public class SeedEntitlement
    {
        public int SetupCategoryId { get; set; }
        public string Name { get; set; }
        public string Hint { get; set; }
        public string Icon { get; set; }
        public int BalanceUnit { get; set; }
        public decimal Amount { get; set; }
        public List<string> Codes { get; set; }

        /// <summary>
        /// The payroll's salary part that holds what is left of this year's earning (0: none).
        /// </summary>
        public int SalaryPart { get; set; }
    }

    public class SeedAddress
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string PlaceName { get; set; }
        public double Lon { get; set; }
        public double Lat { get; set; }
    }
}
