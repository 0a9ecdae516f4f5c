/*
 * Builds PdfAttachmentItem objects with the factory's stored type, using the caller's icon for a
 * file path and the "pdf" icon from AttachmentService for raw bytes.
 */
using FenraLin.Models.Attachments.Products;
using FenraLin.Services;
using Xamarin.Forms;

namespace FenraLin.Models.Attachments.Factory
{
    public class PdfFactory : AttachmentItemFactory
    {
        public PdfFactory(AttachmentType fileType) : base(fileType)
        {
        }

        public override AttachmentItem GetAttachmentItem(ImageSource icon, string name, string path)
        {
            return new PdfAttachmentItem(fileType, icon, name, path);
        }
       
        public override AttachmentItem GetAttachmentItem(string name, byte[] data)
        {
            var icon = AttachmentService.GetIcon("pdf");
            return new PdfAttachmentItem(fileType, icon, name, data);
        }
    }
}
