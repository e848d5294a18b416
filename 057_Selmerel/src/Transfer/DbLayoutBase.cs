/*
 * Adds database connection info, load keys and database writer options to a layout. DbInfo is
 * never null, because assigning null stores a new DatabaseInfo. XmlSerializer calls
 * ShouldSerializeDbInfo to decide whether to write DbInfo, and SerializeDbInfo controls its
 * answer.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class DbLayoutBase : BaseLayout
    {
        public List<string> LoadKeys { get; } = [];

        [XmlIgnore]
        public DbWriterOptionsBase WriterOptions
        {
            get => (DbWriterOptionsBase) _WriterOptions;
            set
            {
                // Assigning the options also points them back at this layout.
                _WriterOptions = value;
                _WriterOptions.Layout = this;
            }
        }

        public virtual DatabaseInfo DbInfo
        {
            get => _DbInfo;
            set => _DbInfo = value ?? new DatabaseInfo();
        }

        [XmlIgnore]
        public bool SerializeDbInfo { get; set; } = true;
        private DatabaseInfo _DbInfo = new DatabaseInfo();

        protected DbLayoutBase()
        {
        }

        public override BaseField CreateField()
        {
            return new DbLayoutField();
        }

        public bool ShouldSerializeDbInfo()
        {
            return SerializeDbInfo;
        }
    }
}
