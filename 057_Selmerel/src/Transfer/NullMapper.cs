/*
 * Marks a destination field as mapped to nothing: it reports no source paths, an empty detail,
 * string as its source type and Empty as its mapper type, and clones through its copy constructor.
 * Process always throws, so this mapper never writes a value itself.
 */
using System;

namespace Selmerel.Transfer
{
    public class NullMapper : FieldMapperBase
    {
        private const string STR_Empty = "Empty";

        public NullMapper()
        {
        }

        public NullMapper(Selmerel.Core.ObjectPath destination) : base(destination)
        {
        }

        public NullMapper(NullMapper source) : base(source)
        {
        }

        public override string Detail
        {
            get
            {
                return string.Empty;
            }
        }

        public override Type SourceType
        {
            get
            {
                return typeof(string);
            }
        }

        public override string MapperType
        {
            get
            {
                return STR_Empty;
            }
        }

        /// <summary>
        /// An empty array, so verification records no source dependencies for this mapper.
        /// </summary>
        public override Selmerel.Core.ObjectPath[] GetSourcePaths(IMapContext context, RulesEngine.NetInterpreter interpreter)
        {
            return new Selmerel.Core.ObjectPath[0];
        }

        public override object Clone()
        {
            return new NullMapper(this);
        }

        public override void Process(IDataflowTask args, Selmerel.Core.IDataObject obj = null)
        {
            throw new Exception(Localization.Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
        }
    }
}
