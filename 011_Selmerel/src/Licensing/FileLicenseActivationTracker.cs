/*
 * Stores the license activation tracker as indented XML, wrapped in an EncryptedString, in a fixed
 * file under the common init directory. Save serializes the current tracker and writes the wrapped
 * text. Load first writes the current tracker if the file is missing, then unwraps and
 * deserializes the file back into the tracker.
 */
using Selmerel.Core;
using Selmerel.Localization;

using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using static Selmerel.Localization.Localizable;

namespace Selmerel.Licensing
{
    public class FileLicenseActivationTracker : LicenseActivationTracker
    {
        private readonly string _filePath = Path.Combine(Common.GetCommonInitDirectory(), "LicenseActivationTracker");

        public override void Save()
        {
            StringWriter writer = new StringWriter();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(LicenseTracker));
            using (writer)
            {
                // The XML writer must be disposed, which flushes its output, before
                // writer.ToString is read below.
                using (var xmlWriter = new XmlTextWriter(writer) { Formatting = Formatting.Indented, Indentation = 4 })
                {
                    xmlSerializer.Serialize(xmlWriter, LicenseTracker);
                }
            }

            var str = new EncryptedString { Value = writer.ToString() };
            // write encrypted data here
            FilePath.WriteAllText(_filePath, str.E);
        }

        public override void Load()
        {
            if (!FilePath.FileExists(_filePath))
            {
                FilePath.CreateDirectory(FilePath.GetDirectoryName(_filePath, true));
                // Writes the in-memory tracker so the read below has a file to unwrap.
                Save();
            }

            var strEncrypted = FilePath.ReadAllText(_filePath);

            var encryptedString = new EncryptedString { E = strEncrypted };

            try
            {
                var deserializer = new XmlSerializer(typeof(LicenseTracker));
                using (TextReader reader = new StringReader(encryptedString.Value))
                {
                    LicenseTracker = (LicenseTracker)deserializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                // Any unwrapping or XML failure is reported the same way, as an invalid license
                // file.
                throw new LicenseException(Messages.LicenseFileInvalid.Text);
            }
        }
    }
}
