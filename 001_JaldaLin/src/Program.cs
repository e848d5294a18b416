using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SQLite;

namespace JaldaLin
{
    /// <summary>
    /// A light program: an effect with its parameters, four colours, and the targets it is sent
    /// to. The effect parameters live in Params under their command parameter codes (effect 6,
    /// fade 8, strobe 32, random chaser config 36, aux 43, direction 51, random chaser 60 and 64,
    /// speed 805, colours 12 to 23, BPM range 7006, program brightness 10001, crossfade 10002), so
    /// a program turns into a command by copying its params; the properties read and write those
    /// params and are stored as columns through them. Colours are stored through the colorN_*
    /// columns and kept in step with the colour objects by LoadColorToColorData and
    /// LoadColorDataToColor.
    /// </summary>
    public class Program : IProgram
    {
        public const int EFFECT_LAYERS = 999;
        public const int COLOR_COUNT = 4;

        /// <summary>
        /// Two programs are equal when they send the same command: the same function, layers and
        /// params. The program brightness (10001) is left out, since a scene sends it per target.
        /// </summary>
        public static bool AreEqual(IProgram a, IProgram b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null)
                return false;
            if (a.FunctionType != b.FunctionType)
                return false;
            if (!(a.Layers ?? new List<int>()).SequenceEqual(b.Layers ?? new List<int>()))
                return false;

            var keysA = a.GetParamKeys().Where(k => k != BoxCommandParam.S_PROGRAM_BRIGHTNESS).OrderBy(k => k).ToList();
            var keysB = b.GetParamKeys().Where(k => k != BoxCommandParam.S_PROGRAM_BRIGHTNESS).OrderBy(k => k).ToList();
            if (!keysA.SequenceEqual(keysB))
                return false;

            return keysA.All(k => a.GetParamStr(k) == b.GetParamStr(k));
        }

        private readonly Dictionary<int, string> _params = new Dictionary<int, string>();
        private readonly List<ITarget> _targets = new List<ITarget>();

        private readonly TrueColor[] _colors =
        {
            TrueColorFactory.RED,
            TrueColorFactory.GREEN,
            TrueColorFactory.BLUE,
            TrueColorFactory.WHITE
        };

        public Program()
        {
        }

        #region tile

        [Column("_id"), PrimaryKey, AutoIncrement, XmlAttribute("_id")]
        public int Id { get; set; }

        [Column("position"), XmlAttribute("position")]
        public int Position { get; set; }

        [Column("name"), XmlAttribute("name")]
        public string Name { get; set; }

        [Ignore, XmlIgnore]
        public int TilePosition
        {
            // 12 slots a page, as for targets: 27 is page 2, slot 3.
            set => Position = TilePositionCalc.GetPosition(value / 12, value % 12);
            get => TilePositionCalc.GetPage(Position) * 12 + TilePositionCalc.GetPositionOnPage(Position);
        }

        [Ignore, XmlIgnore]
        public int PagePosition => TilePosition % GridConfiguration.Programs.CellsCount;

        [Ignore, XmlIgnore]
        public int Page => TilePosition / GridConfiguration.Programs.CellsCount;

        [Ignore, XmlIgnore]
        public int PageOld { get; set; } = -1;

        [Ignore, XmlIgnore]
        public bool IsSelected { get; set; }

        [Ignore, XmlIgnore]
        public bool IsLatched { get; set; }

        /// <summary>
        /// A program with a flash (release) time plays as a flash.
        /// </summary>
        [Ignore, XmlIgnore]
        public bool IsFlash => Flash > 0;

        #endregion

        [Column("unique_id"), XmlAttribute("unique_id")]
        public Guid UniqueId { get; set; }

        [Column("is_tile"), XmlAttribute("is_tile")]
        public bool IsTile { get; set; }

        [Ignore, XmlIgnore]
        public long TransactionId { get; set; }

        [Ignore, XmlIgnore]
        public bool IsOpenedFromTEM { get; set; }

        /// <summary>
        /// The app's effect; 999 is the layer effect, built from Layers instead of the params.
        /// </summary>
        [Column("effect_id"), XmlAttribute("effect_id")]
        public int EffectId { get; set; }

        [Column("function_type"), XmlAttribute("function_type")]
        public ProgramFunction FunctionType { get; set; }

        /// <summary>
        /// 0 for latch, otherwise the flash release time.
        /// </summary>
        [Column("flash"), XmlAttribute("flash")]
        public int Flash { get; set; }

