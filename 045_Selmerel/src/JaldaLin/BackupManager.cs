/*
 * Saves and loads backups as XML. CreateBackup gets a jaldalin_backup object from BackupWriter and
 * serializes it to a file. ReadXml deserializes one from a stream, optionally swaps in supplied
 * program pages, and passes it to BackupReader, which returns a BackupInfo summary.
 * CreateAutoBackup writes to a generated path and records the backup's timestamp in SelmerelPref.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Data;
using JaldaLin.Backup;
using System.Diagnostics.Contracts;

namespace JaldaLin
{
    public class BackupInfo
    {
        public string Name;
        public long Timestamp;
        public BackupMode Mode;
        public bool Autobackup;
        public int ProgramCount;
        public int ColorCount;
        public int TargetCount;
        public bool IsRuntimeBackup;
        public string RuntimeBridgeName;
        public List<Xml_ProgramPage> ProgramPages;
    }
    public static class BackupManager
    {
        public static void CreateAutoBackup()
        {
            // The timestamp is stored only after the file has been written and closed, so an
            // exception in CreateBackup leaves the stored value unchanged.
            SelmerelPref.last_autobackup_timestamp = BackupManager.CreateBackup(SelmerelFileTools.GenerateBackupFilePath(), "Auto Backup", false, true).timestamp;
        }
        public static JaldaLin.Backup.jaldalin_backup CreateBackup(string destinationPath, string name, bool withRuntime = false, bool autobackup = false)
        {
            var xmlBackup = BackupWriter.Create(name, withRuntime, autobackup);
            XmlSerializer xml = new XmlSerializer(typeof(JaldaLin.Backup.jaldalin_backup));
            // FileMode.Create overwrites any existing file. The StreamWriter's using block also
            // disposes the file stream, and UTF8Encoding(false) writes no byte-order mark.
            var fileStream = File.Open(destinationPath, FileMode.Create);
            using (var file = new StreamWriter(fileStream, new UTF8Encoding(false)))
            {
                xml.Serialize(file, xmlBackup);
            }
            return xmlBackup;
        }
        public static BackupInfo ReadXml(Stream stream, BackupMode load_mode = BackupMode.NONE, BackupMode overwrite_mode = BackupMode.NONE, List<ProgramPage> programPages = null)
        {
            JaldaLin.Backup.jaldalin_backup backup;
            // Disposing the reader also closes the caller's stream, so the stream cannot be reused
            // after this call.
            using (var reader = new StreamReader(stream))
            {
                XmlSerializer xml = new XmlSerializer(typeof(JaldaLin.Backup.jaldalin_backup));
                backup = xml.Deserialize(reader) as JaldaLin.Backup.jaldalin_backup;
                if (programPages != null)
                {
                    // Override program pages with import
                    backup.program_page_block.program_page = programPages.Select(Xml_ProgramPage.From).ToList();
                }
            }
            var info = BackupReader.Read(backup, load_mode, overwrite_mode);
            return info;
        }
    }
}
