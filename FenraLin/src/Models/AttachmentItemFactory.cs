/*
 * Chooses a factory from a file-type string and builds attachment items through it. FindFactory
 * parses the string into AttachmentType, ignoring case, and sends image types, XLS/XLSX, DOC/DOCX
 * and PDF to their own factories. When parsing fails, it falls back to DefaultFileFactory. Each
 * factory keeps the parsed type in fileType and stamps it on every item it builds.
 */
using FenraLin.Database.Models;
using FenraLin.Models.Attachments.Factory;
using FenraLin.Services;
using System;
using Xamarin.Forms;

namespace FenraLin.Models
{
    public abstract class AttachmentItemFactory
    {
        protected AttachmentType fileType;

        protected AttachmentItemFactory(AttachmentType fileType)
        {
            this.fileType = fileType;
        }

        public static AttachmentItemFactory FindFactory(string type)
        {
            // For example, "pdf" gives PdfFactory, "Jpeg" gives PhotoFactory with JPEG, and text
            // naming no member gives DefaultFileFactory. A value that parses but has no case, such
            // as "DEFAULT" or a bare number, throws ArgumentOutOfRangeException.
            if (Enum.TryParse(typeof(AttachmentType), type, true, out object fileEnding))
                switch (fileEnding)
                {
                    case AttachmentType.PNG:
                    case AttachmentType.JPG:
                    case AttachmentType.JPEG:
                        return new PhotoFactory((AttachmentType) fileEnding);

                    case AttachmentType.XLS:
                    case AttachmentType.XLSX:
                        return new ExcelFactory((AttachmentType) fileEnding);

                    case AttachmentType.DOC:
                    case AttachmentType.DOCX:
                        return new DocsFactory((AttachmentType) fileEnding);

                    case AttachmentType.PDF:
                        return new PdfFactory((AttachmentType) fileEnding);

                    default:
                        throw new ArgumentOutOfRangeException();
                }

            return new DefaultFileFactory(AttachmentType.DEFAULT);
        }

        public AttachmentItem GetAttachmentItem(FileAttachment file)
        {
            // Both the name and the bytes must be present; the bytes overload then lets each
            // subclass pick the icon.
            if (file.FileName != null && file.FileData != null)
                return GetAttachmentItem(file.FileName, file.FileData);

            throw new ArgumentException(string.Format(
                    "Expected file with data not null. Received data:{0}, and name:{1}", file.FileData,
                    file.FileName)
            );
        }

        public abstract AttachmentItem GetAttachmentItem(ImageSource icon, string name, string path);

        public abstract AttachmentItem GetAttachmentItem(string name, byte[] data);
    }
}
