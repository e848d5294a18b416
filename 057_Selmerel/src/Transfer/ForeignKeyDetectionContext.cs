/*
 * Defines the foreign-key profiling context and the option types it uses.
 * DataModelProfilerForeignKeysContext adds a detection-only flag, a callback id, ForeignKeyOptions
 * and the detected relationships to the shared base. KeyOptions carries sampling settings that
 * ForeignKeyOptions inherits; ForeignKeyOptions then adds the entity pairs to profile and two
 * matching switches, both on by default. MultipleCandidateKeyResolution describes one resolution
 * rule.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class DataModelProfilerForeignKeysContext : DataModelProfilerContextBase
	{
		public bool DetectionOnlyMode { get; set; }

		public string CallbackId { get; set; }

		[ParameterContainer(141)]
		public ForeignKeyOptions ForeignKeyOptions { get; set; } = new ForeignKeyOptions();

		public ForeignKeyDetector.Relationship[] Relationships { get; set; } = [];
	}

	public class MultipleCandidateKeyResolution
	{
		[ParameterContainer(152)]
		public MultipleCandidateKeyResolutionType ResolutionType { get; set; }

		[Parameterize(153)]
		public int ResolutionValue { get; set; }

		[Parameterize(154)]
		public DataType ResolutionDataType { get; set; }

		[Parameterize(155)]
		public string ResolutionCondition { get; set; }

		/// <summary>
		/// The parsed expression is left out of XML serialization; only the ResolutionCondition
		/// text is stored.
		/// </summary>
		[XmlIgnore]
		public Selmerel.RulesEngine.Expression ResolutionExpression { get; set; }

		[Parameterize(157)]
		public string RuleName { get; set; }

		[Parameterize(158)]
		public string Description { get; set; }

		[Parameterize(159)]
		public bool isActive { get; set; }
	}

	public class KeyOptions : OperationContext
	{
		[Parameterize(165)]
		public SampleSizeType SampleSizeType { get; set; }

		[Parameterize(166)]
		public int SampleSizeValue { get; set; }

		[Parameterize(167)]
		public int DisablingSamplingForEntityIfCountLessThan { get; set; }
	}

	public class EntityPairProfile
	{
		public string ParentEntity { get; set; } = string.Empty;
		public string ChildEntity { get; set; } = string.Empty;
	}

	public class AttributeIgnoreProfile
	{
		public string EntityName { get; set; } = string.Empty;
		public string AttributeName { get; set; } = string.Empty;
	}

	public class ForeignKeyOptions : KeyOptions
	{
		/// <summary>
		/// It has no initializer, so it stays null until it is assigned.
		/// </summary>
		public List<EntityPairProfile> EntityPairsToProfile { get; set; }

		[Parameterize(218)]
		public bool MatchByPrimaryKeyFieldName { get; set; } = true;

		[Parameterize(219)]
		public bool MatchByPrimaryKeyLengthAndDataType { get; set; } = true;
	}
}
