/*
 * Attachment item built by PhotoFactory; both constructors pass straight to AttachmentItem, so a
 * path is read into memory at once and bytes leave FilePath null.
 */
using Xamarin.Forms;

namespace FenraLin.Models.Attachments.Products
{
    public class PhotoAttachmentItem : AttachmentItem
    {
        public PhotoAttachmentItem(AttachmentType fileending, ImageSource source, string name, string path) : base(
            fileending, source, name, path)
        {
        }

        public PhotoAttachmentItem(AttachmentType fileending, ImageSource source, string name, byte[] data) : base(
            fileending, source, name, data)
        {
        }
    }
}
