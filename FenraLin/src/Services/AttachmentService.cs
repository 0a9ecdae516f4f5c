/*
 * Produces and opens AttachmentItem objects for camera photos, library photos and picked files.
 * SolveAttachment dispatches on the requested action. Each acquisition path copies the chosen
 * content into the app cache directory. It then asks AttachmentItemFactory, chosen by file
 * extension, to build the item with an icon or image source, a display name and the cached path.
 * Opening delegates to the item itself with the optional file opener given at construction.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenraLin.Interfaces;
using FenraLin.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Prism.Navigation;
using System.ComponentModel;
using FFImageLoading;
using FFImageLoading.Transformations;

namespace FenraLin.Services
{
    public class AttachmentService : IAttachmentService
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly INavigationService _navigationService;
        private readonly IFileOpener _iosFileOpener;

        public AttachmentService(ITranslationProvider translationProvider, INavigationService navigationService, IFileOpener iosFileOpener = null)
        {
            _translationProvider = translationProvider;
            _navigationService = navigationService;
            _iosFileOpener = iosFileOpener;
        }

        public async Task<AttachmentItem> SolveAttachment(AttachmentAction arg, AttachmentItem optional = null)
        {
            // OpenAttachment hands back the same item it was given, RemoveAttachment returns null
            // so the caller drops its item, and an unlisted action value throws.
            switch (arg)
            {
                case AttachmentAction.UseCamera:
                    return await TakePictureWithCamera().ConfigureAwait(false);
                case AttachmentAction.OpenAttachment:
                    if(optional != null)
                    {
                        await OpenAttachment(optional).ConfigureAwait(false);
                    }
                    return optional;
                case AttachmentAction.RemoveAttachment:
                    return null;
                case AttachmentAction.PickFileFromSystem:
                    return await SelectFromFile().ConfigureAwait(false);
                case AttachmentAction.PickPhotoFromLibrary:
                    return await PickPictureFromLibrary().ConfigureAwait(false);
                default:
                    throw new InvalidEnumArgumentException("AttachmentItem must be initialized before opening it.");
            }
        }

        private async Task<AttachmentItem> SelectFromFile()
        {
            // Mixes Apple type identifiers and MIME types in one list, and the same list is
            // offered to every platform in the picker dictionary below.
            var supportedFileEndings = new[]{
                 "public.utf8-plain-text",
                    "public.plain-text",
                    "public.text",
                    "public.png",
                    "public.jpeg",
                    "com.microsoft.bmp",
                    "public.composite-content",
                    "com.adobe.pdf",
                    "public.image",
                    "public.file-url",
                    "com.microsoft.word.doc",
                    "application/msword",
                    "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                    "application/pdf",
                    "application/vnd.ms-excel",
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                    "com.adobe.pdf",
                    "org.openxmlformats.wordprocessingml.document",
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                    "application/msword",
                    "application/vnd.ms-excel",
            };
            var fileTypes = new FilePickerFileType(new System.Collections.Generic.Dictionary<DevicePlatform, System.Collections.Generic.IEnumerable<string>> {
                { DevicePlatform.iOS, supportedFileEndings },
                { DevicePlatform.Android, supportedFileEndings },
                { DevicePlatform.macOS, supportedFileEndings },
                { DevicePlatform.tvOS, supportedFileEndings },
                { DevicePlatform.watchOS, supportedFileEndings },
            });

            var options = new PickOptions()
            {
                PickerTitle = _translationProvider.TokenToText("ATTACH_DOCUMENT", "Vedhæft dokument"),
                FileTypes = fileTypes
            };
            try
            {
                var result = await FilePicker.PickAsync(options).ConfigureAwait(false);
                if (result != null)
                {
                    string filePath = await saveToTmpPath(result).ConfigureAwait(false);
                    // Takes the text after the last dot, so "report.v2.pdf" gives "pdf"; a name
                    // without any dot yields the whole name.
                    var fileending = result.FileName.Split(".").Last();
                    var icon = GetIcon(fileending) ?? ImageSource.FromFile("help");
                    return AttachmentItemFactory.FindFactory(fileending).GetAttachmentItem(icon, result.FileName, filePath);
                }
            }
            catch (Exception ex)
            {
                // The user canceled or something went wrong
            }

            // Reached on cancel, on any exception during picking or copying, and when the picker
            // returns no result.
            return null;
        }

        /// <summary>
        /// Matches by prefix against pdf, doc and xls, so "docx" maps to the doc icon and "xlsx" to
        /// xls; anything else keeps the help icon. The comparison is case-sensitive, so "PDF" falls
        /// back to help.
        /// </summary>
        public static ImageSource GetIcon(string fileending)
        {
            var icon = ImageSource.FromFile("help");
            foreach (var validFormat in new[] { "pdf", "doc", "xls" })
            {
                if (fileending.StartsWith(validFormat))
                {
                    icon = ImageSource.FromFile(validFormat);
                }
            }
            return icon;
        }

        private async Task<AttachmentItem> PickPictureFromLibrary()
        {
            try
            {
                FileResult photo = await MediaPicker.PickPhotoAsync();
                // saveToTmpPath returns null for a null photo, which is how a cancelled pick ends
                // with a null result.
                string photoPath = await saveToTmpPath(photo).ConfigureAwait(false);

                if (photoPath == null) return null;
                if (photo != null)
                {
                    var fileending = photo.FileName.Split(".").Last();
                    // The stream is opened here and captured by the image source factory, which
                    // hands back this same stream each time it is invoked.
                    Stream stream = await photo.OpenReadAsync();
                    
                    return AttachmentItemFactory.FindFactory(fileending).GetAttachmentItem(ImageSource.FromStream(() => stream), photo.FileName, photoPath);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
                throw ex;
            }
            return null;
        }

        /// <summary>
        /// Copies the picked content into the cache directory under its original file name.
        /// File.Create truncates any existing file there, so two files with the same name leave
        /// only the latest content.
        /// </summary>
        private static async Task<string> saveToTmpPath(FileResult photo)
        {
            // save the file into local storage
            if (photo == null)
            {
                return null;
            }
            string tmpPath = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

            using (var stream = await photo.OpenReadAsync().ConfigureAwait(false))
            {
                using (var newStream = File.Create(tmpPath))
                {
                    await stream.CopyToAsync(newStream).ConfigureAwait(false);
                }
            }

            return tmpPath;
        }

        private async Task OpenAttachment(AttachmentItem attachment)
        {
            // Opening is left to the item, which receives the file opener that may be null when
            // none was injected.
            await attachment.OpenAttachment(_iosFileOpener).ConfigureAwait(false);
        }

        private async Task<AttachmentItem> TakePictureWithCamera()
        {
            try
            {
                FileResult photo = await MediaPicker.CapturePhotoAsync();

                if (photo == null)
                {
                    return null;
                }
                // save the file into local storage
                var fileNameAsJpg = _translationProvider.TokenToText("System.Attachment", "Vedhæftning") + ".jpg";
                // The name is fixed per language, so each capture overwrites the previous photo at
                // this path.
                string filePath = Path.Combine(FileSystem.CacheDirectory, fileNameAsJpg);
                using (var streamReader = new StreamReader(await photo.OpenReadAsync().ConfigureAwait(false)))
                {
                    using (var memoryStream = new MemoryStream())
                    {

                        streamReader.BaseStream.CopyTo(memoryStream);
                        Stream processed;
                        // On iOS the image is rotated by 90 degrees, elsewhere it is downsampled;
                        // both re-read the photo from the FileResult and encode JPEG at quality
                        // 80.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            processed = await ImageService.Instance
                                .LoadStream(token => photo.OpenReadAsync())
                                .Transform(new RotateTransformation(90))
                                .AsJPGStreamAsync(80).ConfigureAwait(false);
                        }
                        else
                        {
                            processed = await ImageService.Instance
                                .LoadStream(token => photo.OpenReadAsync())
                                .DownSample()
                                .AsJPGStreamAsync(80).ConfigureAwait(false);
                        }

                        using (var newStream = File.Create(filePath))
                        {
                            await processed.CopyToAsync(newStream).ConfigureAwait(false);
                        }
                    }
                }
                
                // The factory is chosen from the captured photo's own extension, while the item's
                // name and path use the translated .jpg name.
                var fileending = photo.FileName.Split(".").Last();
                // Opens the saved file once; the image source keeps returning this same stream.
                var imageSourceStream = File.OpenRead(filePath);
                return AttachmentItemFactory.FindFactory(fileending).GetAttachmentItem(ImageSource.FromStream(() => imageSourceStream), fileNameAsJpg, filePath);
            }
            catch (Exception ex)
            {
                // Failures are written to the console and rethrown, unlike the file picker path,
                // which returns null.
                System.Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
                throw ex;
            }
        }
    }
}
