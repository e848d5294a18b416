using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
	/// <summary>
	/// The key structure used for a pair of data sources.
	/// </summary>
	public class AtlSelectedKeys : AtlBase
	{
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public AtlSelectedKeys()
		{
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="keys">The keys to attach.</param>
		public AtlSelectedKeys(IEnumerable<AtlKey> keys)
		{
			Nodes.AddRange(keys);
		}

		/// <summary>
		/// Gets a list of attached keys.
		/// </summary>
		public List<AtlKey> Nodes { get; } = new List<AtlKey>();

		/// <inheritdoc/>
		public override void Accept(AtlVisitor visitor)
		{
			Nodes.ForEach(key => key.Accept(visitor));
		}

		/// <summary>
		/// Verifies that the keys exist in both metadata objects and have matching data types.
		/// </summary>
		/// <param name="script">The script collecting the messages.</param>
		/// <param name="leftMeta">The metadata of the left data source.</param>
		/// <param name="rightMeta">The metadata of the right data source.</param>
		public void Verify(AtlScript script, IMetaObject leftMeta, IMetaObject rightMeta)
		{
			// Counting errors before and after limits the type check to this call, so existing
			// errors in the script do not stop it.
			int errors = script.Messages.ErrorCount;
			Nodes.Select(item => item.LeftSelectedKey.Column).ForEach(item => script.VerifyElementExists(item, leftMeta));
			Nodes.Select(item => item.RightSelectedKey.Column).ForEach(item => script.VerifyElementExists(item, rightMeta));
			// Data types are compared only when every key column exists, because the element
			// lookups below would fail for a missing column.
			if (script.Messages.ErrorCount > errors)
			{
				return;
			}

			Nodes.ForEach(key =>
			{
				string lColumn = key.LeftSelectedKey.Column.Name.Token;
				string rColumn = key.RightSelectedKey.Column.Name.Token;
				var lElement = leftMeta.Elements[lColumn];
				var rElement = rightMeta.Elements[rColumn];
				// Types must be exactly equal; no widening is allowed, so an int key does not
				// match a long key. Every mismatched pair gets its own error.
				if (lElement.DataType != rElement.DataType)
				{
					if (lElement.DataType != rElement.DataType)
					{
						// The error range runs from the left column name to the right one, so both
						// are highlighted together.
						var textRange = EditorTextRange.CreateRange(key.LeftSelectedKey.Column.Name.TextRange, key.RightSelectedKey.Column.Name.TextRange);
						script.AddError(textRange, "Keys '{0}({1})' and '{2}({3})' have incompatible data types.", lColumn, lElement.DataType, rColumn, rElement.DataType);
						return;
					}
				}
			});
		}
	}
	
	/// <summary>
	/// The dataset column key structure used for a pair of data sources.
	/// </summary>
	public class AtlKey : AtlBase
	{
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="left">The left key.</param>
		/// <param name="right">The right key.</param>
		public AtlKey(AtlDatasetColumnKey left, AtlDatasetColumnKey right)
		{
			LeftSelectedKey = left;
			RightSelectedKey = right;
		}

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="columnName">Column name to use from both datasets.</param>
		public AtlKey(AeIdentifier columnName)
		{
			LeftSelectedKey = new AtlDatasetColumnKey()
			{
				Column = new AtlColumn(columnName)
			};

			RightSelectedKey = new AtlDatasetColumnKey()
			{
				Column = new AtlColumn(columnName)
			};
		}

		/// <summary>
		/// Gets the left key.
		/// </summary>
		public AtlDatasetColumnKey LeftSelectedKey { get; }

		/// <summary>
		/// Gets the right key.
		/// </summary>
		public AtlDatasetColumnKey RightSelectedKey { get; }

		/// <inheritdoc/>
		public override void Accept(AtlVisitor visitor)
		{
			// Both key columns are visited before the key itself is reported to the visitor.
			LeftSelectedKey.Accept(visitor);
			RightSelectedKey.Accept(visitor);
			visitor.SelectedKey(this);
		}
	}
}
