/*
 * Narrows an entity's ambiguous foreign keys. Resolve passes each attribute with several incoming
 * relationships to ResolveForeignKey, which keeps only the relationship spanning the most fields.
 * When the candidates tie at one field each, it keeps the one whose field has equal parent and
 * child element names. Any other tie leaves the relationships as they were.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
	class ForeignKeyResolution
	{
		readonly DataModelProfilerForeignKeysContext Context;

		public ForeignKeyResolution(DataModelProfilerForeignKeysContext context)
		{
			Context = context;
		}
		
		public void Resolve(ProfileEntity entity)
		{
			// Pick a single relationship if more than one exists
			entity.ProfileAttributes
				.Where(item => item.IncomingRelationships.Count > 1)
				.ForEach(ResolveForeignKey);
		}

		void ResolveForeignKey(ProfileAttribute attribute)
		{
			// Snapshot taken before the list is cleared below, so both filters still see every
			// candidate.
			DbRelationship[] relationships = attribute.IncomingRelationships.ToArray();
			int maxFieldCount = relationships.Max(item => item.Fields.Count);
		
			var relationshipWithMoreFields = relationships.Where(item => item.Fields.Count == maxFieldCount).ToArray();

			if (relationshipWithMoreFields.Length == 1)
			{
				attribute.IncomingRelationships.Clear();
				attribute.IncomingRelationships.Add(relationshipWithMoreFields[0]);
				return;
			}

			if (maxFieldCount == 1)
			{
				DbRelationship[] selectedRelationship = relationships.Where(item => item.Fields[0].ParentElementName == item.Fields[0].ChildElementName).ToArray();

				if (selectedRelationship.Length == 1)
				{
					attribute.IncomingRelationships.Clear();
					attribute.IncomingRelationships.Add(selectedRelationship[0]);
				}
			}
		}
    }
}
