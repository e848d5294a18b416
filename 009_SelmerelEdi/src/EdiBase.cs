using System;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Edi
{
	/// <summary>
	/// Serializable object containing the
	/// name of the EdiObject
	/// </summary>
	[Serializable]
	public class EdiNamed : INamed
	{
		/// <summary>
		/// Name of the edi object
		/// </summary>
		[XmlAttribute()]
		public string Name { get; set; }

		public EdiNamed()
		{
		}

		/// <summary>
		/// Copies the name only.
		/// </summary>
		public EdiNamed(EdiNamed named)
		{

            Name = named.Name;
		}
	}

	[Serializable()]
	[System.Diagnostics.DebuggerDisplay("{GetType().Name} {DisplayName}")]
	public class EdiBase : EdiNamed, IDescribeable
	{
		[XmlAttribute()]
		public string ID;

		/// <summary>
		/// Not stored in XML; set by the owning node list.
		/// </summary>
		[NonSerialized(), XmlIgnore()]
		public int Index;
        
		[NonSerialized(), XmlIgnore()]
		public int SerializeLevel;

		[NonSerialized(), XmlIgnore()]
		public int IndexInOwnCollection;

		public EdiBase()
		{
		}

        /// <summary>
        /// The value of the segment occurence parameter.
        /// </summary>
        /// <remarks>A value of 0 implies "unbounded".</remarks>
        [XmlAttribute()]
        public int MaxOccurs { get; set; }

        /// <summary>
        /// The value of the segment occurence parameter.
        /// </summary>
        [XmlAttribute()]
        public int MinOccurs { get; set; }

		public bool IsCollection
		{
			get
			{
				// -1 or more than one occurrence means repeating. MaxOccurs 0 means unbounded, but
				// it counts as a collection only when MinOccurs is exactly 1.
				return MaxOccurs == -1 || MaxOccurs > 1 || (MinOccurs == 1 && MaxOccurs == 0);
			}
		}

		/// <summary>
		/// Indicates if the example was obtained from the system repository 
		/// or a custom repository
		/// </summary>
		[XmlAttribute()]
		public EdiRepositoryType Repository { get; set; }

		/// <summary>
		/// Returns the name of a custom example with Custom. prepended
		/// to it.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return
					Repository == EdiRepositoryType.Custom
						? "Custom." + Name
						: Name;
			}
		}

		[XmlAttribute()]
		public Boolean NotUsed { get; set; }

		/// <summary>
		/// Miscellaneous comments regarding the message
		/// </summary>
		[XmlAttribute()]
		public string Comments { get; set; }

        /// <summary>
        /// Extra information regarding the segment element
        /// </summary>
        [XmlAttribute()]
        public virtual string Description
        {
            get; set;
        }

		public override string ToString()
		{
			return DisplayName;
		}

		public virtual void Serialize(TextWriter writer, int level)
		{
		}

		public virtual void PerformPostLoad(IEdiDialectProvider provider)
		{
		}

		/// <summary>
		/// Checked in this order; a type matching none of them throws.
		/// </summary>
		internal EdiItemType GetItemType()
		{
			if (this is EdiMessage)
				return EdiItemType.Message;
			if (this is EdiElement)
				return EdiItemType.Element;
			if (this is EdiSegment)
				return EdiItemType.Segment;
			if (this is EdiCompositeElement)
				return EdiItemType.CompositeElement;

			throw new CPException(string.Format(Localizable.Messages.UnrecognizedEDIObjectTypeP0.Text,GetType().Name));
		}
	}
}
