using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Scheduler
{
    /// <summary>
    /// Provides info about files that are arrived at a server
    /// </summary>
    public class ArrivedFileInfo
    {
        /// <summary>
        /// Create an <see cref="ArrivedFileInfo"/> for the given file path
        /// </summary>
        public ArrivedFileInfo(string filePath, long subMissionId = 0)
        {
            // The path is stored as given; Name and Directory are derived from it on each read.
            FullName = filePath;
            // Defaults to 0 when the caller has no submission record yet.
            SubmissionID = subMissionId;
        }

        /// <summary>
        /// The name of the file (without directory path)
        /// </summary>
        public string Name => FilePath.GetFileName(FullName);

        /// <summary>
        /// This is the primary key for the submission log record in mongoDB replica server,
        /// and is also used as part of temp path generation.
        /// </summary>
        public long SubmissionID { get; set; }

        /// <summary>
        /// Full file name with its directory
        /// </summary>
        public string FullName { get; }

        /// <summary>
        /// Just the directory containing the file
        /// </summary>
        public string Directory => FilePath.GetDirectoryName(FullName, true);

        /// <summary>
        /// Detailed information based on the file arrived sources 
        /// </summary>
        public ArrivedFileSourceInfo SourceInfo { get; set; }
    }

    /// <summary>
    /// XmlInclude lets XmlSerializer write and read the derived source-info types through a
    /// base-typed SourceInfo property; a new subclass must be added here or serialization fails.
    /// </summary>
    [XmlInclude(typeof(ArrivedFileSourceInfoFileDrop)),
     XmlInclude(typeof(ArrivedFileSourceInfoEmailInfo)),
     XmlInclude(typeof(ArrivedFileSourceInfoAs2Info)),
     XmlInclude(typeof(ArrivedFileSourceInfoFtpInfo)),
     XmlInclude(typeof(ArrivedFileSourceInfoEndpointInfo))]
    public class ArrivedFileSourceInfo
    {
        /// <summary>
        /// Time the file was received at the server, as opposed to time values reported by the
        /// source.
        /// </summary>
        public DateTime ReceivedTime { get; set; } // at server
    }

    /// <summary>
    /// Marker type for files picked up from a watched folder; it adds no fields beyond the receive
    /// time.
    /// </summary>
    public class ArrivedFileSourceInfoFileDrop : ArrivedFileSourceInfo
    {
        public ArrivedFileSourceInfoFileDrop()
        {
        }
    }

    /// <summary>
    /// One instance describes a single attachment; AttachmentIndex picks it out of AttachmentCount
    /// attachments in the same message.
    /// </summary>
    public class ArrivedFileSourceInfoEmailInfo : ArrivedFileSourceInfo
    {
        public string From { get; set; } // email
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int AttachmentCount { get; set; }
        public string AttachmentName { get; set; }
        public int AttachmentIndex { get; set; }
        public DateTime MessageTime { get; set; }
        public string MessageID { get; set; }
    }

    public class ArrivedFileSourceInfoAs2Info : ArrivedFileSourceInfo
    {
        public string PartnerName { get; set; } // AS2
        public string MessageID { get; set; } // AS2
        public string FileName { get; set; } // AS2
    }

    /// <summary>
    /// ServerTime is the remote FTP server's timestamp, kept apart from ReceivedTime.
    /// </summary>
    public class ArrivedFileSourceInfoFtpInfo : ArrivedFileSourceInfo
    {
        public string Host { get; set; }
        public string UserName { get; set; }
        public DateTime ServerTime { get; set; }
    }

    public class ArrivedFileSourceInfoEndpointInfo : ArrivedFileSourceInfo
    {
        public string Endpoint { get; set; }
        public string SourceHost { get; set; }
        public string Url { get; set; }
    }
}
