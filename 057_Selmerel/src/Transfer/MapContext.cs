using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Class that represents a map context
	/// </summary>
	public class MapContext : IMapContext
	{
        public MapContext(RecordMapperBase mapper)
        {
			// A missing source path means there is nothing to map from, so construction fails
			// rather than leaving SourceMeta unset.
			if (mapper == null)
				throw new ArgumentNullException(nameof(mapper));

            if (mapper.SourcePath == null)
            {
                throw new TransferException(string.Format(Localizable.Messages.SourceOrDestinationLayoutsAreNotDefinedProperlyOrThereIsNoMappingDefined.Text));
            }

			Mapper = mapper;

			// Layout metadata takes priority over the path's metadata.
			if (Mapper.SourceLayout?.Meta != null)
			{
				SourceMeta = Mapper.SourceLayout.Meta;
			}
			else if (Mapper.SourcePath != null)
			{
				SourceMeta = Mapper.SourcePath.Meta;
			}

			// With no destination metadata a NullMeta is used so DestinationMeta is never null,
			// and the layout is not consulted.
			if (mapper.DestinationPath == null || mapper.DestinationPath.Meta == null)
			{
                DestinationMeta = new NullMeta();
				return;
			}

			if (Mapper.DestinationLayout?.Meta != null)
			{
				DestinationMeta = Mapper.DestinationLayout.Meta;
			}
			else if (Mapper.DestinationPath != null)
			{
				DestinationMeta = Mapper.DestinationPath.Meta;
			}
        }

		/// <summary>
		/// This overload checks nothing and leaves Mapper null.
		/// </summary>
		public MapContext(ITreeMapper mapper)
		{
			SourceMeta = mapper.SourceMeta;
			DestinationMeta = mapper.DestinationMeta;
		}

		/// <summary>
		/// Record Mapper for which this context is customized
		/// </summary>
		internal RecordMapperBase Mapper { get; }

		/// <summary>
		/// Source Metadata for which mapping would be done based on this context
		/// </summary>
		public IMetaObject SourceMeta { get; }

		/// <summary>
		/// Destination Metadata for which mapping would be done based on this context
		/// </summary>
		public IMetaObject DestinationMeta { get; }
    }
}
