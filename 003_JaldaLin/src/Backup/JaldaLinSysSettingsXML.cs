/*
 * Plain data classes that XmlSerializer maps to and from XML attributes for a settings backup,
 * with each public property becoming an attribute of the same name. Enum-typed properties are
 * written by their member names, and missing attributes leave the property at its initial value
 * when reading. brightness_type keeps its nullable runtime out of the XML with XmlIgnore, because
 * a nullable int can't be an XmlAttribute directly. It exposes that value through a string
 * property serialized under the name "runtime" instead.
 */
using System.Xml.Serialization;

namespace JaldaLin.Backup
{
	public class blower_type
	{
		[XmlAttribute]
		public int blowerspeed { get; set; }
	}

	public class brightness_type
	{
		[XmlAttribute]
		public int master { get; set; }

		[XmlIgnore]
		public int? runtime { get; set; }

		/// <summary>
		/// Stands in for runtime in the XML. The getter returns null when runtime has no value, so
		/// the serializer leaves the attribute out. The setter turns a missing or empty attribute
		/// back into null and otherwise uses int.Parse, which throws on text such as "1.5".
		/// </summary>
		[XmlAttribute("runtime")]
		public string runtime_as_text
		{
			get {
				if (!runtime.HasValue)
					return null;
				return runtime.ToString();
			}
			set {
				if (string.IsNullOrEmpty(value))
					runtime = null;
				else
					runtime = int.Parse(value);
			}
		}

		[XmlAttribute]
		public bool runtime_seamless { get; set; }

		/// <summary>
		/// Keeps negative infinity when the attribute is absent on read; XmlSerializer writes this
		/// value as "-INF".
		/// </summary>
		[XmlAttribute]
		public float runtime_h { get; set; } = float.NegativeInfinity;
	}

	/// <summary>
	/// Flat attribute-only record: on read, each absent attribute stays at its type default, such
	/// as 0, false, null or the enum member with value zero.
	/// </summary>
	public class system_settings_type
	{
		[XmlAttribute]
		public int radio_pin { get; set; }
		[XmlAttribute]
		public bool talkback_p { get; set; }
		[XmlAttribute]
		public bool background_upd { get; set; }
		[XmlAttribute]
		public RadioFreqRegion rf_region { get; set; }
		[XmlAttribute]
		public bool expert_mode { get; set; }
		[XmlAttribute]
		public bool runtime_send_to_all { get; set; }
		[XmlAttribute]
		public bool no_auto_bpm { get; set; }
		[XmlAttribute]
		public bool scree_keep_alive { get; set; }
		[XmlAttribute]
		public float runtime { get; set; }
		[XmlAttribute]
		public int standby_on_mode { get; set; }
		[XmlAttribute]
		public int standby_on_hour { get; set; }
		[XmlAttribute]
		public int standby_on_minute { get; set; }
		[XmlAttribute]
		public int standby_off_mode { get; set; }
		[XmlAttribute]
		public int standby_off_hour { get; set; }
		[XmlAttribute]
		public int standby_off_minute { get; set; }
		[XmlAttribute]
		public int dmx_light_model { get; set; }
		[XmlAttribute]
		public DmxDimmerCurve dmx_dimmer_curve { get; set; }
		[XmlAttribute]
		public DmxTable dmx_table { get; set; }
		[XmlAttribute]
		public DmxStrobe dmx_strobe { get; set; }
		[XmlAttribute]
		public int dmx_address { get; set; }
		[XmlAttribute]
		public int dmx_inputselect { get; set; }
		[XmlAttribute]
		public DmxFailure dmx_dmxfailure { get; set; }
		[XmlAttribute]
		public DmxAcFailure dmx_acfailure { get; set; }
		[XmlAttribute]
		public DmxPixels dmx_pixels { get; set; }
		[XmlAttribute]
		public silent_state_t alarm_siren { get; set; }
		[XmlAttribute]
		public int alarm_sensitivity { get; set; }
		[XmlAttribute]
		public bool alarm_permanent { get; set; }
		[XmlAttribute]
		public bool alarm_blink { get; set; }
		[XmlAttribute]
		public bool alarm_armed { get; set; }
		[XmlAttribute]
		public float antiflicker_fps { get; set; }
		[XmlAttribute]
		public float antiflicker_pwm { get; set; }
		[XmlAttribute]
		public bool scene_deletes_target_selection { get; set; }
		[XmlAttribute]
		public bool tem { get; set; }
		[XmlAttribute]
		public TargetsViewMode targets_mode { get; set; }
		[XmlAttribute]
		public int custom_firmware_code { get; set; }
		[XmlAttribute]
		public string custom_firmware_code_string { get; set; }
		[XmlAttribute]
		public bool auto_update { get; set; }
		[XmlAttribute]
		public bool name_pages { get; set; }
		[XmlAttribute]
		public bool lock_buttons { get; set; }
		[XmlAttribute]
		public bool flash_buttons { get; set; }
		[XmlAttribute]
		public string crmx_link_key { get; set; }
		[XmlAttribute]
		public bool crmx_link_key_mode { get; set; }
		[XmlAttribute]
		public int crmx_link_key_universe { get; set; }
		[XmlAttribute]
		public bool dmx_random_flashing { get; set; }
	}
}
