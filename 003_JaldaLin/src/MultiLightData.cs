/*
 * Holds one Accumulator per light setting, to gather values across several lights. Clear assigns a
 * starting value to every field, relying on a conversion from each plain value to its Accumulator.
 * It must run before accumulation begins.
 */
using JaldaLin;

namespace JaldaLin
{
	public class MultiLightData {
		public Accumulator<bool> IsProductFound;
		public Accumulator<bool> HasXlr;

		public Accumulator<bool> IsArmed;
		public Accumulator<silent_state_t> AlarmSilent;

		public Accumulator<bool> IsIdentified;
		public Accumulator<bool> IsStandby;
		public Accumulator<bool> IsPoweredOn;

		public Accumulator<bool> CrmxPaired;
		public Accumulator<bool> IsCrmxInstalled;

		public Accumulator<int> Runtime;

		public Accumulator<int> PixelCountQuarter;
		public Accumulator<int> PixelCountHalf;
		public Accumulator<int> PixelCountAll;

		public Accumulator<int> DmxInputMode;
		public Accumulator<int> DmxAddress;
		public Accumulator<DmxPixels> DmxPixels;
		public Accumulator<DmxStrobe> DmxStrobe;
		public Accumulator<DmxTable> DmxTable;
		public Accumulator<DmxFailure> DmxFail;
		public Accumulator<DmxDimmerCurve> DmxDimmerCurve;
		public Accumulator<DmxAcFailure> AcFailure;
		public Accumulator<bool> TurnBy180;
		public Accumulator<bool> EnableBlueModeByIR;
		public Accumulator<DmxFan> FanByDmx;
		public Accumulator<intext_batt_mode_e> IntExtBattMode;
		public Accumulator<fan_ctrl_mode_e> FanMode;
		public Accumulator<intext_batt_type_e> ExtBattStatus;
		public Accumulator<bool> OutputGain;

		public Accumulator<bool> PwmHighSpeed;
		public Accumulator<float> PwmFps;
		public Accumulator<float> PwmFreq;

		/// <summary>
		/// Reset all accumulator values.
		/// </summary>
		public void Clear() {
			IsProductFound = false;
			HasXlr = false;

			IsArmed = false;
			IsIdentified = false;
			IsStandby = false;
			IsPoweredOn = false;
			CrmxPaired = false;
			IsCrmxInstalled = false;
			Runtime = -1;

			// Pixel counts start at 1, matching Product's default of 1.
			PixelCountQuarter = 1;
			PixelCountHalf = 1;
			PixelCountAll = 1;

			DmxInputMode = -1;
			DmxAddress = -1;
			// The JaldaLin qualifier is needed because inside this class the bare name refers to
			// the field, not the type.
			DmxPixels = JaldaLin.DmxPixels.UNDEFINED;
			DmxStrobe = JaldaLin.DmxStrobe.UNDEFINED;
			DmxTable = JaldaLin.DmxTable.UNDEFINED;
			DmxFail = DmxFailure.UNDEFINED;
			DmxDimmerCurve = JaldaLin.DmxDimmerCurve.UNDEFINED;
			AcFailure = DmxAcFailure.UNDEFINED;
			TurnBy180 = false;
			IntExtBattMode = intext_batt_mode_e.UNDEFINED;
			FanMode = fan_ctrl_mode_e.UNDEFINED;
			ExtBattStatus = intext_batt_type_e.UNDEFINED;
			OutputGain = false;

			PwmHighSpeed = false;
			PwmFps = 0;
			// PwmFreq starts at a non-zero value, while PwmFps starts at 0.
			PwmFreq = 599.4f;

			FanByDmx = JaldaLin.DmxFan.UNDEFINED;
			EnableBlueModeByIR = false;
			AlarmSilent = silent_state_t.A_SILENT_NEVER; //default
		}
	}
}
