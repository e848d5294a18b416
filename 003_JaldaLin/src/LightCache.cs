/*
 * Holds one CacheEntry per light setting, each seeded with that setting's current value read from
 * an ILight. CreateCache builds a new cache from a light. FillReferenceValues updates the
 * reference value of every existing entry in place from a light, keeping the same entry objects.
 * Every field is set in both methods, so a new setting needs a field plus a line in each, or
 * FillReferenceValues will dereference an unset field.
 */
namespace JaldaLin {
	public class LightCache {
		public CacheEntry<int> DmxAddress;
		/// <summary>
		/// Seeded from ILight.InputSelectRaw.
		/// </summary>
		public CacheEntry<int> DmxInputSelect;
		public CacheEntry<DmxPixels> DmxPixels;
		public CacheEntry<DmxTable> DmxTable;
		public CacheEntry<DmxStrobe> DmxStrobe;
		public CacheEntry<DmxFailure> DmxFail;
		/// <summary>
		/// Seeded from ILight.DmxDimmerCurve.
		/// </summary>
		public CacheEntry<DmxDimmerCurve> DmxDimmer;
		/// <summary>
		/// Seeded from ILight.AcFailure.
		/// </summary>
		public CacheEntry<DmxAcFailure> DmxAcFailure;
		public CacheEntry<bool> TurnBy180;
		public CacheEntry<intext_batt_mode_e> IntExtBattMode;
		public CacheEntry<fan_ctrl_mode_e> FanMode;
		public CacheEntry<intext_batt_type_e> ExtBattStatus;
		public CacheEntry<DmxFan> FanByDmx;

		public CacheEntry<int> Runtime;
		public CacheEntry<bool> PwmHighSpeed;
		public CacheEntry<float> PwmFreq;
		public CacheEntry<float> PwmFps;

		public CacheEntry<bool> IsArmed;
		public CacheEntry<bool> IsStandby;
		public CacheEntry<bool> IsPoweredOn;
		public CacheEntry<bool> BluetoothBonded;
		public CacheEntry<bool> EnableBlueModeByIR;
		public CacheEntry<silent_state_t> AlarmSilent;
		public CacheEntry<bool> OutputGain;

		/// <summary>
		/// Returns a fresh object each call; LightsCacheStorage calls it only the first time it
		/// sees a light's Uuid.
		/// </summary>
		public static LightCache CreateCache(ILight light) {
			var result = new LightCache {
				DmxAddress = CreateEntry(light.DmxAddress),
				DmxInputSelect = CreateEntry(light.InputSelectRaw),
				DmxPixels = CreateEntry(light.DmxPixels),
				DmxTable = CreateEntry(light.DmxTable),
				DmxStrobe = CreateEntry(light.DmxStrobe),
				DmxFail = CreateEntry(light.DmxFail),
				DmxDimmer = CreateEntry(light.DmxDimmerCurve),
				DmxAcFailure = CreateEntry(light.AcFailure),
				TurnBy180 = CreateEntry(light.TurnBy180),
				IntExtBattMode = CreateEntry(light.IntExtBattMode),
				FanMode = CreateEntry(light.FanMode),
				ExtBattStatus = CreateEntry(light.ExtBattStatus),

				PwmHighSpeed = CreateEntry(light.PwmHighSpeed),
				PwmFreq = CreateEntry(light.PwmFreq),
				PwmFps = CreateEntry(light.PwmFps),

				IsArmed = CreateEntry(light.IsArmed),
				IsStandby = CreateEntry(light.IsStandby),
				IsPoweredOn = CreateEntry(light.IsPoweredOn),
				Runtime = CreateEntry(light.Runtime),
				BluetoothBonded = CreateEntry(light.BluetoothBonded),
				FanByDmx = CreateEntry(light.FanByDmx),
				EnableBlueModeByIR = CreateEntry(light.EnableBlueModeByIR),
				AlarmSilent = CreateEntry(light.AlarmSilent),
				OutputGain = CreateEntry(light.OutputGain)
			};
			return result;
		}

		/// <summary>
		/// The IComparable constraint means every cached ILight property type must implement
		/// IComparable.
		/// </summary>
		private static CacheEntry<T> CreateEntry<T>(T referenceValue) where T:System.IComparable {
			return CacheEntry<T>.Create(referenceValue);
		}

		/// <summary>
		/// Called by LightsCacheStorage on every lookup of an already cached light, so entries
		/// always start from the light's latest values.
		/// </summary>
		public void FillReferenceValues(ILight light) {
			DmxAddress.SetReferenceValue(light.DmxAddress);
			DmxInputSelect.SetReferenceValue(light.InputSelectRaw);
			DmxPixels.SetReferenceValue(light.DmxPixels);
			DmxTable.SetReferenceValue(light.DmxTable);
			DmxStrobe.SetReferenceValue(light.DmxStrobe);
			DmxFail.SetReferenceValue(light.DmxFail);
			DmxDimmer.SetReferenceValue(light.DmxDimmerCurve);
			DmxAcFailure.SetReferenceValue(light.AcFailure);
			TurnBy180.SetReferenceValue(light.TurnBy180);
			IntExtBattMode.SetReferenceValue(light.IntExtBattMode);
			FanMode.SetReferenceValue(light.FanMode);
			ExtBattStatus.SetReferenceValue(light.ExtBattStatus);

			PwmFps.SetReferenceValue(light.PwmFps);
			PwmHighSpeed.SetReferenceValue(light.PwmHighSpeed);
			PwmFreq.SetReferenceValue(light.PwmFreq);

			IsArmed.SetReferenceValue(light.IsArmed);
			IsStandby.SetReferenceValue(light.IsStandby);
			IsPoweredOn.SetReferenceValue(light.IsPoweredOn);
			Runtime.SetReferenceValue(light.Runtime);
			BluetoothBonded.SetReferenceValue(light.BluetoothBonded);
			FanByDmx.SetReferenceValue(light.FanByDmx);
			EnableBlueModeByIR.SetReferenceValue(light.EnableBlueModeByIR);
			AlarmSilent.SetReferenceValue(light.AlarmSilent);
			OutputGain.SetReferenceValue(light.OutputGain);
		}
	}
}
