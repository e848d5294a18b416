namespace JaldaLin {
	/// <summary>Allowed values for inputSelect field in networkPacket.c</summary>
	public class DmxInputSelect {
		public const int UNDEFINED = -1;
		public const int NOT_SET = -2;

		// supports up to 127 values.
		public const int XLR = 0;
		public const int SELMEREL_WIRELESS_DMX = 1;
		public const int REMOTE = 2;
		public const int STANDALONE = 3;
		public const int ARTNET = 4;
		public const int CRMX = 5;

		// AUTO is kept for backwards compatibility with inputSelectRaw.  Do not change.
		public const int AUTO = 8;
		public const int AUTO2 = 10;
		public const int DETECTING = 255;

		readonly int _inputSelect;
		readonly bool _isAuto;
		readonly bool _isLatched;

		public static DmxInputSelect FromInputSelectRaw(int i) {
			return new DmxInputSelect(i);
		}

		/// <summary>Test inputSelect for a valid DMX source type.</summary>
		///
		/// By valid we mean that it is one of the allowed values.  This method will return true even if we are not
		/// currently receiving DMX on that value.
		public static bool IsValid(int value) {
			return value == XLR || value == SELMEREL_WIRELESS_DMX || value == REMOTE // aka WiFi or sACN
				|| value == STANDALONE || value == ARTNET || value == CRMX || value == AUTO || value == AUTO2
				|| value == DETECTING;
		}

		private DmxInputSelect(int inputSelectRaw) {
			// 255 would otherwise decode as auto with source 127, so it is handled apart as auto
			// and not yet latched.
			if (inputSelectRaw == DETECTING) {
				_isAuto = true;
				_isLatched = false;
				// Placeholder only; CurrentSource reports DETECTING while unlatched, and
				// InputSelect reports AUTO.
				_inputSelect = REMOTE;

			} else {
				// The high bit marks auto and the low 7 bits carry the source. For example, 0x84
				// (132) gives auto, latched, ARTNET (4).
				_isAuto = (inputSelectRaw & 0b1000_0000) > 0;
				_isLatched = true;

				// Raw AUTO (8) has no high bit, so it passes through as the source value
				// unchanged.
				_inputSelect = inputSelectRaw & 0b0111_1111;
			}
		}

		/// <summary>The currently latched or detected source for the current mode.</summary>
		///
		/// Note that this value is DETECTING when in Auto mode and detecting.
		/// One of { XLR, SELMEREL_WIRELESS_DMX, REMOTE, STANDALONE, ARTNET, CRMX, DETECTING }.
		public int CurrentSource {
			get {
				if (_isAuto && !_isLatched) {
					return DETECTING;
				}
				return _inputSelect;
			}
		}

		/// <summary>The input select setting for the current mode.</summary>
		///
		/// If we're in Auto mode, this returns that value.  To get what the Auto has detected, use CurrentSource.
		/// One of { XLR, SELMEREL_WIRELESS_DMX, REMOTE, STANDALONE, ARTNET, CRMX, AUTO }.
		public int InputSelect {
			get {
				if (_isAuto) {
					return AUTO;
				}
				return _inputSelect;
			}
		}
	}
}
