namespace FenraLin.Models
{
	/// <summary>
	/// Numeric values are explicit, so members must keep them when the list is reordered.
	/// </summary>
	public enum SalaryInputType
	{
		Unknown = 0,
		Units = 1,
		Rate = 2,
		Amount = 3,
		EmployeeProcent = 4,
		DontReduce = 5,
		EmployerPensionAmount = 6,
		EmployerPensionProcent = 7,
		Basis = 8,
		Total = 9,
		Year = 10,
		// The approval pages name the same inputs otherwise.
		Information = Unknown,
		Input = Unknown,
		Quantity = Units,
		Buffer = Amount,
		OverrideAmount = Total
	}
}
