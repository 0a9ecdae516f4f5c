/*
 * Builds PhotoAttachmentItem objects; for raw bytes the image itself becomes the item's source,
 * and the stream factory opens a fresh MemoryStream on each load so the image can be read again.
 */
using System.IO;
using FenraLin.Models.Attachments.Products;
using Xamarin.Forms;

namespace FenraLin.Models.Attachments.Factory
{
    public class PhotoFactory : AttachmentItemFactory
    {
        public PhotoFactory(AttachmentType fileType) : base(fileType)
        {
        }

        public override AttachmentItem GetAttachmentItem(ImageSource icon, string name, string path)
        {
            return new PhotoAttachmentItem(fileType, icon, name, path);
        }

        public override AttachmentItem GetAttachmentItem(string name, byte[] data)
        {
            return new PhotoAttachmentItem(fileType, ImageSource.FromStream(() => new MemoryStream(data)), name, data);
        }
    }
}
