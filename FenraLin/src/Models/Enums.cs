/*
 * Enums for paying status, features and attachment file types; PayingType starts at 1, and Feature
 * reserves 0 for Undefined.
 */
namespace FenraLin.Models
{
    public enum PayingType
    {
        Paying = 1,
        NotPaying = 2
    }

    public enum Feature
    {
        Undefined = 0,
        Absence, Salary, Projects
    }

    public enum AttachmentType
    {
        PNG, JPG, JPEG, XLS, XLSX, DOC, DOCX, PDF, DEFAULT
    }
}
