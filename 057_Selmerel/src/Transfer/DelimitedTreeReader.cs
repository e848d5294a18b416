/*
 * Reads delimited lines into a tree of record objects, where the first field of each line selects
 * the layout it belongs to. ReadNextRecord fills the top-level object from the first line, then
 * passes each following line to AddToParent. AddToParent attaches the line as a child or
 * referenced object of the current object, or of the nearest ancestor whose layout accepts it. A
 * line matching the root layout ends the record and is kept in _SavedLine, so ReadNextLine hands
 * it back before reading further.
 */
using System;
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class DelimitedTreeReader : DelimitedReader
	{
		private static readonly StringComparer stringComparer = JaldaLinContext.Comparers.CaseInsensitiveComparer;

		/// <summary>
		/// Set only when a line belongs to the next record; ReadNextLine returns it once and then
		/// clears it.
		/// </summary>
		private ArrayList _SavedLine;

		public DelimitedTreeReader(DelimitedLayout layout) : base(layout)
		{
			//In this case, the first global list in the file is layout[rowIndex], and is completely empty.
			//That means the mechanism isn't able to detect the empty layout consistently. 
			//If we don't set this option, the mechanism detects that the layout was not consumed and is able to consume it on its next run. 
			layout.ReaderOptions.FirstRowContainsHeaders = false;
		}

		protected override RecordObject ReadNextRecord()
		{
			IMetaObject meta = Layout.Meta;
			RecordObject topMostObject = Context.GetFromCacheOrCreate(meta);
			var firstObject = topMostObject;

			bool firstRun = true;

			while (topMostObject != null)
			{
				ArrayList fields = ReadNextLine();
				if (fields == null || fields.Count == 0)
				{
					// Input ending after the first line returns the record built so far; ending
					// before it means there are no more records.
					if (!firstRun)
					{
						break;
					}

					return null;
				}

				if (firstRun)
				{
					topMostObject.SetValues(fields);
					ConvertObject(topMostObject);
					firstRun = false;
				}
				else
				{
					// verify conditions for others
					topMostObject = AddToParent(topMostObject, fields);
				}
			}

			return new Record(Layout, firstObject);
		}

		private RecordObject CreateObject(IMetaObject meta, ArrayList fields)
		{
			var obj = Context.GetFromCacheOrCreate(meta);
			obj.SetValues(fields);
			ConvertObject(obj);
			return obj;
		}

		protected RecordObject AddToParent(RecordObject obj, ArrayList fields)
		{
			// Returning null here tells the ReadNextRecord loop to stop.
			if (IsMatch(fields, (DelimitedLayout) obj.Meta) && obj.Meta.Parent == null)
			{
				_SavedLine = fields;
				return null;
			}

			for (int i = 0; i < obj.Meta.Children.Count; i++)
			{
				if (IsMatch(fields, (DelimitedLayout) obj.Meta.Children[i]))
				{
					var child = CreateObject(obj.Meta.Children[i], fields);
					// Children holds one collection per child layout, at the same index as
					// Meta.Children.
					obj.Children[i].Add(child);
					return child;
				}
			}

			for (int i = 0; i < obj.Meta.Referenced.Count; i++)
			{
				if (IsMatch(fields, (DelimitedLayout) obj.Meta.Referenced[i]))
				{
					var child = CreateObject(obj.Meta.Referenced[i], fields);
					obj.SetReferenced(child, i);
					return child;
				}
			}

			// No layout fits at this level, so the line is tried against the parent; at the root,
			// the root stays the current object.
			if (obj.Parent != null)
			{
				return AddToParent((RecordObject) obj.Parent, fields);
			}
			return obj;
		}

		protected virtual bool IsMatch(object data, DelimitedLayout meta)
		{
			// Only the first field is compared with MatchValue; layouts without hierarchical
			// properties never match.
			if (meta.HierarchicalProperties == null)
			{
				return false;
			}

			var row = (ArrayList) data;
			var layout = meta;

			int pos = 0;
			if (!layout.HierarchicalProperties.IsCaseSensitive)
			{
				var value = row[pos];
				if (value == null)
				{
					return false;
				}
				var other = layout.HierarchicalProperties.MatchValue;
				return stringComparer.Compare(value, other) == 0;
			}
			else
			{
				var value = row[pos];
				if (value == null)
				{
					return false;
				}
				var other = layout.HierarchicalProperties.MatchValue;
				return value.ToString().CompareTo(other) == 0;
			}
		}

		private ArrayList ReadNextLine()
		{
			if (_SavedLine != null)
			{
				ArrayList tmp = _SavedLine;
				_SavedLine = null;
				return tmp;
			}

			string recordText = ReadLine();
			if (recordText == null)
			{
				return null;
			}

			var record = new ArrayList();
			var error = BreakAtDelimiters(record, recordText);
			if (!string.IsNullOrEmpty(error))
			{
				throw new ReaderException(error);
			}
			return record;
		}
	}
}
