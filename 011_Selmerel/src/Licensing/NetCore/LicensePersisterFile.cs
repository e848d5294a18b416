/*
 * Keeps a License as indented XML, wrapped in an EncryptedString, in a file. The path comes from
 * the constructor or, failing that, from the loaded license. Reading License loads it on first
 * access. Load creates and saves a trial with a new organization id when the file is missing, then
 * reads and unwraps the file, and Save writes the current license the same way.
 */
using Selmerel.Core;
using Selmerel.Localization;

using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using static Selmerel.Localization.Localizable;

namespace Selmerel.Licensing.NetCore
{
    public class LicensePersisterFile : LicensePersister
    {
        private string _filePath;

        private License _license;
        public override License License
        {
            get
            {
                // Save also reads License, so saving before any license is assigned triggers Load
                // first.
                if (_license == null)
                {
                    Load();
                }
                return _license;
            }

            set
            {
                _license = value;
            }
        }

        public LicensePersisterFile(string filePath)
        {
            _filePath = filePath;
        }

        private string GetEffectiveFilePath()
        {
            if (string.IsNullOrEmpty(_filePath))
            {
                // This uses the field rather than the property so that resolving the path never
                // triggers Load.
                if (_license?.Path != null)
                {
                    _filePath = _license.Path;
                }
            }
            return _filePath;
        }

        public override void Save()
        {
            string effectiveFilePath = GetEffectiveFilePath();

            StringWriter writer = new StringWriter();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(License));
            using (writer)
            {
                using (var xmlWriter = new XmlTextWriter(writer) { Formatting = Formatting.Indented, Indentation = 4 })
                {
                    xmlSerializer.Serialize(xmlWriter, License);
                }
            }

            var str = new EncryptedString { Value = writer.ToString() };
            // write encrypted data here
            FilePath.WriteAllText(effectiveFilePath, str.E);
        }

        public override void Load()
        {
            string effectiveFilePath = GetEffectiveFilePath();

            if (!FilePath.FileExists(effectiveFilePath))
            {
                FilePath.CreateDirectory(FilePath.GetDirectoryName(effectiveFilePath, true));
                // After this call Save has written the file, so it is read back below like any
                // other license file.
                CreateTrialLicenseAndSave(Guid.NewGuid());
            }

            // A fresh instance ensures the catch below has a non-null License on which to record
            // the path.
            License = new License();
            var strEncrypted = FilePath.ReadAllText(effectiveFilePath);

            var encryptedString = new EncryptedString { E = strEncrypted };

            try
            {
                var deserializer = new XmlSerializer(typeof(License));
                using (TextReader reader = new StringReader(encryptedString.Value))
                {
                    License = (License)deserializer.Deserialize(reader);
                    // Recording the path lets later saves find the file when the constructor
                    // received none.
                    License.Path = effectiveFilePath;
                }
            }
            catch (Exception)
            {
                License.Path = effectiveFilePath;
                throw new LicenseException(Messages.LicenseFileInvalid.Text);
            }
        }
    }
}
