/*
 * Describes the layer model behind lighting effects. It has numeric enums for a layer's state,
 * edge shape, effect and police pattern, and LayerParam keys that name each adjustable value.
 * ILayer holds those values mostly as bytes, with up to eight colors. A value can be reached
 * through its typed property or generically with SetValue/GetValue and a LayerParam key. Colors
 * appear both as TrueColor entries by index and as ColorData0–7, with one Load method for each
 * direction.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// XmlEnum makes the XML text the member's number, so Saved is written as "3" rather than by
    /// name. Changing these strings stops XML written with the old ones from matching.
    /// </summary>
    public enum LayerState
    {
        [XmlEnum("0")]
        Free = 0,
        [XmlEnum("1")]
        Added = 1,
        [XmlEnum("2")]
        Volatile = 2,
        [XmlEnum("3")]
        Saved = 3,
        [XmlEnum("4")]
        ChildDefault = 4
    }

    /// <summary>
    /// Backed by byte, in line with the byte values taken by SetValue for LayerParam.Edge.
    /// </summary>
    public enum LayerEdge : byte
    {
        [XmlEnum("0")]
        InOut_0 = 0,
        [XmlEnum("1")]
        EasyInOut_1 = 1,
        [XmlEnum("2")]
        InEasyOut_2 = 2,
        [XmlEnum("3")]
        EasyInEasyOut_3 = 3
    }

    /// <summary>
    /// Effects are numbered 0–27, with None at -1 declared before Static. XML carries each effect
    /// as its number, so None is written as "-1".
    /// </summary>
    public enum LayerFx
    {
        [XmlEnum("0")]
        Chaser = 0,
        [XmlEnum("1")]
        Police = 1,
        [XmlEnum("2")]
        Fluorescent = 2,
        [XmlEnum("3")]
        Paparazzi = 3,
        [XmlEnum("4")]
        Welding = 4,
        [XmlEnum("5")]
        Fire = 5,
        [XmlEnum("6")]
        RandomColor = 6,
        [XmlEnum("7")]
        Fireworks = 7,
        [XmlEnum("8")]
        TV = 8,
        [XmlEnum("9")]
        Gradient = 9,
        [XmlEnum("10")]
        Zebra = 10,
        // The effects below follow on from Zebra in the order the layer code lists them.
        [XmlEnum("11")]
        AlternatingColors = 11,
        [XmlEnum("12")]
        Raw = 12,
        [XmlEnum("13")]
        ChaseClassic = 13,
        [XmlEnum("14")]
        Combustion = 14,
        [XmlEnum("15")]
        Meteor = 15,
        [XmlEnum("16")]
        Fireflies = 16,
        [XmlEnum("17")]
        BarGraph = 17,
        [XmlEnum("18")]
        Spotlight = 18,
        [XmlEnum("19")]
        Plasma = 19,
        [XmlEnum("20")]
        Pool = 20,
        [XmlEnum("21")]
        ThreeSixtyChase = 21,
        [XmlEnum("22")]
        Transmission = 22,
        [XmlEnum("23")]
        Chase = 23,
        [XmlEnum("24")]
        LineChase = 24,
        [XmlEnum("25")]
        Twinkles = 25,
        [XmlEnum("26")]
        Beat = 26,
        [XmlEnum("-1")]
        None = -1,
        [XmlEnum("27")]
        Static = 27
    }

    /// <summary>
    /// Keys 0–16 follow ILayer's settable byte properties in declaration order, from Brightness
    /// through ColorCount. RGB0–RGB7 give eight color keys, matching the eight ColorData
    /// properties. Keys 25–35 have no same-named ILayer property, and the two Extra actions sit
    /// apart at 254 and 255.
    /// </summary>
    public enum LayerParam
    {
        Brightness = 0,
        Start = 1,
        Length = 2,
        Speed = 3,
        Direction = 4,
        Loop = 5,
        Edge = 6,
        EdgeFade = 7,
        Repeat = 8,
        PreDelay = 9,
        PostDelay = 10,
        Fx = 11,
        FxParam0 = 12,
        FxParam1 = 13,
        FxParam2 = 14,
        FxParam3 = 15,
        ColorCount = 16,
        RGB0 = 17,
        RGB1 = 18,
        RGB2 = 19,
        RGB3 = 20,
        RGB4 = 21,
        RGB5 = 22,
        RGB6 = 23,
        RGB7 = 24,
        Extra_ResetLayer = 254,
        Extra_CopyLayer = 255,
        CHANNEL = 25,
        Priority = 26,
        StartNod = 27,
        EndNod = 28,
        StartDist = 29,
        EndDist = 30,
        StartOffset = 31,
        EndOffset = 32,
        Highlight = 33,
        Geometry = 34,
        Tilt = 35
    }

    /// <summary>
    /// Numbers 18–20 are unassigned. Patterns 1–16 come in groups of four, and each EU Unsync
    /// member is its plain EU member plus four, e.g. EU2 is 22 and EU2Unsync is 26.
    /// </summary>
    public enum LayerPoliceEffectPattern
    {
        None = -1,
        QuintRLRL_1 = 1,
        QuintRLLR_2 = 2,
        P1P1_3 = 3,
        P1P2_4 = 4,
        SingleRLRL_5 = 5,
        SingleRLLR_6 = 6,
        SingleP1P1_7 = 7,
        SingleP1P2_8 = 8,
        DoubleRLRL_9 = 9,
        DoubleRLLR_10 = 10,
        DoubleP1P1_11 = 11,
        DoubleP1P2_12 = 12,
        QuadRLRL_13 = 13,
        QuadRLLR_14 = 14,
        QuadP1P1_15 = 15,
        QuadP1P2_16 = 16,
        CycleAll_17 = 17,
        EU1_21 = 21,
        EU2_22 = 22,
        EU3_23 = 23,
        EU4_24 = 24,
        EU1Unsync_25 = 25,
        EU2Unsync_26 = 26,
        EU3Unsync_27 = 27,
        EU4Unsync_28 = 28
    }

    public interface ILayer
    {
        int Id { get; set; }
        LayerState State { get; set; }
        bool Blackout { get; set; }

        byte Brightness { get; set; }
        byte BrightnessIO { get; }
        byte SyncSegments { get; }
        byte UsePallet { get; }

        byte Start { get; set; }
        byte Length { get; set; }
        byte Speed { get; set; }
        byte Direction { get; set; }
        byte Loop { get; set; }
        LayerEdge Edge { get; set; }
        byte EdgeFade { get; set; }
        byte Repeat { get; set; }
        byte PreDelay { get; set; }
        byte PostDelay { get; set; }

        LayerFx Fx { get; set; }
        byte FxParam0 { get; set; }
        byte FxParam1 { get; set; }
        byte FxParam2 { get; set; }
        byte FxParam3 { get; set; }

        /// <summary>
        /// The minimum and maximum color counts are read-only, so the allowed range comes from the
        /// implementation, not from callers.
        /// </summary>
        int MinimumColorCount { get; }
        int MaximumColorCount { get; }
        byte ColorCount { get; set; }

        TrueColor GetColor(int index);
        void SetColor(int index, TrueColor color);
        void RemoveColor();
        void AddColor();
        LayerParam[] InvalidateColorCount();
        void ResetColors();
        void LoadColorDataToColor();
        void LoadColorToColorData();

        ColorData ColorData0 { get; set; }
        ColorData ColorData1 { get; set; }
        ColorData ColorData2 { get; set; }
        ColorData ColorData3 { get; set; }
        ColorData ColorData4 { get; set; }
        ColorData ColorData5 { get; set; }
        ColorData ColorData6 { get; set; }
        ColorData ColorData7 { get; set; }

        /// <summary>
        /// Generic access by key. Both methods take or return a byte, so enum-typed values such as
        /// Edge or Fx pass through a byte when set this way.
        /// </summary>
        void SetValue(LayerParam param, byte value);
        byte GetValue(LayerParam param);
        void Reset();
        void ResetFxParameters();
        /// <summary>
        /// Writes into a layer the caller supplies rather than returning a new one.
        /// </summary>
        void CloneTo(ILayer layer);

        /// <summary>
        /// A signed 16-bit speed beside the byte Speed property, so it can hold values above 255.
        /// </summary>
        short Speed16Bit { get; set; }
    }
}
