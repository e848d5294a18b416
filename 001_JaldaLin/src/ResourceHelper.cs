using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    /// <summary>
    /// Reads the files the app ships inside its assembly (embedded resources): images, firmware,
    /// manuals, release notes, sounds, indexedcolor.json and the default settings.jaldalin. Each
    /// is embedded under its file name (LogicalName), and a name ending in "." + file name is
    /// found too.
    /// </summary>
    public static class ResourceHelper
    {
        private static readonly Assembly _assembly = typeof(ResourceHelper).Assembly;

        /// <summary>
        /// The file names of all shipped resources.
        /// </summary>
        public static IEnumerable<string> GetAllResources()
        {
            return _assembly.GetManifestResourceNames().ToList();
        }

        /// <summary>
        /// The resource's stream, or null when the app ships no such file. By default the stream
        /// is copied to memory, so it can seek and outlives nothing.
        /// </summary>
        public static Stream GetResourceStream(string name, bool readToMemoryStream = true)
        {
            var resourceName = FindResourceName(name);
            if (resourceName == null)
                return null;

            var stream = _assembly.GetManifestResourceStream(resourceName);
            if (stream == null || !readToMemoryStream)
                return stream;

            using (stream)
            {
                var memory = new MemoryStream();
                stream.CopyTo(memory);
                memory.Position = 0;
                return memory;
            }
        }

        /// <summary>
        /// The resource read as UTF-8 text, or null when the app ships no such file.
        /// </summary>
        public static string GetResourceAsString(string name, bool readToMemoryStream = true)
        {
            using var stream = GetResourceStream(name, readToMemoryStream);
            if (stream == null)
                return null;

            using var reader = new StreamReader(stream, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Copies the resource into the directory under its own name and returns the file path; an
        /// existing file is kept unless overwrite is set.
        /// </summary>
        public static string GetResourceAsFile(string name, string directory, bool overwrite)
        {
            var path = Path.Combine(directory, name);
            if (File.Exists(path) && !overwrite)
                return path;

            using var stream = GetResourceStream(name, false);
            if (stream == null)
                return null;

            Directory.CreateDirectory(directory);
            using var file = File.Create(path);
            stream.CopyTo(file);
            return path;
        }

        /// <summary>
        /// A shipped image as an image source; a name the assembly does not hold is left to the
        /// app's own images (MauiImage), which show nothing where the file is missing.
        /// </summary>
        public static ImageSource GetImageSource(string name)
        {
            if (FindResourceName(name) == null)
                return ImageSource.FromFile(name);

            return ImageSource.FromStream(() => GetResourceStream(name));
        }

        private static string FindResourceName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            return _assembly.GetManifestResourceNames().FirstOrDefault(n =>
                n.Equals(name, StringComparison.OrdinalIgnoreCase) ||
                n.EndsWith("." + name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
