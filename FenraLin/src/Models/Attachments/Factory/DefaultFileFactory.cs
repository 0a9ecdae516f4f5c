/*
 * Factory for file types without a dedicated factory: it builds DefaultAttachmentItem with the
 * caller's icon when given a path, and with the generic icon from AttachmentService.GetIcon("?")
 * when given bytes.
 */
using FenraLin.Models.Attachments.Products;
using FenraLin.Services;
using Xamarin.Forms;

namespace FenraLin.Models.Attachments.Factory
{
    public class DefaultFileFactory : AttachmentItemFactory
    {

        public DefaultFileFactory(AttachmentType fileType) : base(fileType)
        {
        }

        public override AttachmentItem GetAttachmentItem(ImageSource icon, string name, string path)
        {
            return new DefaultAttachmentItem(fileType, icon, name, path);
        }
       
        public override AttachmentItem GetAttachmentItem(string name, byte[] data)
        {
            var icon = AttachmentService.GetIcon("?");
            return new DefaultAttachmentItem(fileType, icon, name, data);
        }
    }
}
