/*
 * Data shapes describing a user: identity and organisation, a role, keyed security rights and
 * modules. HrUserDto ties them together, and security is looked up by string key in two
 * dictionaries, one holding CRUD flag sets and one plain on/off rights.
 */
using System.Collections.Generic;

namespace FenraLin.Integrations.API.AbsenceApi.Entities.DTO
{
    public class HrUserDto
    {
        public int UserId { get; set; }
        public int OrganisationId { get; set; }
        /// <summary>
        /// Nullable, so a user may have no employee id.
        /// </summary>
        public int? EmployeeId { get; set; }
        public string UserName { get; set; }
        public string LogonUserId { get; set; }
        public int PayrollSetupId { get; set; }
        public bool IsAppEnabled { get; set; }
        public FlexibleRoleDto FlexibleRole { get; set; }
        public UserSecurityFunctions SecurityFunctions { get; set; }
        public List<ModuleDto> Modules { get; set; }
    }

    public class FlexibleRoleDto
    {
        public int Id { get; set; }
        public int NameTextId { get; set; }
        public int OrganisationId { get; set; }
        public string Description { get; set; }
        public int? DerivationCode { get; set; }
    }

    public class UserSecurityFunctions
    {
        /// <summary>
        /// Each value may combine several CrudType flags, so test a right with a bitwise AND; for
        /// example, Read | Update is 2 | 4 = 6.
        /// </summary>
        public Dictionary<string, CrudType> CrudSecurity { get; set; }
        public Dictionary<string, bool> BooleanSecurity { get; set; }
    }

    public class ModuleDto
    {
        public int ModuleId { get; set; }
        public int ProductId { get; set; }
        public string Name { get; set; }
        public bool IsOrganisationModule { get; set; }
        public bool IsActive { get; set; }
    }
}
