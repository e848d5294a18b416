/*
 * Loads and saves the scheduler log as XML and turns failures into exceptions with localized
 * messages. The path is the same on every call, the directory combined with SchedulerLog.schedlog,
 * so one file holds the entries of every day.
 */
using Selmerel.Persistence;
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Scheduler
{
	public class ScheduleLogPersister : ObjectPersister<SchedulerLog>
	{
		private readonly string Directory;

		public ScheduleLogPersister(string directory)
            : base("File Scchedule Log", "FileScheduleLog")
        {
            Directory = directory;
		}

		private const string _LogFileNamePrefix = "SchedulerLog";

        public string LogFilePathForToday
        {
            get
            {
                string logFileName = $"{_LogFileNamePrefix}.schedlog";
                return FilePath.Combine(Directory, logFileName);
            }
        }
		
		/// <summary>
		/// When the file is absent, this returns a new empty log that knows its path; nothing is
		/// written until SaveLogFile.
		/// </summary>
		public SchedulerLog LoadLogForToday()
		{
            string path = LogFilePathForToday;
			try 
			{
	            if (FilePath.FileExists(path))
	            {
	                return LoadXmlFromFile(path);
	            }
	            return new SchedulerLog {FilePath = path};
	        } 
			catch(CPPersistenceXmlConversionException cex)
			{
				// XML conversion failures keep their exception type with a localized message; any
				// other failure becomes a SchedulerException.
				throw new CPPersistenceXmlConversionException(string.Format(Localizable.Messages.ErrorReadingSchedulerLogFile_FileMayBeCorrupted_P0.Text, cex.Message));
	        }
	        catch(Exception ex)
	        {
                throw new SchedulerException(string.Format(Localizable.Messages.ErrorReadingLogFile_P0.Text, ex.Message));
            }
        }

		public void SaveLogFile(SchedulerLog file)
		{
			try 
			{
				SaveXmlToFile(file, LogFilePathForToday);
			} 
			catch (CPObjectPersistenceException appEx)
			{
				throw new SchedulerException(string.Format(Localizable.Messages.ErrorWritingLogFile_P0.Text, appEx.Message));
			}
		}

		protected override SchedulerLog CreateObject(CPTopObject cpo)
		{
			return null;
		}
	}
}
