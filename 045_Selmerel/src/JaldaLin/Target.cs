/*
 * Defines the target entity stored in the my_targets SQLite table and in XML, plus a factory that
 * builds targets. Properties marked Ignore and XmlIgnore hold runtime-only state, such as latch,
 * flashing, identify and tapping data, and are stored by neither. Tile placement is kept in
 * Position using TilePositionCalc's encoding and exposed as a flat index through TilePosition,
 * from which Page and PagePosition are derived. TargetFactory sets Type plus the one identifying
 * field each kind of target needs, and it flags command-style types with IsSystemCommand.
 */
using SQLite;
using System;
using System.Xml.Serialization;

namespace JaldaLin
{
    [Table("my_targets")]
    public class Target : BaseTileItem, ITarget
    {
        public Target() : base() { }

        [Column("position")]
        [XmlAttribute("position")]
        public int Position { get; set; }

        /// <summary>
        /// Primary Key.
        /// </summary>
		[Column("_id")]
		[PrimaryKey, AutoIncrement]
        [XmlAttribute("_id")]
        public int Id { get; set; }

		/// <summary>
		/// Name has no Column attribute, so sqlite-net maps it under its property name, and the
		/// same holds for Type, Brightness, Submaster and Blackout.
		/// </summary>
		[XmlAttribute("name")]
        public string Name { get; set; }

        [Ignore]
        [XmlIgnore]
        public bool IsLatched { get; set; } = false;

        [Ignore]
        [XmlIgnore]
        public bool IsFlash { get; }

        /// <summary>
        /// Flat index with 12 tiles per page. For example, setting 27 gives page 2 and slot 3,
        /// which TilePositionCalc encodes into Position; the getter decodes that back to 2 * 12 + 3
        /// = 27.
        /// </summary>
        [Ignore]
        [XmlIgnore]
        public int TilePosition
        {
            set
            {
                int newPage = value / 12;
                int newPositionOnPage = value % 12;

                Position = TilePositionCalc.GetPosition(newPage, newPositionOnPage);
            }
            get
            {
                int page = TilePositionCalc.GetPage(Position);
                int posOnPage = TilePositionCalc.GetPositionOnPage(Position);

                return page * 12 + posOnPage;
            }
        }

        [Column("unique_id")]
        [XmlAttribute("unique_id")]
        public Guid UniqueId { get; set; }

        [Column("is_deleted")]
        [XmlAttribute("is_deleted")]
        public bool IsDeleted { get; set; }

        [Ignore]
        [XmlIgnore]
        public long TransactionId { get; set; }

        [Column("checked")]
        [XmlAttribute("checked")]
        public bool IsSelected { get; set; } = false;
		[Column("model_id")]
		[XmlAttribute("model_id")]
		public int ProdId { get; set; }
        [Column("light_uuid")]
        [XmlAttribute("light_uuid")]
        public long LightUuid { get; set; }
		[XmlAttribute("type")]
        public TargetTypes Type { get; set; }
        [Column("set_size")]
        [XmlAttribute("set_size")]
        public int SetSize { get; set; }
        [Column("set_address")]
        [XmlAttribute("set_address")]
        public int SetAddress { get; set; }
        [Column("groups")]
        [XmlAttribute("groups")]
        public int __not__used__Groups { get; set; }
        [Column("last_program")]
        [XmlAttribute("last_program")]
        public int LastProgram { get; set; } = -1;
        [XmlAttribute("brightness")]
        public double Brightness { get; set; } = 1;
        [XmlAttribute("submaster")]
        public double Submaster { get; set; } = 1;
        [XmlAttribute("blackout")]
        public bool Blackout { get; set; } = false;
        [Column("auto_beat")]
        [XmlAttribute("auto_beat")]
        public bool AutoBeat { get; set; } = false;
        /// <summary>
        /// Fade time for auto beat feature, from 1 - 15
        /// </summary>
        [Column("auto_beat_fade")]
        [XmlAttribute("auto_beat_fade")]
        public int AutoBeatFade { get; set; }
        [Column("auto_beat_config")]
        [XmlAttribute("auto_beat_config")]
        public int AutoBeatConfig { get; set; } = 0;
        [Column("is_locked")]
        [XmlAttribute("is_locked")]
        public bool IsLocked { get; set; } = false;
        [Column("program_brightness")]
        [XmlAttribute("program_brightness")]
        public double ProgramBrightness { get; set; } = .99f;
        [Ignore]
        [XmlIgnore]
        public bool FlashingMaster { get; set; } = false;
        [Ignore]
        [XmlIgnore]
        public bool FlashingSubMaster { get; set; } = false;

