using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// The release notes XML (bundled release_notes.xml and the downloaded copy) and its HTML:
    /// &lt;ReleaseNotes&gt;&lt;Release Version=".." Date=".."&gt;&lt;Note Platform="android|ios"&gt;text&lt;/Note&gt;
    /// ...&lt;/Release&gt;...&lt;/ReleaseNotes&gt;. A note without a platform shows on every platform.
    /// </summary>
    public static class XmlReleaseNotes
    {
        [XmlRoot("ReleaseNotes")]
        public class ReleaseNotes
        {
            [XmlElement("Release")]
            public List<Release> Releases { get; set; } = new List<Release>();
        }

        public class Release
        {
            [XmlAttribute("Version")]
            public string Version { get; set; }

            [XmlAttribute("Date")]
            public string Date { get; set; }

            [XmlElement("Note")]
            public List<Note> Notes { get; set; } = new List<Note>();
        }

        public class Note
        {
            [XmlAttribute("Platform")]
            public string Platform { get; set; }

            [XmlText]
            public string Text { get; set; }
        }

        /// <summary>
        /// The downloaded HTML comes first, then the releases of the downloaded notes and the
        /// bundled releases they do not already hold (a downloaded release replaces the bundled one
        /// of the same version), newest version first. Notes of the other platform are left out.
        /// </summary>
        public static string GetReleaseNotesHtml(ReleaseNotes defaultRelease, ReleaseNotes downloadedRelease, string additionalHtml, bool droid, bool ios)
        {
            var releases = new List<Release>();
            if (downloadedRelease?.Releases != null)
                releases.AddRange(downloadedRelease.Releases);
            if (defaultRelease?.Releases != null)
                releases.AddRange(defaultRelease.Releases.Where(r => !releases.Any(d => d.Version == r.Version)));

            var sb = new StringBuilder();
            sb.Append("<html><body>");

            if (!string.IsNullOrEmpty(additionalHtml))
                sb.Append(additionalHtml);

            foreach (var release in releases.OrderByDescending(r => ParseVersion(r.Version)))
            {
                var notes = release.Notes.Where(n => IsForPlatform(n.Platform, droid, ios)).ToList();
                if (notes.Count == 0)
                    continue;

                sb.Append("<h3>").Append(WebUtility.HtmlEncode(release.Version));
                if (!string.IsNullOrEmpty(release.Date))
                    sb.Append(" (").Append(WebUtility.HtmlEncode(release.Date)).Append(')');
                sb.Append("</h3><ul>");

                foreach (var note in notes)
                    sb.Append("<li>").Append(WebUtility.HtmlEncode(note.Text?.Trim())).Append("</li>");

                sb.Append("</ul>");
            }

            sb.Append("</body></html>");
            return sb.ToString();
        }

        private static bool IsForPlatform(string platform, bool droid, bool ios)
        {
            if (string.IsNullOrEmpty(platform))
                return true;
            if (platform.Equals("android", StringComparison.OrdinalIgnoreCase))
                return droid;
            if (platform.Equals("ios", StringComparison.OrdinalIgnoreCase))
                return ios;
            return false;
        }

        private static Version ParseVersion(string version)
        {
            return Version.TryParse(version, out var v) ? v : new Version(0, 0);
        }
    }
}
