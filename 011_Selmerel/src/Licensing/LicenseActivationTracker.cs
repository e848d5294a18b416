/*
 * Keeps licence activation state as XML, wrapped in EncryptedString and written to a file.
 * LicenseActivationTracker remembers the earliest registration date for each key.
 * LicenseActivationTrackerClient keeps one activation entry per serial number, together with this
 * machine's name. In both classes Load(path) must run first: it stores the path that Save writes
 * to, and it creates the file from the in-memory default when none exists. A file that fails to
 * deserialize makes LicenseActivationTracker throw LicenseException, while
 * LicenseActivationTrackerClient replaces the file with its current in-memory state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;
using System.Xml;
using System.Linq;
using Selmerel.Licensing;
using Selmerel.Localization;

namespace Selmerel.Licensing
{
    public class LicenseActivationTracker : ILicenseActivationTracker
    {
        /// <summary>
        /// Set only by Load(path), so a Save before any Load has no target file.
        /// </summary>
        private string path;

        private LicenseTracker _LicenseTracker;

        public LicenseTracker LicenseTracker
        {
            // Created lazily, so AddKey and GetDate work on an empty tracker before anything is
            // loaded.
            get
            {
                if (_LicenseTracker == null)
                {
                    _LicenseTracker = new LicenseTracker();
                }
                return _LicenseTracker;
            }
            set { _LicenseTracker = value; }
        }

        /// <summary>
        /// Keeps the earliest date seen for each key: a date before the stored one replaces it, and
        /// a later date is ignored. Nothing is written until Save is called.
        /// </summary>
        public void AddKey(string key, DateTime date)
        {
            var tracker = LicenseTracker.ActivationStart.Where(l => l.Key == key).FirstOrDefault();
            if (tracker != null)
            {
                if (tracker.DateRegistered > date)
                    tracker.DateRegistered = date;
            }
            else
                LicenseTracker.ActivationStart.Add(new LicenseActivationStart() { Key = key, DateRegistered = date });
        }

        /// <summary>
        /// Returns DateTime.MaxValue for an unknown key. LicenseFile.SetServerKey reads MaxValue as
        /// "start counting from now".
        /// </summary>
        public DateTime GetDate(string key)
        {
            var tracker = LicenseTracker.ActivationStart.Where(l => l.Key == key).FirstOrDefault();
            if (tracker != null)
                return tracker.DateRegistered;
            else
                return DateTime.MaxValue;
        }

        /// <summary>
        /// Serializes the tracker to indented XML in memory, encodes it by setting
        /// EncryptedString.Value, and overwrites the file at the loaded path with the E form.
        /// </summary>
        public virtual void Save()
        {
            var writer = new System.IO.StringWriter();
            var serializer = new XmlSerializer(typeof(LicenseTracker));
            using (writer)
            {
                using (var textWriter = new XmlTextWriter(writer))
                {
                    textWriter.Formatting = Formatting.Indented;
                    textWriter.Indentation = 4;
                    serializer.Serialize(textWriter, LicenseTracker);
                }
            }

            EncryptedString es = new EncryptedString() { Value = writer.ToString() };
            File.WriteAllText(path, es.E);
        }

        /// <summary>
        /// Reads the tracker again from the path of the last Load(path).
        /// </summary>
        public virtual void Load()
        {
            Load(path);
        }

        public void Load(string path)
        {
            this.path = path;

            // For a missing file, the directory is created and the current (possibly empty)
            // tracker is saved, so the read below always finds a file.
            if (File.Exists(path) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                Save();
            }

            var s = File.ReadAllText(path);

            // Setting E and reading Value reverses the encoding done in Save. A failure here is
            // outside the try, so it is not turned into LicenseException.
            var newString = new EncryptedString() { E = s }.Value;

            try
            {
                var writer = new System.IO.StringWriter();
                var serializer = new XmlSerializer(typeof(LicenseTracker));

                using (StringReader reader = new StringReader(newString))
                {
                    // Replaces the in-memory tracker completely, so any AddKey changes made before
                    // this reload and not saved are lost.
                    _LicenseTracker = (LicenseTracker)serializer.Deserialize(reader);
                }
            }
            catch (System.Exception)
            {
                throw new LicenseException(Localizable.Messages.LicenseFileInvalid.Text);
            }
        }
    }

    /// <summary>
    /// Client-side counterpart of the tracker above. It uses the same file encoding and holds a
    /// list of activations matched by serial number.
    /// </summary>
    public class LicenseActivationTrackerClient
    {
        private string path;

        private LicenseTrackerClient _LicenseTrackerClient;

        /// <summary>
        /// Built by SetLicense from the server licence's key and this machine's name.
        /// </summary>
        private LicenseTrackerClientContext licenseContext;

        public LicenseTrackerClient LicenseTrackerClient
        {
            get
            {
                if (_LicenseTrackerClient == null)
                {
                    _LicenseTrackerClient = new LicenseTrackerClient();
                }
                return _LicenseTrackerClient;
            }
            set { _LicenseTrackerClient = value; }
        }

        /// <summary>
        /// Refreshes the machine name on every call. An unknown serial gets a new inactive entry
        /// that is saved at once. For a known serial only the context is replaced, in memory, which
        /// keeps its IsActivated and ActivationCode.
        /// </summary>
        public void SetLicense(License license)
        {
            LicenseTrackerClient.MachineName = LicenseManagerNetCore.GetMachineName();
            licenseContext = new LicenseTrackerClientContext(license, LicenseTrackerClient.MachineName);

            var clientActivation = LicenseTrackerClient.ClientActivation.Where(s => s.LicenseContext.SerialNumber == licenseContext.SerialNumber).FirstOrDefault();
            if (clientActivation == null)
            {
                LicenseTrackerClient.ClientActivation.Add(new LicenseTrackerClientActivation() { LicenseContext = licenseContext, IsActivated = false });
                Save();
            }
            else
            {
                clientActivation.LicenseContext = licenseContext;
            }
        }

        /// <summary>
        /// Returns the first entry whose context serial matches, or null when there is none.
        /// </summary>
        public LicenseTrackerClientActivation GetActivation(string serialNumnber)
        {
            return LicenseTrackerClient.ClientActivation.Where(c => c.LicenseContext.SerialNumber == serialNumnber).FirstOrDefault();
        }

        /// <summary>
        /// Returns a new list, but its entries are the same objects held by the tracker, so
        /// changing them changes tracker state.
        /// </summary>
        public List<LicenseTrackerClientActivation> GetActivations(long orgId)
        {
            var lst = LicenseTrackerClient.ClientActivation.Where(c => c.Organization == orgId).ToList();
            return lst;
        }

        public void Save()
        {
            var writer = new System.IO.StringWriter();
            var serializer = new XmlSerializer(typeof(LicenseTrackerClient));
            using (writer)
            {
                using (var textWriter = new XmlTextWriter(writer))
                {
                    textWriter.Formatting = Formatting.Indented;
                    textWriter.Indentation = 4;
                    serializer.Serialize(textWriter, LicenseTrackerClient);
                }
            }

            EncryptedString es = new EncryptedString() { Value = writer.ToString() };
            File.WriteAllText(path, es.E);
        }

        public void Load(string path)
        {
            this.path = path;

            if (File.Exists(path) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                Save();
            }

            // If the stored file cannot be read, decoded or deserialized, it is deleted and
            // rewritten from the current in-memory LicenseTrackerClient, a fresh empty one if
            // nothing was loaded, and then read again. An error in that second read is not caught.
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                //delete the file if it exists
                if (File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.Delete(path);
                }
                Save();

                Initialize();
                 
            }

        }

        /// <summary>
        /// Reads the file at the stored path, decodes it through EncryptedString and replaces
        /// _LicenseTrackerClient with the deserialized object.
        /// </summary>
        private void Initialize()
        {
            var s = File.ReadAllText(path);

            var newString = new EncryptedString() { E = s }.Value;

            var writer = new System.IO.StringWriter();
            var serializer = new XmlSerializer(typeof(LicenseTrackerClient));

            using (StringReader reader = new StringReader(newString))
            {
                _LicenseTrackerClient = (LicenseTrackerClient)serializer.Deserialize(reader);
            }
        }

    }
}
