/*
 * Keeps one shared UsageData for the process and records command, toolbox and error events into it
 * under a lock. On a five-minute timer it saves the data, and it uploads it as JSON once a day has
 * passed or errors are waiting. Initialize must run first to load the file, hook first-chance
 * exceptions and start the timer. Close saves and stops the timer. An upload swaps in a fresh
 * instance so recording can continue, and a failed upload puts the old data back.
 */
using System;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Selmerel.Localization;

namespace Selmerel.Core
{
	public static class UsageTracker
	{
		public static int RecordAllExceptionsForThread = -1;
		private static readonly object _Locker = new object();
		private static System.Timers.Timer _Timer;
		private static DateTime _LastSave = DateTime.MinValue;
		private static UsageData _UsageData = new UsageData();
		private static bool _Updated;
		private static DateTime _LastSent = DateTime.Now;

		public static bool IsServer { get; private set; }

		private static bool NeedToSend
		{
			get
			{
				// Example: last sent 23 hours ago with no errors gives false, but a single stored
				// error makes it true at any age. UploadProhibited overrides both.
				return	!UploadProhibited  && ((DateTime.Now - _LastSent).TotalDays >= 1 || _UsageData.ErrorInfos.Count > 0);
			}
		}

		private static bool _SendingData;
		public static bool UploadProhibited { get; set; }

		public static void Initialize(bool isServer = false)
		{
			JaldaLinContext.Logger?.Log();

			IsServer = isServer;
			_UsageData = UsageData.Load();
			_LastSent = _UsageData.LastSendDateTime;
			_LastSave = DateTime.Now;

			FirstChanceExceptionListener.Register();
			FirstChanceExceptionListener.FirstChanceException += FirstChanceExceptionListener_FirstChanceException;
			_Timer = new System.Timers.Timer(300000);//5 minutes
			_Timer.Elapsed += _Timer_Elapsed;
			_Timer.Start();
		}

		private static void FirstChanceExceptionListener_FirstChanceException(object sender, UnhandledErrorEventArgs e)
		{
			AddErrorInfo(e.ErrorInfo);
		}

		private static void _Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				// With a five-minute timer and a ten-minute threshold, a save after a change
				// happens at the second tick at the earliest. Sending is only checked inside a
				// tick that saved.
				if ((DateTime.Now - _LastSave).TotalMinutes >= 10 && _Updated)
				{
					_LastSave = DateTime.Now;
					lock (_Locker)
					{
						_UsageData.Save();
					}                 

					if (NeedToSend && HttpCallClient.CheckInternetConnectivity())
					{
						SendUsageData();                       
					}
				}
			}
			finally
			{
				_Updated = false;
			}      
		}

		/// <summary>
		/// Returns false without saving when there is no connectivity. It returns true even when a
		/// send already in progress makes SendUsageData start nothing.
		/// </summary>
		public static bool ForceSend()
		{
			if (!HttpCallClient.CheckInternetConnectivity())
				return false;

			lock (_Locker)
			{
				_UsageData.Save();
			}

			SendUsageData();

			return true;
		}


		private static void SendUsageData()
		{
			lock (_Locker)
			{
				if (_SendingData)
					return;

				var usageDataToSend = _UsageData;

				// The replacement keeps the UsageId, so later batches carry the same id, while
				// counts and errors start empty.
				_UsageData = new UsageData { UsageId = usageDataToSend.UsageId };
				_SendingData = true;

				// The upload runs on a separate task, so network time is not spent holding the
				// lock.
				System.Threading.Tasks.Task.Factory.StartNew(() =>
				{
					PerformSendUsageData(usageDataToSend);
				},JaldaLinContext.CreateTaskTokenSource().Token);
			}
		}

		private static void PerformSendUsageData(UsageData data)
		{
			try
			{
				UploadUsageDataToService(data);
				_LastSent = DateTime.Now;
			}
			catch (Exception)
			{
				// On failure, the unsent batch becomes current again. Only the error list of the
				// instance used in the meantime is merged into it.
				CopyToCurrent(data);
			}
			finally
			{
				_SendingData = false;
			}
		}

		private static void UploadUsageDataToService(UsageData data)
		{
			new HttpCallClient
			{
				ContentType = Localizable.Strings.applicationjson,
				EndPoint = JaldaLinContext.Settings.UsageTrackerApiUrl,
				Method = HttpVerb.POST,
				PostData = JsonConvert.SerializeObject(data),
				CustomHeaders =
				{
					new NameValue
					{
						Name = "ApiKey",
						Value = Encrypt.DoEncrypt("<USAGE_API_KEY>")
					}
				}
			}.MakeRequest();

			// After a successful request, the saved file is deleted because its contents have been
			// sent.
			data.LastSendDateTime = DateTime.Now;
			FilePath.DeleteFile(UsageData.FilePath);
		}

		private static void CopyToCurrent(UsageData data)
		{
			lock (_Locker)
			{
				UsageData current = _UsageData;
				_UsageData = data;
				_UsageData.ErrorInfos.AddRange(current.ErrorInfos);
			}
		}

		public static void SetUsageId(string usageId)
		{
			lock (_Locker)
			{
				_UsageData.UsageId = usageId;
			}
		}

		public static void AddErrorInfo(ErrorInfo errorInfo)
		{
			lock (_Locker)
			{
				if (_UsageData == null) return;
				// Caps stored errors at 20 per batch, and further errors are dropped until a send
				// empties the list. Each accepted error is saved at once.
				if (_UsageData.ErrorInfos.Count >= 20) return;
				_UsageData.AddErrorInfo(errorInfo);
				Save();
			}
		}

		private static void Save()
		{
			_UsageData.Save();
			// Resets the save time and the change flag, so the timer does not save again until a
			// new change and ten more minutes.
			_LastSave = DateTime.Now;
			_Updated = false;
		}

		public static void UpdateCommandUsage(string command)
		{
			lock (_Locker)
			{
				_Updated = true;
				_UsageData.UpdateCommandUsage(command);
			}
		}

		public static void UpdateToolboxItemUsage(string name)
		{
			lock (_Locker)
			{
				_Updated = true;
				_UsageData.UpdateToolboxItemUsage(name);
			}
		}

		public static void Close()
		{
			Save();
			if (_Timer != null)
			{
				_Timer.Stop();
				_Timer.Elapsed -= _Timer_Elapsed;
				_Timer.Dispose();
			}
		}

		public static void SetEditionName(string editionName)
		{
			lock (_Locker)
			{
				_UsageData.Description = editionName;
			}
		}
	}
}
