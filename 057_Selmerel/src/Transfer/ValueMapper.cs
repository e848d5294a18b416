/*
 * Maps a constant string onto a destination field. It reads no source, so GetSourcePaths is empty
 * and SourceType is string. Verify checks the text against the destination type, and Process
 * converts it with ChangeType for every record.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

using Selmerel.Localization;
using Selmerel.RulesEngine;


namespace Selmerel.Transfer
{
    public class ValueMapper : FieldMapperBase
    {
        [XmlAttribute]
        public string Value;

        public ValueMapper()
        {
        }

        public ValueMapper(ObjectPath destination, string value) : base(destination)
        {
            Value = value;
        }

        public ValueMapper(ValueMapper source) : base(source)
        {
            Value = source.Value;
        }

        public override Type SourceType => typeof(string);

        [XmlIgnore]
		public override string Detail => Value ?? String.Empty;

        [XmlIgnore]
        public override string MapperType => Localizable.Strings.Value1;

		public override object Clone()
		{
			return new ValueMapper(this);
		}

		public override void Verify(VerificationContext context,int contextIndex=-1,object contextType = null)
        {
            // Errors from base verification end the check early, and a null or empty Value is
            // accepted without any type check.
            var initialErrorCount = context.Errors.Count;

            base.Verify(context, contextIndex,contextType);
            if (context.Errors.Count > initialErrorCount)
                return;

            if (String.IsNullOrEmpty(Value))
                return;
            // When the text is not valid for the destination type, one error naming the value,
            // field path and element type is added, and IsValidated stays unset.
            if (!ValueConverter.IsValueValidForType(Value, DestinationPath.Type,allowNull: false) )
            {
                var errorMsg = string.Format(Localization.Localizable.Messages.ValueP0IsNotValidForFieldP1P2.Text, Value, DestinationFieldPath, DestinationPath.MetaElement.Type.Name);
                context.Errors.Add(new VerificationMessage(errorMsg, DestinationFieldPath, contextIndex, ContextType.Mapper));
                return;
            }

            if(initialErrorCount == context.Errors.Count)
				IsValidated = true;
        }
       

        public override ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter)
        {
            return Array.Empty<ObjectPath>();
        }

        public override void Process(IDataflowTask args, IDataObject obj = null)
        {
            // Value is converted again on each call, and no source object is read even when obj is
            // passed.
            args.Destination[DestinationFieldIndex] = ChangeType(args.Destination, Value, args.Destination);
        }
    }
}
