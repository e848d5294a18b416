/*
 * Tracks whether a dropped file can be opened for reading, checking the disk at most once every
 * five seconds. Once a check succeeds, the result sticks for the life of the object. A file that
 * no longer exists also counts as complete, and FileIsMissing records that case.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	[System.Serializable]
	public class PendingFile
	{
		public PendingFile(string filePath)
		{
			FilePath = filePath;
		}

		public string FilePath{get; set;}

		public System.DateTime LastChecked = System.DateTime.MinValue;
		
		private bool _IsComplete;

		private bool IsFileAvailable
		{
            get
            {
                try
                {
					if (!Selmerel.Core.FilePath.FileExists(FilePath))
					{
						// Reported as available so the caller stops waiting; FileIsMissing lets
						// the caller tell this case apart.
						FileIsMissing = true;
						return true;
					}
					
					using(var stream =  CPFileStream.CreateRead(this.FilePath))
					{
						return true;
					}
                }
                catch (DirectoryNotFoundException ex)
                {
                    throw new SchedulerException(ex.Message, ex);
                }
                catch (DriveNotFoundException ex)
                {
                    throw new SchedulerException(ex.Message, ex);
                }
				catch(IOException)
				{
					
					return false;
				}
				catch(System.Exception ex)
				{
					throw new SchedulerException(ex.Message, ex);
				}
			}
		}

		public bool FileIsMissing { get; set; }

		public bool IsFileDropComplete
		{
			get
			{
				if(_IsComplete)
				{
					return true;
				}

				// LastChecked starts at MinValue, so the first read checks at once. If a check
				// fails at 10:00:00, reads before 10:00:05 return false without touching the disk.
				// If the check throws, LastChecked is not updated, so the next read tries again.
				if((System.DateTime.Now - this.LastChecked).TotalMilliseconds >= 5000)
				{
					_IsComplete = IsFileAvailable;
					this.LastChecked = System.DateTime.Now;
				}

				return _IsComplete;
			}
		}
		
	}
}
