/*
 * Finds and deletes files in the player's root folder by matching file names against
 * case-insensitive regexes, so Clip.MP4 matches \.mp4$. The names are cached in a list when the
 * object is built. FindZip and CleanAllExceptDownload reload that list from disk, while the other
 * lookups read the cached list. After the folder changes, a caller must use a refreshing method or
 * a new instance. The delete methods also drop each deleted name from the cache.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace JaldaLin
{
    /// <summary>
    /// Wraps simple operation with finding files in container folder(endsWith, startsWith)
    /// </summary>
    public class FileFinder
    {
        List<string> _names;

        public FileFinder()
        {
            // cache names because we need to iterate through them multiple times
            var extractFolder = new DirectoryInfo(PlayerFileTools.RootFilePath);
            _names = extractFolder.EnumerateFiles().Select(f => f.Name).ToList();
        }
        private void RefreshNames()
        {
            var extractFolder = new DirectoryInfo(PlayerFileTools.RootFilePath);
            _names = extractFolder.EnumerateFiles().Select(f => f.Name).ToList();
        }
        public string FindZip()
        {
            RefreshNames();
            return _names.FirstOrDefault(n => RegexIsMatch(n, ".zip$"));
        }
        public void CleanBeforeUnzip()
        {
            // Reads the list from the last refresh, so FindZip should run first. ToList copies the
            // matches because the loop removes names from _names, and changing a list while
            // enumerating it throws.
            foreach (var name in _names.Where(n => !RegexIsMatch(n, ".zip$")).ToList())
            {
                File.Delete(Path.Combine(PlayerFileTools.RootFilePath, name));
                _names.Remove(name);
            }
        }
        public string FindDownloadConfig() => _names.FirstOrDefault(n => RegexIsMatch(n, "download.txt$"));
        public void CleanAllExceptDownload()
        {
            RefreshNames();
            foreach (var name in _names.Where(n => !RegexIsMatch(n, "download.txt")).ToList())
            {
                File.Delete(Path.Combine(PlayerFileTools.RootFilePath, name));
                _names.Remove(name);
            }
        }
        public string GetConfig() => _names.FirstOrDefault(n => RegexIsMatch(n, @"^config.*\.txt$"));
        public string GetVideo(string name)
        {
            // A bare name gets .mp4, so clip becomes clip.mp4. Escape makes the dots literal and
            // the anchors require the whole name, so the on-disk spelling is returned.
            name = Path.HasExtension(name) ? name : name + ".mp4";
            return _names.FirstOrDefault(n => RegexIsMatch(n, "^" + Regex.Escape(name) + "$"));
        }
        public IEnumerable<string> GetVideoFiles() => _names.Where(n => RegexIsMatch(n, @"\.mp4$"));
        public string GetThumbnail(string video, string name)
        {
            // With no thumbnail name, the video's base name is used: intro.mp4 looks for
            // intro.jpg, then intro.png. A name with an extension must match exactly. Null is
            // returned when nothing matches.
            if (string.IsNullOrEmpty(name))
                name = Path.GetFileNameWithoutExtension(video);
            if (Path.HasExtension(name))
                return _names.FirstOrDefault(n => RegexIsMatch(n, "^" + Regex.Escape(name) + "$"));
            
            var thmbnailFile = _names.FirstOrDefault(n => RegexIsMatch(n, "^" + Regex.Escape(name) + "\\.jpg$"));
            if (thmbnailFile != null) return thmbnailFile;
            return _names.FirstOrDefault(n => RegexIsMatch(n, "^" + Regex.Escape(name) + "\\.png$"));
        }
        private bool RegexIsMatch(string input, string pattern)
        {
            RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            return Regex.IsMatch(input, pattern, options);
        }
    }
}
