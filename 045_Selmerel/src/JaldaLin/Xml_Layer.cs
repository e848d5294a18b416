/*
 * Mirrors a Layer as a flat set of XML attributes so that XmlSerializer can write and read it, and
 * converts between the two shapes. From builds one of these from a live Layer by copying each
 * value. To builds a new Layer back from the values that were read in. The save path is Layer,
 * then From, then Serialize; the load path is Deserialize, then To. Neither conversion checks
 * anything, so a member of Layer survives a round trip only when it appears in all three places
 * here: as a property, in From and in To.
 */
using System;
using System.Xml.Serialization;

namespace JaldaLin
{
	// Layer as stored in XML
	public class Xml_Layer
	{
		// Id
		[XmlAttribute("_id")]
		public int Id { get; set; }

		// Layer XML Data
		[XmlAttribute("blackout")]
		public bool Blackout { get; set; }
		/// <summary>
		/// State, Edge and Fx are enum-typed. By default XmlSerializer writes them as enum member
		/// names rather than numbers, or as XmlEnum names if the enum declares them. Renaming an
		/// enum member therefore changes the text that is written, and older files then fail to
		/// deserialize with an InvalidOperationException.
		/// </summary>
		[XmlAttribute("state")]
		public LayerState State { get; set; }
		/// <summary>
		/// Brightness and the byte timing values below each hold 0 to 255. An attribute that is not
		/// an integer or lies outside that range makes deserialization throw; it is not clamped.
		/// </summary>
		[XmlAttribute("brightness")]
		public byte Brightness { get; set; }
		[XmlAttribute("start")]
		public byte Start { get; set; }
		[XmlAttribute("length")]
		public byte Length { get; set; }
		[XmlAttribute("repeat")]
		public byte Repeat { get; set; }
		[XmlAttribute("loop")]
		public byte Loop { get; set; }
		[XmlAttribute("speed")]
		public byte Speed { get; set; }
		[XmlAttribute("direction")]
		public byte Direction { get; set; }
		[XmlAttribute("edge")]
		public LayerEdge Edge { get; set; }
		[XmlAttribute("edge_fade")]
		public byte EdgeFade { get; set; }
		[XmlAttribute("pre_delay")]
		public byte PreDelay { get; set; }
		[XmlAttribute("post_delay")]
		public byte PostDelay { get; set; }
		[XmlAttribute("fx")]
		public LayerFx Fx { get; set; }
		/// <summary>
		/// The four fx parameters are stored as separate attributes whichever Fx is chosen, so
		/// unused ones are still written and read back unchanged.
		/// </summary>
		[XmlAttribute("fx_param0")]
		public byte FxParam0 { get; set; }
		[XmlAttribute("fx_param1")]
		public byte FxParam1 { get; set; }
		[XmlAttribute("fx_param2")]
		public byte FxParam2 { get; set; }
		[XmlAttribute("fx_param3")]
		public byte FxParam3 { get; set; }
		/// <summary>
		/// ColorCount is copied as a plain number. Neither From nor To reads it to decide which
		/// colour slots to copy, so all eight slots below are written and restored, including slots
		/// beyond the count.
		/// </summary>
		[XmlAttribute("color_count")]
		public byte ColorCount { get; set; }
		/// <summary>
		/// Slot 0 of eight fixed colour slots. Each slot spreads over eight attributes: red, green
		/// and blue floats, an HSI flag, cct, green, an integer hue and a saturation float.
		/// XmlSerializer writes floats in culture-invariant form, so a file loads the same under
		/// any locale.
		/// </summary>
		[XmlAttribute("")]
		public float color0_r { get; set; }
		[XmlAttribute("")]
		public float color0_g { get; set; }
		[XmlAttribute("")]
		public float color0_b { get; set; }
		/// <summary>
		/// A slot keeps its RGB values and its HSI-style values side by side. Nothing in this type
		/// clears either set based on this flag; both are copied as they are.
		/// </summary>
		[XmlAttribute("")]
		public bool color0_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color0_cct { get; set; }
		[XmlAttribute("")]
		public float color0_green { get; set; }
		/// <summary>
		/// Hue is the only integer in a slot. A fractional attribute value such as 12.5 fails to
		/// parse on load.
		/// </summary>
		[XmlAttribute("")]
		public int color0_hue { get; set; }
		[XmlAttribute("")]
		public float color0_saturation { get; set; }
		/// <summary>
		/// Slots 1 to 7 repeat the layout of slot 0 exactly. Adding or removing a member in one
		/// slot means doing the same in every other slot and in both conversion methods.
		/// </summary>
		[XmlAttribute("")]
		public float color1_r { get; set; }
		[XmlAttribute("")]
		public float color1_g { get; set; }
		[XmlAttribute("")]
		public float color1_b { get; set; }
		[XmlAttribute("")]
		public bool color1_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color1_cct { get; set; }
		[XmlAttribute("")]
		public float color1_green { get; set; }
		[XmlAttribute("")]
		public int color1_hue { get; set; }
		[XmlAttribute("")]
		public float color1_saturation { get; set; }
		[XmlAttribute("")]
		public float color2_r { get; set; }
		[XmlAttribute("")]
		public float color2_g { get; set; }
		[XmlAttribute("")]
		public float color2_b { get; set; }
		[XmlAttribute("")]
		public bool color2_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color2_cct { get; set; }
		[XmlAttribute("")]
		public float color2_green { get; set; }
		[XmlAttribute("")]
		public int color2_hue { get; set; }
		[XmlAttribute("")]
		public float color2_saturation { get; set; }
		[XmlAttribute("")]
		public float color3_r { get; set; }
		[XmlAttribute("")]
		public float color3_g { get; set; }
		[XmlAttribute("")]
		public float color3_b { get; set; }
		[XmlAttribute("")]
		public bool color3_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color3_cct { get; set; }
		[XmlAttribute("")]
		public float color3_green { get; set; }
		[XmlAttribute("")]
		public int color3_hue { get; set; }
		[XmlAttribute("")]
		public float color3_saturation { get; set; }
		[XmlAttribute("")]
		public float color4_r { get; set; }
		[XmlAttribute("")]
		public float color4_g { get; set; }
		[XmlAttribute("")]
		public float color4_b { get; set; }
		[XmlAttribute("")]
		public bool color4_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color4_cct { get; set; }
		[XmlAttribute("")]
		public float color4_green { get; set; }
		[XmlAttribute("")]
		public int color4_hue { get; set; }
		[XmlAttribute("")]
		public float color4_saturation { get; set; }
		[XmlAttribute("")]
		public float color5_r { get; set; }
		[XmlAttribute("")]
		public float color5_g { get; set; }
		[XmlAttribute("")]
		public float color5_b { get; set; }
		[XmlAttribute("")]
		public bool color5_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color5_cct { get; set; }
		[XmlAttribute("")]
		public float color5_green { get; set; }
		[XmlAttribute("")]
		public int color5_hue { get; set; }
		[XmlAttribute("")]
		public float color5_saturation { get; set; }
		[XmlAttribute("")]
		public float color6_r { get; set; }
		[XmlAttribute("")]
		public float color6_g { get; set; }
		[XmlAttribute("")]
		public float color6_b { get; set; }
		[XmlAttribute("")]
		public bool color6_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color6_cct { get; set; }
		[XmlAttribute("")]
		public float color6_green { get; set; }
		[XmlAttribute("")]
		public int color6_hue { get; set; }
		[XmlAttribute("")]
		public float color6_saturation { get; set; }
		/// <summary>
		/// Last of the eight slots. There is no slot 8, so at most eight colours can round-trip
		/// through this type.
		/// </summary>
		[XmlAttribute("")]
		public float color7_r { get; set; }
		[XmlAttribute("")]
		public float color7_g { get; set; }
		[XmlAttribute("")]
		public float color7_b { get; set; }
		[XmlAttribute("")]
		public bool color7_is_hsi { get; set; }
		[XmlAttribute("")]
		public float color7_cct { get; set; }
		[XmlAttribute("")]
		public float color7_green { get; set; }
		[XmlAttribute("")]
		public int color7_hue { get; set; }
		[XmlAttribute("")]
		public float color7_saturation { get; set; }

