/*
 * Describes one layer as a set of byte parameters, an effect selector (Fx) with four effect
 * parameters, and up to eight colors, and maps it both to the SQLite table "layers" and to XML
 * attributes. Colors live in two forms that are not kept in step automatically: the private
 * _colors array used by GetColor and SetColor, and eight ColorData objects whose fields are
 * exposed as flat colorN_* columns for persistence. LoadColorDataToColor copies persisted data
 * into the array, and LoadColorToColorData copies the array back, so one of them must run after
 * loading or before saving. Effect-specific defaults and color-count bounds are derived from Fx,
 * and SetValue and GetValue give index-style access to the byte parameters by LayerParam.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace JaldaLin {
    /// <summary>
    /// Each persisted property carries both a SQLite Column and an XmlAttribute of the same name,
    /// so the table layout and the XML attribute set stay parallel; properties marked Ignore and
    /// XmlIgnore exist only in memory.
    /// </summary>
    [Table("layers")]
    public class Layer : ILayer {
        public const int MAX_LAYERS = 512;
        public const int MAX_PROGRAM_LAYERS = 8;

        /// <summary>
        /// Brightness as it should be output: 0 while Blackout is set, otherwise Brightness
        /// unchanged, so Blackout suppresses output without losing the stored brightness. XmlIgnore
        /// keeps this derived value out of XML.
        /// </summary>
        [XmlIgnore]
        public byte BrightnessIO {
            get {
                if (this.Blackout) {
                    return 0;
                } else {
                    return this.Brightness;
                }
            }
        }

        /// <summary>
        /// Primary key of the "layers" row; Reset does not touch it, CloneTo does not copy it and
        /// Equals does not compare it, so two layers with different Ids can still be equal.
        /// </summary>
        [Column("_id"), XmlAttribute("_id"), PrimaryKey]
        public int Id {
            get; set;
        }

        /// <summary>
        /// Blackout is copied by CloneTo but not compared by Equals, so layers that differ only in
        /// Blackout compare equal.
        /// </summary>
        [Column("blackout"), XmlAttribute("blackout")]
        public bool Blackout {
            get; set;
        }

        [Column("state"), XmlAttribute("state")]
        public LayerState State {
            get; set;
        }

        [Column("brightness"), XmlAttribute("brightness")]
        public byte Brightness {
            get; set;
        }

        [Column("start"), XmlAttribute("start")]
        public byte Start {
            get; set;
        }

        [Column("length"), XmlAttribute("length")]
        public byte Length {
            get; set;
        }

        [Column("repeat"), XmlAttribute("repeat")]
        public byte Repeat {
            get; set;
        }

        [Column("loop"), XmlAttribute("loop")]
        public byte Loop {
            get; set;
        }

        [Column("speed"), XmlAttribute("speed")]
        public byte Speed {
            get; set;
        }

        [Column("direction"), XmlAttribute("direction")]
        public byte Direction {
            get; set;
        }

        [Column("edge"), XmlAttribute("edge")]
        public LayerEdge Edge {
            get; set;
        }

        [Column("edge_fade"), XmlAttribute("edge_fade")]
        public byte EdgeFade {
            get; set;
        }

        [Column("pre_delay"), XmlAttribute("pre_delay")]
        public byte PreDelay {
            get; set;
        }

        [Column("post_delay"), XmlAttribute("post_delay")]
        public byte PostDelay {
            get; set;
        }

        [Column("fx"), XmlAttribute("fx")]
        public LayerFx Fx {
            get; set;
        }

        [Column("fx_param0"), XmlAttribute("fx_param0")]
        public byte FxParam0 {
            get; set;
        }

        [Column("fx_param1"), XmlAttribute("fx_param1")]
        public byte FxParam1 {
            get; set;
        }

        [Column("fx_param2"), XmlAttribute("fx_param2")]
        public byte FxParam2 {
            get; set;
        }

        [Column("fx_param3"), XmlAttribute("fx_param3")]
        public byte FxParam3 {
            get; set;
        }

        /// <summary>
        /// Writes the default FxParam0..FxParam3 for the current Fx, so Fx must already hold the
        /// new effect when this is called (Reset sets Fx to Raw first). Each listed effect assigns
        /// all four parameters. Because SyncSegments and UsePallet read bits of FxParam2, these
        /// defaults also decide those flags.
        /// </summary>
        public void ResetFxParameters() {
            switch (this.Fx) {
                case LayerFx.AlternatingColors:
                this.FxParam0 = 0;
                this.FxParam1 = 0;
                this.FxParam2 = 0;
                this.FxParam3 = 0;
                break;
                case LayerFx.Raw:
                this.FxParam0 = 154;
                this.FxParam1 = 0;
                this.FxParam2 = 0;
                this.FxParam3 = 0;
                break;
                case LayerFx.ChaseClassic:
                this.FxParam0 = 0;
                this.FxParam1 = 1;
                this.FxParam2 = 0;
                this.FxParam3 = 0;
                break;
                case LayerFx.Combustion:
                this.FxParam0 = 51;
                this.FxParam1 = 128;
                this.FxParam2 = 0;
                this.FxParam3 = 0;
                break;
                case LayerFx.Meteor:
                this.FxParam0 = 128;
                this.FxParam1 = 0;
                this.FxParam2 = 1;
                this.FxParam3 = 0;
                break;
                case LayerFx.Fireflies:
                this.FxParam0 = 128;
                this.FxParam1 = 0;
                this.FxParam2 = 0;
                this.FxParam3 = 0;
                break;
                case LayerFx.BarGraph:
                this.FxParam0 = 128;
                this.FxParam1 = 0;
                this.FxParam2 = 1;
                this.FxParam3 = 0;
                break;
                case LayerFx.Spotlight:
                this.FxParam0 = 128;
                this.FxParam1 = 0;
                this.FxParam2 = 0;
                this.FxParam3 = 1;
                break;
                case LayerFx.Plasma:
                this.FxParam0 = 128;
                this.FxParam1 = 50;
                this.FxParam2 = 0;
                this.FxParam3 = 1;
                break;
                case LayerFx.Pool:
                this.FxParam0 = 26;
                this.FxParam1 = 0;
                this.FxParam2 = 128;
                this.FxParam3 = 0;
                break;
                case LayerFx.ThreeSixtyChase:
                this.FxParam0 = 128;
                this.FxParam1 = 0;
                this.FxParam2 = 0;
                this.FxParam3 = 0;
                break;
                case LayerFx.Transmission:
                this.FxParam0 = 0;
                this.FxParam1 = 0;
                this.FxParam2 = 0;
                this.FxParam3 = 0;
                break;
                // Reached for any Fx without a case here; no parameter is changed and
                // Debugger.Break is called, so a new effect needs its own case to get defaults.
                default:
                Debugger.Break();
                break;
            }
        }

        /// <summary>
        /// Smallest number of colors the current effect needs: 2 for Combustion, Fireflies,
        /// BarGraph and Pool, 1 for every other Fx. Ignore and XmlIgnore keep it out of the table
        /// and XML because it is derived from Fx; InvalidateColorCount uses it as the lower bound.
        /// </summary>
        [Ignore, XmlIgnore]
        public int MinimumColorCount {
            get {
                switch (this.Fx) {
                    case LayerFx.Combustion:
                    case LayerFx.Fireflies:
                    case LayerFx.BarGraph:
                    case LayerFx.Pool:
                    return 2;
                    default:
                    return 1;
                }
            }
        }

        /// <summary>
        /// Largest number of colors the current effect accepts, used as the upper bound by
        /// InvalidateColorCount. The default 8 matches the eight color slots; Pool therefore allows
        /// 2 to 8 colors, while Combustion, Fireflies and BarGraph are fixed at exactly 2 and
        /// Meteor at exactly 1.
        /// </summary>
        [Ignore, XmlIgnore]
        public int MaximumColorCount {
            get {
                switch (this.Fx) {
                    case LayerFx.Meteor:
                    return 1;
                    case LayerFx.ChaseClassic:
                    return 4;
                    case LayerFx.Combustion:
                    case LayerFx.Fireflies:
                    case LayerFx.BarGraph:
                    return 2;
                    default:
                    return 8;
                }
            }
        }

        /// <summary>
        /// Number of colors in use, counted from slot 0 upward; Equals compares only this many
        /// colors, while slots at or past it keep their values and are still persisted and cloned.
        /// Equals and AddColor index slots by it, so it must stay at most 8, and below 8 before
        /// AddColor.
        /// </summary>
        [Column("color_count"), XmlAttribute("color_count")]
        public byte ColorCount {
            get; set;
        }

        /// <summary>
        /// Rebuilds all eight in-memory colors from ColorData0..ColorData7 through
        /// TrueColorFactory.FromColorData. Persistence fills only the flat colorN_* properties,
        /// which write into the ColorData objects, so after a row or XML element is loaded the
        /// _colors array still holds its initial white entries until this runs. SetColor skips
        /// slots whose color already equals the converted one.
        /// </summary>
        public void LoadColorDataToColor() {
            var color0 = TrueColorFactory.FromColorData(this.ColorData0);
            var color1 = TrueColorFactory.FromColorData(this.ColorData1);
            var color2 = TrueColorFactory.FromColorData(this.ColorData2);
            var color3 = TrueColorFactory.FromColorData(this.ColorData3);
            var color4 = TrueColorFactory.FromColorData(this.ColorData4);
            var color5 = TrueColorFactory.FromColorData(this.ColorData5);
            var color6 = TrueColorFactory.FromColorData(this.ColorData6);
            var color7 = TrueColorFactory.FromColorData(this.ColorData7);

            this.SetColor(0, color0);
            this.SetColor(1, color1);
            this.SetColor(2, color2);
            this.SetColor(3, color3);
            this.SetColor(4, color4);
            this.SetColor(5, color5);
            this.SetColor(6, color6);
            this.SetColor(7, color7);
        }

        /// <summary>
        /// Inverse of LoadColorDataToColor: converts each in-memory color with
        /// TrueColorFactory.ToColorData and assigns the results to ColorData0..ColorData7. Edits
        /// made through SetColor reach the colorN_* columns only after this runs, so call it before
        /// saving or serializing; CloneTo calls it on the source layer.
        /// </summary>
        public void LoadColorToColorData() {
            var color0 = this.GetColor(0);
            var color1 = this.GetColor(1);
            var color2 = this.GetColor(2);
            var color3 = this.GetColor(3);
            var color4 = this.GetColor(4);
            var color5 = this.GetColor(5);
            var color6 = this.GetColor(6);
            var color7 = this.GetColor(7);

            this.ColorData0 = TrueColorFactory.ToColorData(color0);
            this.ColorData1 = TrueColorFactory.ToColorData(color1);
            this.ColorData2 = TrueColorFactory.ToColorData(color2);
            this.ColorData3 = TrueColorFactory.ToColorData(color3);
            this.ColorData4 = TrueColorFactory.ToColorData(color4);
            this.ColorData5 = TrueColorFactory.ToColorData(color5);
            this.ColorData6 = TrueColorFactory.ToColorData(color6);
            this.ColorData7 = TrueColorFactory.ToColorData(color7);
        }

        /// <summary>
        /// Working set of the eight colors, all white until SetColor or LoadColorDataToColor
        /// changes them. It is private, so it is neither a column nor an XML attribute and is
        /// reachable only through GetColor and SetColor.
        /// </summary>
        private readonly TrueColor[] _colors = new TrueColor[8] {
            TrueColorFactory.WHITE,
            TrueColorFactory.WHITE,
            TrueColorFactory.WHITE,
            TrueColorFactory.WHITE,
            TrueColorFactory.WHITE,
            TrueColorFactory.WHITE,
            TrueColorFactory.WHITE,
            TrueColorFactory.WHITE
        };

        /// <summary>
        /// Returns the stored color for slot index 0..7; any other index makes the array access
        /// throw IndexOutOfRangeException. There is no check against ColorCount, so unused slots
        /// are readable too.
        /// </summary>
        public TrueColor GetColor(int index) {
            return this._colors[index];
        }

        /// <summary>
        /// Stores a new TrueColor built from the argument rather than the argument itself, and does
        /// nothing when the slot already holds an equal color. It changes only _colors, not the
        /// ColorData objects; index must be 0..7.
        /// </summary>
        public void SetColor(int index, TrueColor color) {
            if (this._colors[index].Equals(color)) {
                return;
            }

            this._colors[index] = new TrueColor(color);
        }

        /// <summary>
        /// Drops the last color by decrementing ColorCount; the slot's color stays in _colors and
        /// ColorData. ColorCount is a byte, so callers call this only while it is above zero.
        /// </summary>
        public void RemoveColor() {
            this.ColorCount--;
        }

        /// <summary>
        /// Fills the next free slot with its default color and then grows ColorCount, e.g. with
        /// ColorCount 2, slot 2 becomes OLIVE and ColorCount becomes 3. ColorCount must be below 8
        /// on entry because it indexes both arrays, and the new color exists only in _colors until
        /// LoadColorToColorData runs.
        /// </summary>
        public void AddColor() {
            var defaultColors = this.GetDefaultColors();

            ////Set color and then increment
            this.SetColor(ColorCount, defaultColors[ColorCount]);
            this.ColorCount++;
        }

        /// <summary>
        /// Forces ColorCount into the range allowed by the current Fx and returns the LayerParam
        /// values that changed. Above MaximumColorCount the count is only lowered and colors stay
        /// untouched; below MinimumColorCount the missing slots get default colors. Example:
        /// Combustion with ColorCount 1 fills slot 1 with BLUE, sets ColorCount to 2 and returns
        /// [ColorCount, RGB0 + 1]; Meteor with ColorCount 3 sets ColorCount to 1 and returns
        /// [ColorCount]. An already valid count returns an empty array.
        /// </summary>
        public LayerParam[] InvalidateColorCount() {
            var list = new List<LayerParam>();

            var ccount = this.ColorCount;

            // For every Fx, MaximumColorCount is at least MinimumColorCount, so a count above the
            // maximum never also needs filling and one branch suffices.
            if (ccount > this.MaximumColorCount)
                ccount = (byte)this.MaximumColorCount;
            else {
                var defaultColors = this.GetDefaultColors();

                // Fills slots from the current count up to MinimumColorCount - 1; since the
                // minimum is at most 2, at most two entries are added.
                while (ccount < this.MinimumColorCount) {
                    // Slot n maps to RGB0 + n, which requires the RGB entries of LayerParam to
                    // follow RGB0 in slot order.
                    var param = LayerParam.RGB0 + ccount;

                    this.SetColor(ccount, defaultColors[ccount]);
                    ccount++;

                    list.Add(param);
                }
            }

            // Compared against the original count so the ColorCount entry is added both when
            // clamping down and when filling up; Insert at 0 puts it ahead of the RGB entries.
            if (ccount != this.ColorCount) {
                list.Insert(0, LayerParam.ColorCount);
                this.ColorCount = ccount;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Restores the default palette: ColorCount goes to 1, all eight ColorData objects are
        /// rebuilt from GetDefaultColors, and LoadColorDataToColor then copies them into _colors,
        /// so both color forms agree afterwards. Slots 1..7 are reset too although only slot 0 is
        /// in use.
        /// </summary>
        public void ResetColors() {
            //Set default colors
            var defaultColors = this.GetDefaultColors();

            //Reset color count
            this.ColorCount = 1;

            //Load color data from defaults
            this.ColorData0 = TrueColorFactory.ToColorData(defaultColors[0]);
            this.ColorData1 = TrueColorFactory.ToColorData(defaultColors[1]);
            this.ColorData2 = TrueColorFactory.ToColorData(defaultColors[2]);
            this.ColorData3 = TrueColorFactory.ToColorData(defaultColors[3]);
            this.ColorData4 = TrueColorFactory.ToColorData(defaultColors[4]);
            this.ColorData5 = TrueColorFactory.ToColorData(defaultColors[5]);
            this.ColorData6 = TrueColorFactory.ToColorData(defaultColors[6]);
            this.ColorData7 = TrueColorFactory.ToColorData(defaultColors[7]);

            //Load color data into the individual colors
            this.LoadColorDataToColor();
        }

        /// <summary>
        /// Builds a fresh array on each call; the sequence RED, BLUE, OLIVE, MAGENTA appears twice
        /// to cover all eight slots, so slot n and slot n + 4 share a default.
        /// </summary>
        private TrueColor[] GetDefaultColors() {
            return new TrueColor[8] {
                TrueColorFactory.RED,
                TrueColorFactory.BLUE,
                TrueColorFactory.OLIVE,
                TrueColorFactory.MAGENTA,
                TrueColorFactory.RED,
                TrueColorFactory.BLUE,
                TrueColorFactory.OLIVE,
                TrueColorFactory.MAGENTA
            };
        }

        /// <summary>
        /// Flat persistence view of ColorData0: each colorN_* property reads and writes one field
        /// of ColorDataN, so SQLite and XmlSerializer store the eight colors as plain columns and
        /// attributes named after the properties. Setting these during load changes only ColorData,
        /// not _colors. Because each access goes through the ColorDataN property, assigning a new
        /// ColorData object (as LoadColorToColorData does) redirects them to that object.
        /// </summary>
        [Column("color0_r"), XmlAttribute]
        public float color0_r { get => this.ColorData0.color_r; set => this.ColorData0.color_r = value; }
        [Column("color0_g"), XmlAttribute]
        public float color0_g { get => this.ColorData0.color_g; set => this.ColorData0.color_g = value; }
        [Column("color0_b"), XmlAttribute]
        public float color0_b { get => this.ColorData0.color_b; set => this.ColorData0.color_b = value; }
        [Column("color0_is_hsi"), XmlAttribute]
        public bool color0_is_hsi { get => this.ColorData0.color_is_hsi; set => this.ColorData0.color_is_hsi = value; }
        [Column("color0_cct"), XmlAttribute]
        public float color0_cct { get => this.ColorData0.color_cct; set => this.ColorData0.color_cct = value; }
        [Column("color0_green"), XmlAttribute]
        public float color0_green { get => this.ColorData0.color_green; set => this.ColorData0.color_green = value; }
        [Column("color0_hue"), XmlAttribute]
        public int color0_hue { get => this.ColorData0.color_hue; set => this.ColorData0.color_hue = value; }
        [Column("color0_saturation"), XmlAttribute]
        public float color0_saturation { get => this.ColorData0.color_saturation; set => this.ColorData0.color_saturation = value; }

        [Column("color1_r"), XmlAttribute]
        public float color1_r { get => this.ColorData1.color_r; set => this.ColorData1.color_r = value; }
        [Column("color1_g"), XmlAttribute]
        public float color1_g { get => this.ColorData1.color_g; set => this.ColorData1.color_g = value; }
        [Column("color1_b"), XmlAttribute]
        public float color1_b { get => this.ColorData1.color_b; set => this.ColorData1.color_b = value; }
        [Column("color1_is_hsi"), XmlAttribute]
        public bool color1_is_hsi { get => this.ColorData1.color_is_hsi; set => this.ColorData1.color_is_hsi = value; }
        [Column("color1_cct"), XmlAttribute]
        public float color1_cct { get => this.ColorData1.color_cct; set => this.ColorData1.color_cct = value; }
        [Column("color1_green"), XmlAttribute]
        public float color1_green { get => this.ColorData1.color_green; set => this.ColorData1.color_green = value; }
        [Column("color1_hue"), XmlAttribute]
        public int color1_hue { get => this.ColorData1.color_hue; set => this.ColorData1.color_hue = value; }
        [Column("color1_saturation"), XmlAttribute]
        public float color1_saturation { get => this.ColorData1.color_saturation; set => this.ColorData1.color_saturation = value; }

        [Column("color2_r"), XmlAttribute]
        public float color2_r { get => this.ColorData2.color_r; set => this.ColorData2.color_r = value; }
        [Column("color2_g"), XmlAttribute]
        public float color2_g { get => this.ColorData2.color_g; set => this.ColorData2.color_g = value; }
        [Column("color2_b"), XmlAttribute]
        public float color2_b { get => this.ColorData2.color_b; set => this.ColorData2.color_b = value; }
        [Column("color2_is_hsi"), XmlAttribute]
        public bool color2_is_hsi { get => this.ColorData2.color_is_hsi; set => this.ColorData2.color_is_hsi = value; }
        [Column("color2_cct"), XmlAttribute]
        public float color2_cct { get => this.ColorData2.color_cct; set => this.ColorData2.color_cct = value; }
        [Column("color2_green"), XmlAttribute]
        public float color2_green { get => this.ColorData2.color_green; set => this.ColorData2.color_green = value; }
        [Column("color2_hue"), XmlAttribute]
        public int color2_hue { get => this.ColorData2.color_hue; set => this.ColorData2.color_hue = value; }
        [Column("color2_saturation"), XmlAttribute]
        public float color2_saturation { get => this.ColorData2.color_saturation; set => this.ColorData2.color_saturation = value; }

        [Column("color3_r"), XmlAttribute]
        public float color3_r { get => this.ColorData3.color_r; set => this.ColorData3.color_r = value; }
        [Column("color3_g"), XmlAttribute]
        public float color3_g { get => this.ColorData3.color_g; set => this.ColorData3.color_g = value; }
        [Column("color3_b"), XmlAttribute]
        public float color3_b { get => this.ColorData3.color_b; set => this.ColorData3.color_b = value; }
        [Column("color3_is_hsi"), XmlAttribute]
        public bool color3_is_hsi { get => this.ColorData3.color_is_hsi; set => this.ColorData3.color_is_hsi = value; }
        [Column("color3_cct"), XmlAttribute]
        public float color3_cct { get => this.ColorData3.color_cct; set => this.ColorData3.color_cct = value; }
        [Column("color3_green"), XmlAttribute]
        public float color3_green { get => this.ColorData3.color_green; set => this.ColorData3.color_green = value; }
        [Column("color3_hue"), XmlAttribute]
        public int color3_hue { get => this.ColorData3.color_hue; set => this.ColorData3.color_hue = value; }
        [Column("color3_saturation"), XmlAttribute]
        public float color3_saturation { get => this.ColorData3.color_saturation; set => this.ColorData3.color_saturation = value; }

        [Column("color4_r"), XmlAttribute]
        public float color4_r { get => this.ColorData4.color_r; set => this.ColorData4.color_r = value; }
        [Column("color4_g"), XmlAttribute]
        public float color4_g { get => this.ColorData4.color_g; set => this.ColorData4.color_g = value; }
        [Column("color4_b"), XmlAttribute]
        public float color4_b { get => this.ColorData4.color_b; set => this.ColorData4.color_b = value; }
        [Column("color4_is_hsi"), XmlAttribute]
        public bool color4_is_hsi { get => this.ColorData4.color_is_hsi; set => this.ColorData4.color_is_hsi = value; }
        [Column("color4_cct"), XmlAttribute]
        public float color4_cct { get => this.ColorData4.color_cct; set => this.ColorData4.color_cct = value; }
        [Column("color4_green"), XmlAttribute]
        public float color4_green { get => this.ColorData4.color_green; set => this.ColorData4.color_green = value; }
        [Column("color4_hue"), XmlAttribute]
        public int color4_hue { get => this.ColorData4.color_hue; set => this.ColorData4.color_hue = value; }
        [Column("color4_saturation"), XmlAttribute]
        public float color4_saturation { get => this.ColorData4.color_saturation; set => this.ColorData4.color_saturation = value; }

        [Column("color5_r"), XmlAttribute]
        public float color5_r { get => this.ColorData5.color_r; set => this.ColorData5.color_r = value; }
        [Column("color5_g"), XmlAttribute]
        public float color5_g { get => this.ColorData5.color_g; set => this.ColorData5.color_g = value; }
        [Column("color5_b"), XmlAttribute]
        public float color5_b { get => this.ColorData5.color_b; set => this.ColorData5.color_b = value; }
        [Column("color5_is_hsi"), XmlAttribute]
        public bool color5_is_hsi { get => this.ColorData5.color_is_hsi; set => this.ColorData5.color_is_hsi = value; }
        [Column("color5_cct"), XmlAttribute]
        public float color5_cct { get => this.ColorData5.color_cct; set => this.ColorData5.color_cct = value; }
        [Column("color5_green"), XmlAttribute]
        public float color5_green { get => this.ColorData5.color_green; set => this.ColorData5.color_green = value; }
        [Column("color5_hue"), XmlAttribute]
        public int color5_hue { get => this.ColorData5.color_hue; set => this.ColorData5.color_hue = value; }
        [Column("color5_saturation"), XmlAttribute]
        public float color5_saturation { get => this.ColorData5.color_saturation; set => this.ColorData5.color_saturation = value; }

        [Column("color6_r"), XmlAttribute]
        public float color6_r { get => this.ColorData6.color_r; set => this.ColorData6.color_r = value; }
        [Column("color6_g"), XmlAttribute]
        public float color6_g { get => this.ColorData6.color_g; set => this.ColorData6.color_g = value; }
        [Column("color6_b"), XmlAttribute]
        public float color6_b { get => this.ColorData6.color_b; set => this.ColorData6.color_b = value; }
        [Column("color6_is_hsi"), XmlAttribute]
        public bool color6_is_hsi { get => this.ColorData6.color_is_hsi; set => this.ColorData6.color_is_hsi = value; }
        [Column("color6_cct"), XmlAttribute]
        public float color6_cct { get => this.ColorData6.color_cct; set => this.ColorData6.color_cct = value; }
        [Column("color6_green"), XmlAttribute]
        public float color6_green { get => this.ColorData6.color_green; set => this.ColorData6.color_green = value; }
        [Column("color6_hue"), XmlAttribute]
        public int color6_hue { get => this.ColorData6.color_hue; set => this.ColorData6.color_hue = value; }
        [Column("color6_saturation"), XmlAttribute]
        public float color6_saturation { get => this.ColorData6.color_saturation; set => this.ColorData6.color_saturation = value; }

        [Column("color7_r"), XmlAttribute]
        public float color7_r { get => this.ColorData7.color_r; set => this.ColorData7.color_r = value; }
        [Column("color7_g"), XmlAttribute]
        public float color7_g { get => this.ColorData7.color_g; set => this.ColorData7.color_g = value; }
        [Column("color7_b"), XmlAttribute]
        public float color7_b { get => this.ColorData7.color_b; set => this.ColorData7.color_b = value; }
        [Column("color7_is_hsi"), XmlAttribute]
        public bool color7_is_hsi { get => this.ColorData7.color_is_hsi; set => this.ColorData7.color_is_hsi = value; }
        [Column("color7_cct"), XmlAttribute]
        public float color7_cct { get => this.ColorData7.color_cct; set => this.ColorData7.color_cct = value; }
        [Column("color7_green"), XmlAttribute]
        public float color7_green { get => this.ColorData7.color_green; set => this.ColorData7.color_green = value; }
        [Column("color7_hue"), XmlAttribute]
        public int color7_hue { get => this.ColorData7.color_hue; set => this.ColorData7.color_hue = value; }
        [Column("color7_saturation"), XmlAttribute]
        public float color7_saturation { get => this.ColorData7.color_saturation; set => this.ColorData7.color_saturation = value; }

        /// <summary>
        /// Per-slot color records behind the colorN_* columns; Ignore and XmlIgnore keep the
        /// objects themselves out of persistence. They start as new ColorData instances so the flat
        /// setters have a target while a row or element is being read.
        /// </summary>
        [Ignore, XmlIgnore]
        public ColorData ColorData0 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData1 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData2 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData3 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData4 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData5 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData6 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData7 { get; set; } = new ColorData();

        /// <summary>
        /// Writes one byte parameter selected by param. Only the thirteen listed parameters are
        /// handled; any other value, such as LayerParam.ColorCount or an RGB entry, changes nothing
        /// and calls Debugger.Break. Direction, Edge, Fx and Blackout are not reachable through
        /// this method.
        /// </summary>
        public void SetValue(LayerParam param, byte value) {
            switch (param) {
                case LayerParam.Brightness:
                this.Brightness = value;
                break;
                case LayerParam.FxParam0:
                this.FxParam0 = value;
                break;
                case LayerParam.FxParam1:
                this.FxParam1 = value;
                break;
                case LayerParam.FxParam2:
                this.FxParam2 = value;
                break;
                case LayerParam.FxParam3:
                this.FxParam3 = value;
                break;
                case LayerParam.Start:
                this.Start = value;
                break;
                case LayerParam.Length:
                this.Length = value;
                break;
                case LayerParam.Speed:
                this.Speed = value;
                break;
                case LayerParam.PreDelay:
                this.PreDelay = value;
                break;
                case LayerParam.EdgeFade:
                this.EdgeFade = value;
                break;
                case LayerParam.PostDelay:
                this.PostDelay = value;
                break;
                case LayerParam.Loop:
                this.Loop = value;
                break;
                case LayerParam.Repeat:
                this.Repeat = value;
                break;
                default:
                Debugger.Break();
                break;
            }
        }

        /// <summary>
        /// Reads the same thirteen parameters that SetValue writes; an unhandled param calls
        /// Debugger.Break and returns 0, which cannot be told apart from a stored 0.
        /// </summary>
        public byte GetValue(LayerParam param) {
            switch (param) {
                case LayerParam.Brightness:
                return this.Brightness;
                case LayerParam.FxParam0:
                return this.FxParam0;
                case LayerParam.FxParam1:
                return this.FxParam1;
                case LayerParam.FxParam2:
                return this.FxParam2;
                case LayerParam.FxParam3:
                return this.FxParam3;
                case LayerParam.Start:
                return this.Start;
                case LayerParam.Length:
                return this.Length;
                case LayerParam.Speed:
                return this.Speed;
                case LayerParam.PreDelay:
                return this.PreDelay;
                case LayerParam.EdgeFade:
                return this.EdgeFade;
                case LayerParam.PostDelay:
                return this.PostDelay;
                case LayerParam.Loop:
                return this.Loop;
                case LayerParam.Repeat:
                return this.Repeat;
                default:
                Debugger.Break();
                return 0;
            }
        }

        /// <summary>
        /// Returns the layer to its starting settings: full Brightness and Length, Repeat 1,
        /// EdgeFade 128, Fx Raw and one color. Fx is set before ResetFxParameters runs so the Raw
        /// defaults are chosen, and ResetColors brings both color forms to the default palette.
        /// Speed and PreDelay both become 0, so Speed16Bit reads 0. Id, State and PostDelay keep
        /// their current values.
        /// </summary>
        public void Reset() {
            this.Blackout = false;
            this.Brightness = 255;
            this.Start = 0;
            this.Length = 255;
            this.Repeat = 1;
            this.Loop = 0;
            this.Direction = 0;
            this.Edge = LayerEdge.InOut_0;
            this.EdgeFade = 128;
            this.Fx = LayerFx.Raw;
            this.ColorCount = 1;

            this.Speed = 0;
            this.PreDelay = 0;

            this.ResetColors();
            this.ResetFxParameters();
        }

        /// <summary>
        /// Compares against any ILayer, not only Layer: all listed settings must match, then the
        /// first ColorCount colors read through GetColor. Id, Blackout and colors beyond ColorCount
        /// are not compared, and ColorData is not consulted, so colors changed only through
        /// SetColor count even before LoadColorToColorData runs. A null or non-ILayer argument
        /// gives false.
        /// </summary>
        public override bool Equals(object obj) {
            var layer = obj as ILayer;

            if (layer == null)
                return false;

            if (layer.State != this.State ||
                layer.Brightness != this.Brightness ||
                layer.Start != this.Start ||
                layer.Length != this.Length ||
                layer.Speed != this.Speed ||
                layer.Direction != this.Direction ||
                layer.Loop != this.Loop ||
                layer.Edge != this.Edge ||
                layer.EdgeFade != this.EdgeFade ||
                layer.Repeat != this.Repeat ||
                layer.PreDelay != this.PreDelay ||
                layer.PostDelay != this.PostDelay ||
                layer.Fx != this.Fx ||
                layer.FxParam0 != this.FxParam0 ||
                layer.FxParam1 != this.FxParam1 ||
                layer.FxParam2 != this.FxParam2 ||
                layer.FxParam3 != this.FxParam3 ||
                layer.ColorCount != this.ColorCount)
                return false;

            // ColorCount is already known to be equal on both sides here, so both layers are read
            // over the same slot range; each slot is compared with TrueColor.Equals.
            for (var x = 0; x < this.ColorCount; x++) {
                var c = this.GetColor(x);
                var c2 = layer.GetColor(x);

                if (c.Equals(c2) == false) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies every setting except Id onto the target, which may be any ILayer.
        /// LoadColorToColorData runs on this layer first so its ColorData reflects its current
        /// colors, which also assigns new ColorData objects to this layer; the target receives each
        /// ColorDataN.Clone() result, and LoadColorDataToColor then rebuilds the target's in-memory
        /// colors so both of its color forms agree.
        /// </summary>
        public void CloneTo(ILayer layer) {
            layer.Blackout = this.Blackout;
            layer.State = this.State;
            layer.Brightness = this.Brightness;
            layer.Start = this.Start;
            layer.Length = this.Length;
            layer.Speed = this.Speed;
            layer.Direction = this.Direction;
            layer.Loop = this.Loop;
            layer.Edge = this.Edge;
            layer.EdgeFade = this.EdgeFade;
            layer.Repeat = this.Repeat;
            layer.PreDelay = this.PreDelay;
            layer.PostDelay = this.PostDelay;
            layer.Fx = this.Fx;
            layer.FxParam0 = this.FxParam0;
            layer.FxParam1 = this.FxParam1;
            layer.FxParam2 = this.FxParam2;
            layer.FxParam3 = this.FxParam3;
            layer.ColorCount = this.ColorCount;

            this.LoadColorToColorData();

            layer.ColorData0 = this.ColorData0.Clone();
            layer.ColorData1 = this.ColorData1.Clone();
            layer.ColorData2 = this.ColorData2.Clone();
            layer.ColorData3 = this.ColorData3.Clone();
            layer.ColorData4 = this.ColorData4.Clone();
            layer.ColorData5 = this.ColorData5.Clone();
            layer.ColorData6 = this.ColorData6.Clone();
            layer.ColorData7 = this.ColorData7.Clone();

            layer.LoadColorDataToColor();
        }

        /// <summary>
        /// Reads bit 0 of FxParam2 with BitUtils.GetBit, so this flag is not stored separately and
        /// changes whenever FxParam2 does, for example through SetValue(LayerParam.FxParam2, ...).
        /// ResetFxParameters sets FxParam2 to 1 for Meteor and BarGraph, which sets this bit.
        /// </summary>
        [XmlIgnore]
        public byte SyncSegments {
            get {
                return BitUtils.GetBit(this.FxParam2, 0);
            }
        }
        /// <summary>
        /// Bit 2 of FxParam2, read the same way; none of the defaults in ResetFxParameters set it,
        /// since their FxParam2 values are 0, 1 and 128.
        /// </summary>
        [XmlIgnore]
        public byte UsePallet {
            get {
                return BitUtils.GetBit(this.FxParam2, 2);
            }
        }

        /// <summary>
        /// Combines Speed and PreDelay into one 16-bit value, so PreDelay serves as the second byte
        /// and writing this property overwrites PreDelay. BitConverter uses the machine's byte
        /// order; on a little-endian machine Speed 0x34 with PreDelay 0x12 reads as 0x1234 (4660),
        /// and the setter splits a value back the same way, so a set followed by a get on one
        /// machine round-trips.
        /// </summary>
        [XmlIgnore]
        public short Speed16Bit {
            get {
                return BitConverter.ToInt16(new byte[] {
                    this.Speed,
                    this.PreDelay
                }, 0);
            }
            // Negative values are stored in two's complement, e.g. -1 sets both Speed and PreDelay
            // to 255.
            set {
                var bytes = BitConverter.GetBytes(value);

                this.Speed = bytes[0];
                this.PreDelay = bytes[1];
            }
        }
    }
}
