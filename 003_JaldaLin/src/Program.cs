/*
 * Defines programs. ProgramFunction lists a program's kind and is written to XML as numbers.
 * IProgram extends ITileItem with its layers, effect and color settings, an int-keyed parameter
 * map, a selective mask and its targets.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum ProgramFunction
    {
        [XmlEnum("0")]
        Program = 0,
        [XmlEnum("1")]
        TapSync = 1,
        [XmlEnum("2")]
        Blackout = 2,
        [XmlEnum("3")]
        DirectControl = 3,
        [XmlEnum("4")]
        StrobeFlash = 4,
        [XmlEnum("5")]
        Scene = 5,
        [XmlEnum("6")]
        Autoprogram = 6,
        [XmlEnum("7")]
        Fader = 7
    }

    public interface IProgram : ITileItem
    {
        /// <summary>
        /// Applies default values for TEM program (not device -1). 
        /// Resets all values to default ones except: Id, UID, CrossfadeTime, Layers, IsTile
        /// </summary>
        void SetDefaultValues();

        List<int> Layers { get; set; }
        /// <summary>
        /// A read-only string form that sits beside the int list Layers.
        /// </summary>
        string __Layers { get; }

        /// Current program UID
        Guid UniqueId { get; set; }
        bool IsTile { get; set; }

        long TransactionId { get; set; }

        int EffectId { get; set; }
        int Effect { get; set; }
        int Direction { get; set; }
        /// <summary>
        /// Speed is held twice, as Speed8bit and Speed16bit, and both are ints.
        /// </summary>
        int Speed8bit { get; set; }
        int Speed16bit { get; set; }
        int Fade { get; set; }

        int Strobe { get; set; }
        int Brightness { get; set; }
        int Aux { get; set; }

        // auto chaser mode params
        int RandomChaserFade { get; set; }
        int RandomChaserConfig { get; set; }
        bool RandomChaserEnabled { get; set; }

        int CrossfadeTime { get; set; }

        /// <summary>
        /// Programs have four ColorData slots against a layer's eight. SetColor takes the color
        /// before the index, the reverse of ILayer.SetColor.
        /// </summary>
        ColorData ColorData0 { get; set; }
        ColorData ColorData1 { get; set; }
        ColorData ColorData2 { get; set; }
        ColorData ColorData3 { get; set; }
        void LoadColorToColorData();
        void LoadColorDataToColor();
        TrueColor GetColor(int index);
        void SetColor(TrueColor color, int index);
        void UpdateParamsFromColor(int index);

        ProgramFunction FunctionType { get; set; }

        int BPMRange { get; set; }
        int Flash { get; set; }

        int SelectiveMask { get; set; }
        bool IsMaskedOut(int parameter);

        /// <summary>
        /// Params stores values as strings keyed by int. GetParam returns an int and GetParamStr
        /// the stored string, and SetParam accepts either an int value or a ready key-string pair.
        /// </summary>
        IDictionary<int, string> Params { get; }
        IEnumerable<int> GetParamKeys();
        string GetParamStr(int key);
        int GetParam(int key);
        bool ContainsParam(int key);
        void SetParam(int key, int value);
        void SetParam(KeyValuePair<int, string> e);

        /// <summary>
        /// TargetList has no setter, so targets are added through AddTarget or through the returned
        /// list.
        /// </summary>
        void AddTarget(ITarget target);
        List<ITarget> TargetList { get; }
        int TargetCount { get; }

        int __BlowerSpeed { get; set; }

        bool IsOpenedFromTEM { get; set; }
    }
}
