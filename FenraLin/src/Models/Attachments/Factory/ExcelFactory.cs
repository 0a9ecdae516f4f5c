/*
 * Builds ExcelAttachmentItem objects with the factory's stored type, using the caller's icon for a
 * file path and the "xls" icon from AttachmentService for raw bytes.
 */
using FenraLin.Models.Attachments.Products;
using FenraLin.Services;
using Xamarin.Forms;

namespace FenraLin.Models.Attachments.Factory
{
    public class ExcelFactory : AttachmentItemFactory
    {
        public ExcelFactory(AttachmentType fileType) : base(fileType)
        {
        }

        public override AttachmentItem GetAttachmentItem(ImageSource icon, string name, string path)
        {
            return new ExcelAttachmentItem(fileType, icon, name, path);
        }

        public override AttachmentItem GetAttachmentItem(string name, byte[] data)
        {
            var icon = AttachmentService.GetIcon("xls");
            return new ExcelAttachmentItem(fileType, icon, name, data);
        }
    }
}
