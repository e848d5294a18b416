/*
 * Parses a text broadcast status into flags and counters, and turns that into an id or a
 * percentage. FromString accepts "IDLE", or "ID " plus eight hex digits followed by "POST DELIVERY
 * " or "SENDING x OF y". Any other text yields null. The static helpers fall back to 0 on null and
 * break into the debugger.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace JaldaLin
{
	public class BroadcastStatus
	{
		public uint Id;

		public bool Idle;

		public bool PostDelivery;

		public bool Sending;

		public int SendingCurrent;

		public int SendingTotal;

		private BroadcastStatus()
		{
		}

		public override string ToString()
		{
			return string.Format("Id:{0}, Idle:{1}, PostDelivery:{2}, Sending:{3}, SendingCurrent:{4}, SendingTotal:{5}", new object[]
			{
				Id,
				Idle,
				PostDelivery,
				Sending,
				SendingCurrent,
				SendingTotal
			});
		}

		public static uint GetBroadcastId(string value)
		{
			BroadcastStatus broadcastStatus = FromString(value);
			if (broadcastStatus == null)
			{
				Debugger.Break();
				return 0u;
			}
			return broadcastStatus.Id;
		}

		public static int GetBroadcastProgress(string value)
		{
			BroadcastStatus broadcastStatus = FromString(value);
			if (broadcastStatus == null)
			{
				Debugger.Break();
				return 0;
			}
			return broadcastStatus.GetBroadcastProgress();
		}

		public static BroadcastStatus FromString(string value)
		{
			BroadcastStatus broadcastStatus = new BroadcastStatus();
			if (value.Equals("IDLE"))
			{
				broadcastStatus.Idle = true;
				return broadcastStatus;
			}
			if (!value.StartsWith("ID "))
			{
				return null;
			}
			try
			{
				// Characters 3 to 10 hold the hex id, and a shorter string throws into the catch.
				// Substring(12) skips "ID ", the digits and one separator character.
				string text = value.Substring(3).Substring(0, 8);
				broadcastStatus.Id = uint.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				value = value.Substring(12);
			}
			catch
			{
				Debugger.Break();
				return null;
			}
			if (value.StartsWith("POST DELIVERY "))
			{
				broadcastStatus.PostDelivery = true;
				return broadcastStatus;
			}
			if (value.StartsWith("SENDING "))
			{
				broadcastStatus.Sending = true;
				value = value.Substring(8);
				string[] array = value.Split(new string[]
				{
					" OF "
				}, StringSplitOptions.RemoveEmptyEntries);
				// For example, "12 OF 40" splits into exactly two counts.
				if (array.Length != 2)
				{
					return null;
				}
				try
				{
					broadcastStatus.SendingCurrent = int.Parse(array[0]);
					broadcastStatus.SendingTotal = int.Parse(array[1]);
					return broadcastStatus;
				}
				catch
				{
				}
			}
			// Reached for unknown states or non-numeric counts.
			return null;
		}

		private int GetBroadcastProgress()
		{
			if (Idle)
			{
				return 100;
			}
			if (PostDelivery)
			{
				return 99;
			}
			if (Sending)
			{
				int num = 0;
				if (SendingTotal != 0)
				{
					// For example, 12 of 40 gives 30. Near completion the rounding can reach 100,
					// which is capped so that only Idle reports 100. A total of 0 gives 0.
					num = (int)Math.Round(100.0 * SendingCurrent / SendingTotal);
				}
				if (num > 99)
				{
					num = 99;
				}
				return num;
			}
			Debugger.Break();
			return 0;
		}
	}
}