        [Column("selective_mask"), XmlAttribute("selective_mask")]
        public int SelectiveMask { get; set; } = ProgramSelectiveMask.ALL;

        [Column("blower_speed"), XmlAttribute("blower_speed")]
        public int __BlowerSpeed { get; set; }

        #region params

        [Column("effect"), XmlAttribute("effect")]
        public int Effect { get => GetParam(BoxCommandParam.EFFECT); set => SetParam(BoxCommandParam.EFFECT, value); }

        [Column("direction"), XmlAttribute("direction")]
        public int Direction { get => GetParam(BoxCommandParam.DIRECTION); set => SetParam(BoxCommandParam.DIRECTION, value); }

        /// <summary>
        /// In hundredths of a second; 0 is stopped.
        /// </summary>
        [Column("speed"), XmlAttribute("speed")]
        public int Speed16bit { get => GetParam((int)BoxCommands.TransitionTimeFor8Bit_805); set => SetParam((int)BoxCommands.TransitionTimeFor8Bit_805, value); }

        [Ignore, XmlIgnore]
        public int Speed8bit { get => (int)SpeedConvert.To8bit(Speed16bit); set => Speed16bit = SpeedConvert.To16bit(value); }

        [Column("fade"), XmlAttribute("fade")]
        public int Fade { get => GetParam(BoxCommandParam.FADE); set => SetParam(BoxCommandParam.FADE, value); }

        [Column("strobe"), XmlAttribute("strobe")]
        public int Strobe { get => GetParam(BoxCommandParam.STROBE); set => SetParam(BoxCommandParam.STROBE, value); }

        /// <summary>
        /// 0..100.
        /// </summary>
        [Column("brightness"), XmlAttribute("brightness")]
        public int Brightness { get => GetParam(BoxCommandParam.S_PROGRAM_BRIGHTNESS); set => SetParam(BoxCommandParam.S_PROGRAM_BRIGHTNESS, value); }

        [Column("aux"), XmlAttribute("aux")]
        public int Aux { get => GetParam(BoxCommandParam.AUX); set => SetParam(BoxCommandParam.AUX, value); }

        [Column("random_chaser_fade"), XmlAttribute("random_chaser_fade")]
        public int RandomChaserFade { get => GetParam(BoxCommandParam.RANDOM_CHASER_FADE); set => SetParam(BoxCommandParam.RANDOM_CHASER_FADE, value); }

        [Column("random_chaser_config"), XmlAttribute("random_chaser_config")]
        public int RandomChaserConfig { get => GetParam(BoxCommandParam.RANDOM_CHASER_CONFIG); set => SetParam(BoxCommandParam.RANDOM_CHASER_CONFIG, value); }

        [Column("random_chaser_enabled"), XmlAttribute("random_chaser_enabled")]
        public bool RandomChaserEnabled { get => GetParam(BoxCommandParam.RANDOM_CHASER_SPEED) != 0; set => SetParam(BoxCommandParam.RANDOM_CHASER_SPEED, value ? 1 : 0); }

        [Column("crossfade_time"), XmlAttribute("crossfade_time")]
        public int CrossfadeTime { get => GetParam(BoxCommandParam.S_CROSSFADE); set => SetParam(BoxCommandParam.S_CROSSFADE, value); }

        [Column("bpm_range"), XmlAttribute("bpm_range")]
        public int BPMRange { get => GetParam(BoxCommandParam.BEAT_BPM_RANGE); set => SetParam(BoxCommandParam.BEAT_BPM_RANGE, value); }

        [Ignore, XmlIgnore]
        public IDictionary<int, string> Params => _params;

        public IEnumerable<int> GetParamKeys()
        {
            return _params.Keys.ToList();
        }

