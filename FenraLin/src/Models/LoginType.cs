namespace FenraLin.Models
{
    /// <summary>
    /// PERMISSION TYPE (1 = employee, 2 = employee with leader privilege, 3 = leader/supervisor)
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// Employee starts at 1, matching the numbers in the summary; Admin (4) is not in it.
        /// </summary>
        Undefined = 0,
        Employee,
        EmployeeWithLeaderPrivillige,
        Leader,
        Admin
    }
}