		// Convert Layer to XML
		public static Xml_Layer From(Layer from)
		{
			// Copies every value of from into a new instance through an object initializer. A null
			// from throws NullReferenceException on the first read. Every property here is a value
			// type, so the result shares no mutable state with from, and later edits to the Layer
			// do not change what gets serialized.
			return new Xml_Layer
			{
				Id = from.Id,
				Blackout = from.Blackout,
				State = from.State,
				Brightness = from.Brightness,
				Start = from.Start,
				Length = from.Length,
				Repeat = from.Repeat,
				Loop = from.Loop,
				Speed = from.Speed,
				Direction = from.Direction,
				Edge = from.Edge,
				EdgeFade = from.EdgeFade,
				PreDelay = from.PreDelay,
				PostDelay = from.PostDelay,
				Fx = from.Fx,
				FxParam0 = from.FxParam0,
				FxParam1 = from.FxParam1,
				FxParam2 = from.FxParam2,
				FxParam3 = from.FxParam3,
				ColorCount = from.ColorCount,
				color0_r = from.color0_r,
				color0_g = from.color0_g,
				color0_b = from.color0_b,
				color0_is_hsi = from.color0_is_hsi,
				color0_cct = from.color0_cct,
				color0_green = from.color0_green,
				color0_hue = from.color0_hue,
				color0_saturation = from.color0_saturation,
				color1_r = from.color1_r,
				color1_g = from.color1_g,
				color1_b = from.color1_b,
				color1_is_hsi = from.color1_is_hsi,
				color1_cct = from.color1_cct,
				color1_green = from.color1_green,
				color1_hue = from.color1_hue,
				color1_saturation = from.color1_saturation,
				color2_r = from.color2_r,
				color2_g = from.color2_g,
				color2_b = from.color2_b,
				color2_is_hsi = from.color2_is_hsi,
				color2_cct = from.color2_cct,
				color2_green = from.color2_green,
				color2_hue = from.color2_hue,
				color2_saturation = from.color2_saturation,
				color3_r = from.color3_r,
				color3_g = from.color3_g,
				color3_b = from.color3_b,
				color3_is_hsi = from.color3_is_hsi,
				color3_cct = from.color3_cct,
				color3_green = from.color3_green,
				color3_hue = from.color3_hue,
				color3_saturation = from.color3_saturation,
				color4_r = from.color4_r,
				color4_g = from.color4_g,
				color4_b = from.color4_b,
				color4_is_hsi = from.color4_is_hsi,
				color4_cct = from.color4_cct,
				color4_green = from.color4_green,
				color4_hue = from.color4_hue,
				color4_saturation = from.color4_saturation,
				color5_r = from.color5_r,
				color5_g = from.color5_g,
				color5_b = from.color5_b,
				color5_is_hsi = from.color5_is_hsi,
				color5_cct = from.color5_cct,
				color5_green = from.color5_green,
				color5_hue = from.color5_hue,
				color5_saturation = from.color5_saturation,
				color6_r = from.color6_r,
				color6_g = from.color6_g,
				color6_b = from.color6_b,
				color6_is_hsi = from.color6_is_hsi,
				color6_cct = from.color6_cct,
				color6_green = from.color6_green,
				color6_hue = from.color6_hue,
				color6_saturation = from.color6_saturation,
				color7_r = from.color7_r,
				color7_g = from.color7_g,
				color7_b = from.color7_b,
				color7_is_hsi = from.color7_is_hsi,
				color7_cct = from.color7_cct,
				color7_green = from.color7_green,
				color7_hue = from.color7_hue,
				color7_saturation = from.color7_saturation,
			};
		}
		// Convert XML to Layer
		public Layer To()
		{
			// Builds a new Layer from the values as loaded, and each call returns a separate
			// Layer. Attributes missing from the XML leave their properties at the C# defaults: 0,
			// false, or the enum's zero value. Those defaults pass straight into the Layer,
			// because nothing here checks or normalises a value.
			return new Layer
			{
				Id = Id,
				Blackout = Blackout,
				State = State,
				Brightness = Brightness,
				Start = Start,
				Length = Length,
				Repeat = Repeat,
				Loop = Loop,
				Speed = Speed,
				Direction = Direction,
				Edge = Edge,
				EdgeFade = EdgeFade,
				PreDelay = PreDelay,
				PostDelay = PostDelay,
				Fx = Fx,
				FxParam0 = FxParam0,
				FxParam1 = FxParam1,
				FxParam2 = FxParam2,
				FxParam3 = FxParam3,
				ColorCount = ColorCount,
				color0_r = color0_r,
				color0_g = color0_g,
				color0_b = color0_b,
				color0_is_hsi = color0_is_hsi,
				color0_cct = color0_cct,
				color0_green = color0_green,
				color0_hue = color0_hue,
				color0_saturation = color0_saturation,
				color1_r = color1_r,
				color1_g = color1_g,
				color1_b = color1_b,
				color1_is_hsi = color1_is_hsi,
				color1_cct = color1_cct,
				color1_green = color1_green,
				color1_hue = color1_hue,
				color1_saturation = color1_saturation,
				color2_r = color2_r,
				color2_g = color2_g,
				color2_b = color2_b,
				color2_is_hsi = color2_is_hsi,
				color2_cct = color2_cct,
				color2_green = color2_green,
				color2_hue = color2_hue,
				color2_saturation = color2_saturation,
				color3_r = color3_r,
				color3_g = color3_g,
				color3_b = color3_b,
				color3_is_hsi = color3_is_hsi,
				color3_cct = color3_cct,
				color3_green = color3_green,
				color3_hue = color3_hue,
				color3_saturation = color3_saturation,
				color4_r = color4_r,
				color4_g = color4_g,
				color4_b = color4_b,
				color4_is_hsi = color4_is_hsi,
				color4_cct = color4_cct,
				color4_green = color4_green,
				color4_hue = color4_hue,
				color4_saturation = color4_saturation,
				color5_r = color5_r,
				color5_g = color5_g,
				color5_b = color5_b,
				color5_is_hsi = color5_is_hsi,
				color5_cct = color5_cct,
				color5_green = color5_green,
				color5_hue = color5_hue,
				color5_saturation = color5_saturation,
				color6_r = color6_r,
				color6_g = color6_g,
				color6_b = color6_b,
				color6_is_hsi = color6_is_hsi,
				color6_cct = color6_cct,
				color6_green = color6_green,
				color6_hue = color6_hue,
				color6_saturation = color6_saturation,
				color7_r = color7_r,
				color7_g = color7_g,
				color7_b = color7_b,
				color7_is_hsi = color7_is_hsi,
				color7_cct = color7_cct,
				color7_green = color7_green,
				color7_hue = color7_hue,
				color7_saturation = color7_saturation,
			};
		}
	}
}