        public string GetParamStr(int key)
        {
            return _params.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// 0 for a param the program does not hold or that is not a number.
        /// </summary>
        public int GetParam(int key)
        {
            return int.TryParse(GetParamStr(key), out var value) ? value : 0;
        }

        public bool ContainsParam(int key)
        {
            return _params.ContainsKey(key);
        }

        public void SetParam(int key, int value)
        {
            _params[key] = value.ToString();
        }

        public void SetParam(KeyValuePair<int, string> e)
        {
            _params[e.Key] = e.Value;
        }

        /// <summary>
        /// True when the selective mask leaves out the field with this ProgramSelectiveMask bit.
        /// </summary>
        public bool IsMaskedOut(int parameter)
        {
            return (SelectiveMask & parameter) == 0;
        }

        #endregion

        #region layers

        [Ignore, XmlIgnore]
        public List<int> Layers { get; set; } = new List<int>();

        /// <summary>
        /// The layer ids as stored: "3,7,12".
        /// </summary>
        [Column("layers"), XmlAttribute("layers")]
        public string __Layers
        {
            get => string.Join(",", Layers);
            set => Layers = string.IsNullOrEmpty(value)
                ? new List<int>()
                : value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        }

        #endregion

        #region targets

        [Ignore, XmlIgnore]
        public List<ITarget> TargetList => _targets;

        [Ignore, XmlIgnore]
        public int TargetCount => _targets.Count;

        public void AddTarget(ITarget target)
        {
            _targets.Add(target);
        }

        #endregion

        #region colors

        [Ignore, XmlIgnore]
        public ColorData ColorData0 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData1 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData2 { get; set; } = new ColorData();
        [Ignore, XmlIgnore]
        public ColorData ColorData3 { get; set; } = new ColorData();

        public TrueColor GetColor(int index)
        {
            return _colors[index];
        }

        /// <summary>
        /// Stores a copy of the colour and writes its RGB params.
        /// </summary>
        public void SetColor(TrueColor color, int index)
        {
            _colors[index] = new TrueColor(color);
            UpdateParamsFromColor(index);
        }

        /// <summary>
        /// Writes the colour of the slot as its three 0..255 params: red 12 + 3 * index, then green
        /// and blue.
        /// </summary>
        public void UpdateParamsFromColor(int index)
        {
            var rgb = _colors[index].GetRGBInt();
            var param = BoxCommandParam.RED_COLOR_1 + 3 * index;
            SetParam(param, (rgb >> 16) & 0xFF);
            SetParam(param + 1, (rgb >> 8) & 0xFF);
            SetParam(param + 2, rgb & 0xFF);
        }

        /// <summary>
        /// Run after loading from the database or XML, which fill only the colorN_* columns.
        /// </summary>
        public void LoadColorDataToColor()
        {
            SetColor(TrueColorFactory.FromColorData(ColorData0), 0);
            SetColor(TrueColorFactory.FromColorData(ColorData1), 1);
            SetColor(TrueColorFactory.FromColorData(ColorData2), 2);
            SetColor(TrueColorFactory.FromColorData(ColorData3), 3);
        }

        /// <summary>
        /// Run before saving, so the colorN_* columns hold the colours set through SetColor.
        /// </summary>
        public void LoadColorToColorData()
        {
            ColorData0 = TrueColorFactory.ToColorData(_colors[0]);
            ColorData1 = TrueColorFactory.ToColorData(_colors[1]);
            ColorData2 = TrueColorFactory.ToColorData(_colors[2]);
            ColorData3 = TrueColorFactory.ToColorData(_colors[3]);
        }

        [Column("color0_r"), XmlAttribute]
        public float color0_r { get => ColorData0.color_r; set => ColorData0.color_r = value; }
        [Column("color0_g"), XmlAttribute]
        public float color0_g { get => ColorData0.color_g; set => ColorData0.color_g = value; }
        [Column("color0_b"), XmlAttribute]
        public float color0_b { get => ColorData0.color_b; set => ColorData0.color_b = value; }
        [Column("color0_is_hsi"), XmlAttribute]
        public bool color0_is_hsi { get => ColorData0.color_is_hsi; set => ColorData0.color_is_hsi = value; }
        [Column("color0_cct"), XmlAttribute]
        public float color0_cct { get => ColorData0.color_cct; set => ColorData0.color_cct = value; }
        [Column("color0_green"), XmlAttribute]
        public float color0_green { get => ColorData0.color_green; set => ColorData0.color_green = value; }
        [Column("color0_hue"), XmlAttribute]
        public int color0_hue { get => ColorData0.color_hue; set => ColorData0.color_hue = value; }
        [Column("color0_saturation"), XmlAttribute]
        public float color0_saturation { get => ColorData0.color_saturation; set => ColorData0.color_saturation = value; }
        [Column("color1_r"), XmlAttribute]
        public float color1_r { get => ColorData1.color_r; set => ColorData1.color_r = value; }
        [Column("color1_g"), XmlAttribute]
        public float color1_g { get => ColorData1.color_g; set => ColorData1.color_g = value; }
        [Column("color1_b"), XmlAttribute]
        public float color1_b { get => ColorData1.color_b; set => ColorData1.color_b = value; }
        [Column("color1_is_hsi"), XmlAttribute]
        public bool color1_is_hsi { get => ColorData1.color_is_hsi; set => ColorData1.color_is_hsi = value; }
        [Column("color1_cct"), XmlAttribute]
        public float color1_cct { get => ColorData1.color_cct; set => ColorData1.color_cct = value; }
        [Column("color1_green"), XmlAttribute]
        public float color1_green { get => ColorData1.color_green; set => ColorData1.color_green = value; }
        [Column("color1_hue"), XmlAttribute]
        public int color1_hue { get => ColorData1.color_hue; set => ColorData1.color_hue = value; }
        [Column("color1_saturation"), XmlAttribute]
        public float color1_saturation { get => ColorData1.color_saturation; set => ColorData1.color_saturation = value; }
        [Column("color2_r"), XmlAttribute]
        public float color2_r { get => ColorData2.color_r; set => ColorData2.color_r = value; }
        [Column("color2_g"), XmlAttribute]
        public float color2_g { get => ColorData2.color_g; set => ColorData2.color_g = value; }
        [Column("color2_b"), XmlAttribute]
        public float color2_b { get => ColorData2.color_b; set => ColorData2.color_b = value; }
        [Column("color2_is_hsi"), XmlAttribute]
        public bool color2_is_hsi { get => ColorData2.color_is_hsi; set => ColorData2.color_is_hsi = value; }
        [Column("color2_cct"), XmlAttribute]
        public float color2_cct { get => ColorData2.color_cct; set => ColorData2.color_cct = value; }
        [Column("color2_green"), XmlAttribute]
        public float color2_green { get => ColorData2.color_green; set => ColorData2.color_green = value; }
        [Column("color2_hue"), XmlAttribute]
        public int color2_hue { get => ColorData2.color_hue; set => ColorData2.color_hue = value; }
        [Column("color2_saturation"), XmlAttribute]
        public float color2_saturation { get => ColorData2.color_saturation; set => ColorData2.color_saturation = value; }
        [Column("color3_r"), XmlAttribute]
        public float color3_r { get => ColorData3.color_r; set => ColorData3.color_r = value; }
        [Column("color3_g"), XmlAttribute]
        public float color3_g { get => ColorData3.color_g; set => ColorData3.color_g = value; }
        [Column("color3_b"), XmlAttribute]
        public float color3_b { get => ColorData3.color_b; set => ColorData3.color_b = value; }
        [Column("color3_is_hsi"), XmlAttribute]
        public bool color3_is_hsi { get => ColorData3.color_is_hsi; set => ColorData3.color_is_hsi = value; }
        [Column("color3_cct"), XmlAttribute]
        public float color3_cct { get => ColorData3.color_cct; set => ColorData3.color_cct = value; }
        [Column("color3_green"), XmlAttribute]
        public float color3_green { get => ColorData3.color_green; set => ColorData3.color_green = value; }
        [Column("color3_hue"), XmlAttribute]
        public int color3_hue { get => ColorData3.color_hue; set => ColorData3.color_hue = value; }
        [Column("color3_saturation"), XmlAttribute]
        public float color3_saturation { get => ColorData3.color_saturation; set => ColorData3.color_saturation = value; }

        #endregion

        /// <summary>
        /// Resets everything but Id, UniqueId, CrossfadeTime, Layers and IsTile: effect 0 stopped
        /// at full brightness, no strobe, fade or chaser, red, green, blue and white, a plain
        /// latched program with no field masked out.
        /// </summary>
        public void SetDefaultValues()
        {
            var crossfade = CrossfadeTime;
            _params.Clear();
            CrossfadeTime = crossfade;

            EffectId = 0;
            Effect = 0;
            Direction = 0;
            Speed16bit = 0;
            Fade = 0;
            Strobe = 0;
            Brightness = 100;
            Aux = 0;
            RandomChaserFade = 0;
            RandomChaserConfig = 0;
            RandomChaserEnabled = false;
            BPMRange = 0;
            FunctionType = ProgramFunction.Program;
            Flash = 0;
            SelectiveMask = ProgramSelectiveMask.ALL;
            __BlowerSpeed = 0;

            SetColor(TrueColorFactory.RED, 0);
            SetColor(TrueColorFactory.GREEN, 1);
            SetColor(TrueColorFactory.BLUE, 2);
            SetColor(TrueColorFactory.WHITE, 3);
            LoadColorToColorData();
        }

        public override string ToString()
        {
            return $"Id:{Id}, Name:{Name}, EffectId:{EffectId}, FunctionType:{FunctionType}, Params:{string.Join(",", _params.Select(p => $"{p.Key}={p.Value}"))}";
        }
    }
}
