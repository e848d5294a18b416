/*
 * Groups small message classes. Most of them carry no data, so the type alone is the information.
 * ForegroundState, OnlineState and LayersBroadcast each hold one value that is set in the
 * constructor and can't change afterward.
 */
namespace JaldaLin
{
	public static class Messages
	{
		public class ForegroundState
		{
			public bool IsForeground { get; }

			public ForegroundState(bool isForeground)
			{
				IsForeground = isForeground;
			}
		}

		public class OnlineState
		{
			public bool IsOnline { get; }

			public OnlineState(bool isOnline)
			{
				IsOnline = isOnline;
			}
		}

		public class BridgeState
		{
			public BridgeState()
			{
			}
		}
		public class ReloadData
		{
			public ReloadData()
			{
			}
		}
		/// <summary>
		/// Separate from JaldaLin.Logging.FirmwareBroadcast despite the shared name.
		/// </summary>
		public class FirmwareBroadcast
		{
			public FirmwareBroadcast()
			{
			}
		}
		public class LayersBroadcast
		{
			public readonly int Progress;
			public LayersBroadcast(int progress)
			{
				Progress = progress;
			}
		}
		public class ProgramForEditorChanged
		{
			public ProgramForEditorChanged()
			{
			}
		}

	}
}
