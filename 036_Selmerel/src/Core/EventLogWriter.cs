/*
 * Base for platform event log writers. An error record is written as XML to a staging or temp
 * file, and the subclass's WriteMessage logs a short summary that points at that file. Plain
 * messages go through the abstract Write with an entry type. Failures while writing error records
 * and while disposing are swallowed. Create chooses the Windows or Linux subclass.
 */
using System;
using System.Diagnostics;
using Selmerel.Localization;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
    public abstract class EventLogWriter : Processor, IEventLogWriter
    {
        private const int MaxLength = 16384;

        public abstract void Write(string message, EventLogEntryType type);
        
        /// <summary>
        /// Errors from Close are ignored, so disposal does not throw.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    this.Close();
                }
            }
            catch (Exception)
            {}
        }

        public void Write(UnhandledErrorEventArgs e)
        {
            Write(e.ErrorInfo);
        }

        public void Write(Exception ex)
        {
            Write(new ErrorInfo(ex));
        }

        /// <summary>
        /// Logs an error to a staging file (for the system administrator to read). Also writes a
        /// summary message to the event log
        /// </summary>
        public void Write(ErrorInfo errorInfo)
        {
            try
            {
                // Cloud deployments skip both the file and the log message.
                if (JaldaLinContext.IsCloudDeployment)
                    return;

                string file = WriteToFile(errorInfo);
                string message;
                // If the file could not be written, the message and stack trace go to the log in
                // place of a path.
                if (string.IsNullOrEmpty(file))
                {
                    message = errorInfo.Message + " " + errorInfo.StackTrace;
                }
                else
                {
                    message = String.Format(Localizable.Messages.ErrorDetailWrittenToP0_MessageP1.Text, file, errorInfo.Message);
                }

                WriteMessage(message);
            }
            catch (Exception)
            { }
        }
        
        /// <summary>
        /// Write message to event log
        /// </summary>
        public void Write(string message, bool isWarning = false)
        {
            var entryType = isWarning ? EventLogEntryType.Warning : EventLogEntryType.Error;
            Write(message, entryType);
        }

        private string WriteToFile(ErrorInfo errorInfo)
        {
            //  Write error to staging if we're using it
            try
            {
                // Uses the temp path when no staging directory is set.
                string directory = JaldaLinContext.Paths.StagingDirectory;
                if(directory == null)
                    directory = TempFileManager.GetTempPath();

                // Takes a temp file name and changes its extension to .err before placing it in
                // the chosen directory.
                var fileName = TempFileManager.GetTempFileName("Err", ".xml");
                fileName = FilePath.ChangeExtension(fileName, ".err");
                string file = FilePath.Combine(directory, fileName);
                string xml = XmlConverter.ClassObjectToXml(errorInfo);
                
                FilePath.WriteAllText(file, xml);
                return file;
            }
            catch (Exception)
            {
                // Any failure returns null, which Write turns into the inline message fallback.
                return null;
            }
        }

        protected abstract void WriteMessage(string message);

        public static IEventLogWriter Create(string appName)
        {
            IEventLogWriter retVal;

            // On Windows the writer targets the Application log under appName; other platforms get
            // the Linux writer.
            if (JaldaLinContext.IsWindows)
            {
                retVal = new EventLogWriterWindows(appName, "Application");
            }
            else
            {
                retVal = new EventLogWriterLinux();
            }

            return retVal;
        }
    }
}
