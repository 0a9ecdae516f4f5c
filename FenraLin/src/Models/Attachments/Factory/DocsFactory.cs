/*
 * Builds DocsAttachmentItem objects with the factory's stored type, using the caller's icon for a
 * file path and the "doc" icon from AttachmentService for raw bytes.
 */
using FenraLin.Models.Attachments.Products;
using FenraLin.Services;
using Xamarin.Forms;

namespace FenraLin.Models.Attachments.Factory
{
    public class DocsFactory : AttachmentItemFactory
    {
        public DocsFactory(AttachmentType fileType) : base(fileType)
        {
        }

        public override AttachmentItem GetAttachmentItem(ImageSource icon, string name, string path)
        {
            return new DocsAttachmentItem(fileType, icon, name, path);
        }
        public override AttachmentItem GetAttachmentItem(string name, byte[] data)
        {
            var icon = AttachmentService.GetIcon("doc");
            return new DocsAttachmentItem(fileType, icon, name, data);
        }
    }
}
