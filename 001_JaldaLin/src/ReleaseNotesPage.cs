/*
 * Shows the app's release notes in a web view and lets the user share them as an HTML file. The
 * constructor and the share handler both build the HTML through GetReleaseNotesHtml. That method
 * merges bundled XML with an optional downloaded XML or HTML file and passes them to
 * XmlReleaseNotes for rendering. The page also wires a hidden feature that opens the infrared
 * signal popup.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace JaldaLin
{
    public class ReleaseNotesPage : SelmerelPage
    {
        public ReleaseNotesPage()
        {
            Title = Localization.Current.about_show_release_notes;

            var share = new ToolbarButton(ToolbarButton.Type.Share);
            share.Clicked += ShareButtonHandler;
            AddNavigationBarItem(share);

            var droid = SystemInfo.Current.IsAndroid;
            var ios = SystemInfo.Current.IsIOS;

            var html = "";

            // If building the HTML fails, html stays empty, so the page still opens with a blank
            // web view.
            try
            {
                html = GetReleaseNotesHtml(droid, ios);
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }

            var web = new SelmerelWebView { Html = html };
            SetContent(web);

            // Paired with the OnHiddenFeature override below, which opens the infrared signal
            // popup.
            ActivateHiddenFeature();
        }

        /// <summary>
        /// Regenerates the HTML instead of reusing the displayed copy, overwrites the release-notes
        /// file with it and shares that file. The try wraps the whole body because an async void
        /// method gives callers no task on which to observe a failure.
        /// </summary>
        private async void ShareButtonHandler()
        {
            try
            {
                var droid = SystemInfo.Current.IsAndroid;
                var ios = SystemInfo.Current.IsIOS;

                var html = GetReleaseNotesHtml(droid, ios);
                File.WriteAllText(SelmerelFileTools.ReleaseNotesHtml, html);

                await FileTransferHelper.ShareFile(SelmerelFileTools.ReleaseNotesHtml);
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private static string GetReleaseNotesHtml(bool droid, bool ios)
        {
            // The bundled XML is always read; builds flagged as Next use their own resource file.
            var defaultXmlName = SystemInfo.Current.IsNext ? "release_notes_next.xml" : "release_notes.xml";
            XmlReleaseNotes.ReleaseNotes defaultRelease = null;
            using (var stream = ResourceHelper.GetResourceStream(defaultXmlName))
            {
                defaultRelease = XmlTools.Deserialize<XmlReleaseNotes.ReleaseNotes>(stream);
            }

            XmlReleaseNotes.ReleaseNotes downloadedRelease = null;
            var downloadedXmlPath = SelmerelFileTools.DownloadedReleaseNotesXml;
            // Downloaded XML is optional; when no file exists, downloadedRelease stays null.
            if (File.Exists(downloadedXmlPath))
            {
                using (var stream = new FileStream(downloadedXmlPath, FileMode.Open))
                {
                    downloadedRelease = XmlTools.Deserialize<XmlReleaseNotes.ReleaseNotes>(stream);
                }
            }

            string additionalHtml = null;
            var downloadedHtmlPath = SelmerelFileTools.DownloadedReleaseNotesHtml;
            // A downloaded HTML file takes precedence over downloaded XML. Its text is passed as
            // extra HTML and the downloaded XML result is discarded, so only the bundled XML and
            // that HTML reach the renderer.
            if (File.Exists(downloadedHtmlPath))
            {
                additionalHtml = File.ReadAllText(downloadedHtmlPath);
                downloadedRelease = null;
            }

            return XmlReleaseNotes.GetReleaseNotesHtml(defaultRelease, downloadedRelease, additionalHtml, droid, ios);
        }

        protected override void OnHiddenFeature()
        {
            var popup = new SendInfraredSignalPopup();
            SelmerelNavigation.Current.ShowPopup(popup);
        }
    }
}
