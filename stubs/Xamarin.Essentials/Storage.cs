// Stands in for Xamarin.Essentials: Preferences and SecureStorage, each value kept in a file under
// the app data folder so it outlives the process.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly KeyFiles Files = new KeyFiles("preferences");

        public static bool ContainsKey(string key) => Files.Read(key) != null;

        public static string Get(string key, string defaultValue) => Files.Read(key) ?? defaultValue;

        public static void Set(string key, string value) => Files.Write(key, value);

        public static void Remove(string key) => Files.Delete(key);
    }

    public static class SecureStorage
    {
        private static readonly KeyFiles Files = new KeyFiles("securestorage");

        public static Task<string> GetAsync(string key) => Task.FromResult(Files.Read(key));

        /// <summary>
        /// A null value deletes the key here, where Xamarin.Essentials throws
        /// ArgumentNullException, and the value is written as plain UTF-8 text in a file rather
        /// than encrypted with the Android Keystore as Xamarin.Essentials does.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            Files.Write(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Files.Delete(key);
    }

    /// <summary>
    /// One file per key in a folder of the app data folder; the file name is the key in hex.
    /// </summary>
    internal sealed class KeyFiles
    {
        private readonly object _sync = new object();
        private readonly string _folder;

        public KeyFiles(string folder)
        {
            _folder = folder;
        }

        public string Read(string key)
        {
            lock (_sync)
            {
                var path = PathOf(key);
                return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
            }
        }

        public void Write(string key, string value)
        {
            lock (_sync)
            {
                if (value == null)
                {
                    Delete(key);
                    return;
                }
                var path = PathOf(key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, value, Encoding.UTF8);
            }
        }

        public bool Delete(string key)
        {
            lock (_sync)
            {
                var path = PathOf(key);
                if (!File.Exists(path))
                    return false;
                File.Delete(path);
                return true;
            }
        }

        private string PathOf(string key)
        {
            var name = BitConverter.ToString(Encoding.UTF8.GetBytes(key)).Replace("-", "");
            return Path.Combine(FileSystem.AppDataDirectory, _folder, name);
        }
    }
}
