/*
 * Builds a synthetic segment that carries a transaction's envelope data. It holds six element
 * references, named by the constants below, that all share one optional string element. The string
 * element's EDI data type is replaced by the first type the dialect provider maps to String, so
 * the hardcoded "AN" is always overwritten.
 */
using System.Linq;

namespace Selmerel.Edi
{
	public class EdiTransactionMetaBuilder
	{
		/// <summary>
		/// These constants become the element names inside the built segment.
		/// </summary>
		public const string STR_InterchangeControlNumber = "InterchangeControlNumber";
		public const string STR_FunctionalGroupControlNumber = "FunctionGroupControlNumber";
		public const string STR_TransactionSetControlNumber = "TransactionSetControlNumber";

		public const string STR_TransactionSetId = "TransactionSetId";
		public const string STR_TransactionText = "Text";
		public const string STR_Separators = "Separators";
        public const string STR_HasErrors = "HasErrors";


		public static EdiSegment BuildTransaction(EdiDialectProvider provider, string name)
		{
			EdiElement stringElement = new EdiElement()
									   {
										   Name = "StringElement",
										   IsRequired = false,
										   EdiDataType = "AN",
										   DataType = Core.DataType.String,
										   Description = "General String"
									   };

			// ToArray()[0] throws if the provider maps no dialect type to String.
			stringElement.EdiDataType = provider.DataTypes.GetEdiTypes(Core.DataType.String).ToArray()[0].DialectDataType;

            EdiElement integerElement = new EdiElement()
										{
											Name = "IntegerElement",
											IsRequired = false,
											EdiDataType = "N",
											DataType = Core.DataType.Integer,
											Description = "General Integer"
										};
            
            // Likewise takes the first dialect type for integers (the dialects map their numeric types
            // to Integer, as EdiValueConverter reads them), although no reference below uses
            // integerElement.
            integerElement.EdiDataType = provider.DataTypes.GetEdiTypes(Core.DataType.Integer).ToArray()[0].DialectDataType;

            // Every reference points at the same stringElement instance and allows one occurrence.
            // Unlike the others, the Separators reference is built with an extra false argument.
            return new EdiSegment
				   {
					   Name = name,
					   Nodes =
					   {
						   new EdiElementRef(stringElement, STR_InterchangeControlNumber)
						   {
							   Description = "Interchange Control Number",
							   MaxOccurs = 1
						   },
						   new EdiElementRef(stringElement, STR_FunctionalGroupControlNumber)
						   {
							   Description = "Functional Group Control Number",
							   MaxOccurs = 1
						   },
						   new EdiElementRef(stringElement, STR_TransactionSetControlNumber)
						   {
							   Description = "Transaction Set Control Number",
							   MaxOccurs = 1
						   },
						   new EdiElementRef(stringElement, STR_TransactionSetId)
						   {
							   Description = "Transaction Set Id",
							   MaxOccurs = 1
						   },
						   new EdiElementRef(stringElement, STR_TransactionText)
						   {
							   Description = "Transaction Text",
							   MaxOccurs = 1
                           },
						   new EdiElementRef(stringElement, STR_Separators, false)
						   {
							   Description = "Delimiters",
							   MaxOccurs = 1
						   },
					   }
				   };
		}
	}
}