        [Ignore]
        [XmlIgnore]
        public int PageOld { get; set; } = -1;

        [Ignore]
        [XmlIgnore]
        public long SetMask { get; set; }

        [Ignore]
        [XmlIgnore]
        public bool IsSpecialUuid { get; set; }

        [Ignore]
        [XmlIgnore]
        public bool IsSystemCommand { get; set; } = false;

        /// <summary>
        /// This value for Tapping commands only!
        /// </summary>
        [Ignore]
        [XmlIgnore]
        public int TappingControl { get; set; }

        /// <summary>
        /// This value for Tapping commands only!
        /// </summary>
        [Ignore]
        [XmlIgnore]
        public string TappingInfoString { get; set; } = null;

        [Ignore]
        [XmlIgnore]
        public bool IsIdentifyActive { get; set; }

        public override string ToString()
        {
            return string.Format("Id:{0}, Name:{1}, IsSelected:{2}", Id, Name, IsSelected);
        }

        /// <summary>
        /// Splits TilePosition by the configured target grid size; e.g. with 12 cells, a
        /// TilePosition of 27 gives Page 2 and PagePosition 3.
        /// </summary>
        [Ignore]
        [XmlIgnore]
        public int PagePosition { get { return TilePosition % GridConfiguration.Targets.CellsCount; } }

        [Ignore]
        [XmlIgnore]
        public int Page { get { return TilePosition / GridConfiguration.Targets.CellsCount; } }

        /// <summary>
        /// True only for a Set target of size 1 that also has a non-zero product id and a non-zero
        /// light uuid.
        /// </summary>
        [Ignore]
        [XmlIgnore]
        public bool IsSoloSet { get { return Type == TargetTypes.Set && SetSize == 1 && ProdId != 0 && LightUuid != 0; } }
    }

    public static class TargetFactory
    {
        public static ITarget Create()
        {
            return new Target();
        }

        /// <summary>
        /// Same shape as Create(TargetTypes.Product, prodId), plus a name.
        /// </summary>
        public static ITarget CreateForProduct(int prodId, string name)
        {
            var target = Create();
            target.Type = TargetTypes.Product;
            target.ProdId = prodId;
            target.Name = name;

            return target;
        }

        /// <summary>
        /// Builds a system-command tapping target. The control and message are kept only in the
        /// Tapping properties, which neither the database nor XML stores.
        /// </summary>
        public static ITarget GetTarget(int control, string tappingMessage)
        {
            return new Target()
            {
                Type = TargetTypes.TappingWithInfo,
                IsSystemCommand = true,
                TappingControl = control,
                TappingInfoString = tappingMessage
            };
        }

        /// <summary>
        /// The tapping target of a set with the given control, carrying the caption the lights show.
        /// </summary>
        public static ITarget GetTarget(TARGET_SET set, string caption)
        {
            // The numeric value of the enum becomes TappingControl.
            return GetTarget((int)set, caption);
        }

        /// <summary>
        /// Builds a target that addresses a single light by uuid; no product id or set address is
        /// set.
        /// </summary>
        public static ITarget Create(long uuid)
        {
            return new Target()
            {
                Type = TargetTypes.Uuid,
                LightUuid = uuid
            };
        }

        /// <summary>
        /// param is used only for Product, where it becomes ProdId, and for Set, where it becomes
        /// SetAddress; every other type ignores it. The command types listed below are marked
        /// IsSystemCommand, while All, Flash and any unlisted type stay plain targets.
        /// </summary>
        public static ITarget Create(TargetTypes type, int param)
        {
            Target target = new Target() { Type = type };
            switch (type)
            {
                case TargetTypes.Product:
                    target.ProdId = param;
                    break;
                case TargetTypes.Set:
                    target.SetAddress = param;
                    break;
                case TargetTypes.All:
                    break;
                case TargetTypes.Flash:
                    break;
                case TargetTypes.Scene:
                case TargetTypes.ResetLuminaire:
                case TargetTypes.AboutLuminaire:
                case TargetTypes.AssignDeviceToSet:
                case TargetTypes.ShowDeviceByAddress:
                case TargetTypes.DeviceOnOff:
                case TargetTypes.UpgradeLuminaire:
                case TargetTypes.DeviceStrobe:
                case TargetTypes.DeviceAutoBeat:
                case TargetTypes.TappingWithInfo:
                    target.IsSystemCommand = true;
                    break;
                default:
                    break;
            }

            return target;
        }
    }
}
