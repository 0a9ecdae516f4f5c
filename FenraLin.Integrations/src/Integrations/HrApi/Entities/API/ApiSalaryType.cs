namespace FenraLin.Integrations.HrApi.Entities.API
{
    /// <summary>
    /// A salary code as the HR API lists it for an employee or an organisation, with the options
    /// that say which of its fields the registration may fill.
    /// </summary>
    public class ApiSalaryType
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public ApiSalaryTypeOptions Options { get; set; }
    }

    public class ApiSalaryTypeOptions
    {
        public SalaryCodeFieldOption HasUnits { get; set; }
        public SalaryCodeFieldOption HasRate { get; set; }
        public SalaryCodeFieldOption HasAmount { get; set; }

        /// <summary>
        /// The app registers units and amounts only, so a code that requires its rate cannot be
        /// registered from it.
        /// </summary>
        public bool HasAnyUnsupportedCodeAsRequired()
        {
            return HasRate == SalaryCodeFieldOption.Required;
        }
    }

    /// <summary>
    /// One value of a salary registration as the HR API returns it.
    /// </summary>
    public class ApiSalaryRegistrationElement
    {
        public string Id { get; set; }
        public SalaryRegistrationElementType? SalaryRegistrationElementType { get; set; }
        public string Value { get; set; }
        public string SalaryItemElementDescription { get; set; }
        public uint? ServiceAgencyId { get; set; }
    }
}
