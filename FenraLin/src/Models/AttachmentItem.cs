/*
 * Base class for an attachment, holding its AttachmentType, display image, name, optional file
 * path and raw bytes. The path constructor reads the whole file into Data right away, while the
 * bytes constructor leaves FilePath null. OpenAttachment opens FilePath, or, when that is null,
 * first writes Data into the app cache under the attachment's name; it then hands the path to the
 * iOS opener on iOS or to the Xamarin.Essentials Launcher elsewhere.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using FenraLin.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraLin.Models
{
    public abstract class AttachmentItem
    {
        protected byte[] _Data;
        protected AttachmentType _Fileending;
        protected string _Name;
        protected string _Path;
        protected ImageSource _Source;

        public AttachmentItem(AttachmentType fileending, ImageSource source, string name, string path)
        {
            _Fileending = fileending;
            _Source = source;
            _Name = name;
            _Path = path;
            _Data = File.ReadAllBytes(path);
        }

        /// <summary>
        /// Leaves _Path null, which OpenAttachment takes as the cue to write the bytes to the cache
        /// first.
        /// </summary>
        public AttachmentItem(AttachmentType fileending, ImageSource source, string name, byte[] data)
        {
            _Fileending = fileending;
            _Source = source;
            _Name = name;
            _Data = data;
        }

        public byte[] Data => _Data;

        public AttachmentType FileEnding => _Fileending;

        public ImageSource Source => _Source;

        public string Name => _Name;

        public string FilePath => _Path;

        /// <summary>
        /// On iOS the caller must pass iosFileOpener; on other platforms it is ignored.
        /// </summary>
        public virtual async Task OpenAttachment(IFileOpener iosFileOpener = null)
        {
            var filePath = FilePath;
            if (filePath == null)
            {
                // The cache file is named after _Name alone, so two attachments with the same name
                // share one cache file.
                var tmpPath = Path.Combine(FileSystem.CacheDirectory, _Name);
                // Create truncates any cached file with the same name before writing.
                using (var stream = new MemoryStream(_Data))
                using (var newStream = File.Create(tmpPath))
                {
                    await stream.CopyToAsync(newStream);
                }

                filePath = tmpPath;
            }

            if (Device.RuntimePlatform == Device.iOS)
                iosFileOpener.OpenPath(filePath);
            else
                await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(filePath) });
        }
    }
}
