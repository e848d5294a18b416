/*
 * Builds editor code snippets for INSERT, UPDATE and DELETE statements against one table, with
 * table and column names written through the provider's naming methods. Each column that appears
 * becomes a $id$ placeholder in CodeText, and AddColumn adds a matching literal declaration that
 * supplies the default text and tooltip. UPDATE and DELETE share AddWhere, which matches on the
 * primary key columns or, when the table has none, falls back to one free condition placeholder.
 * Every snippet text ends with the $end$ marker.
 */
using System.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Core;

namespace Selmerel.QueryEditor.Controls.SqlEditor
{
	internal class DmlSnippets
	{
		public CodeSnippet GetInsertSnippet(Table table, IDbProvider provider)
		{
			var snippet = new CodeSnippet { Title = "Insert", CodeLanguage = "SQL", CodeText = string.Empty };

			// The column list and the VALUES list are built in separate builders within the same
			// loop, so each column name and its value placeholder land at the same position; the
			// two are joined after the loop.
			var insertFirstHalf = new StringBuilder();
			insertFirstHalf.Append("INSERT INTO ");
			insertFirstHalf.Append(provider.BuildTableName(table));
			insertFirstHalf.Append("(\n");

			var insertSecondHalf = new StringBuilder();
			insertSecondHalf.Append("VALUES (\n");
			// Stays true until the first column is emitted: that column is indented with a tab,
			// and every later one starts a new line with a leading comma.
			var addColumn = true;
			for (var col = 0; col < table.Columns.Count; col++)
			{
				TableColumn column = table.Columns[col];

				// System-generated and Boolean columns get neither a name nor a value; if every
				// column is skipped the text is "INSERT INTO <table>(\n)\nVALUES (\n)\n$end$" with
				// both lists empty.
				if (column.IsSystemGenerated || column.CoreDbType == CoreDbType.Boolean)
				{
					continue;
				}

				if (addColumn)
				{
					addColumn = false;
					insertFirstHalf.Append("\t");
					insertSecondHalf.Append("\t");
				}
				else
				{
					insertFirstHalf.Append("\n\t,");
					insertSecondHalf.Append("\n\t,");
				}

				insertFirstHalf.Append(provider.BuildColumnName(column.Name));
				// For columns Name (String) and Age (another type), the value list becomes
				// "\t'$Name$'\n\t,$Age$", with quotes only around the string placeholder.
				AddColumn(provider, snippet, insertSecondHalf, column, string.Empty);
			}

			insertFirstHalf.Append(")\n");

			insertSecondHalf.Append(")\n");

			insertFirstHalf.Append(insertSecondHalf.ToString());
			insertFirstHalf.Append("$end$");

			snippet.CodeText = insertFirstHalf.ToString();

			return snippet;
		}

		/// <summary>
		/// Produces "UPDATE &lt;table&gt;\nSET \n", then one "&lt;column&gt; = placeholder" per
		/// column, then a WHERE clause; unlike the insert snippet it keeps system-generated columns
		/// and skips only Boolean ones.
		/// </summary>
		public CodeSnippet GetUpdateSnippet(Table table, IDbProvider provider)
		{
			var snippet = new CodeSnippet { Title = "Update", CodeLanguage = "SQL", CodeText = string.Empty };
			var update = new StringBuilder();
			update.Append("UPDATE ");
			update.Append(provider.BuildTableName(table.Schema, table.Name));
			update.Append("\nSET \n");

			bool addColumn = true;
			for (var col = 0; col < table.Columns.Count; col++)
			{
				TableColumn column = table.Columns[col];

				if (column.CoreDbType == CoreDbType.Boolean)
				{
					continue;
				}

				if (addColumn)
				{
					addColumn = false;
					update.Append("\t");
				}
				else
				{
					update.Append("\n\t,");
				}

				update.Append(provider.BuildColumnName(column.Name) + " = ");
				AddColumn(provider, snippet, update, column, string.Empty);
			}

			// WHERE placeholders carry the W prefix, so a key column that is both set and matched
			// gets two separate declarations, for example Id and WId.
			AddWhere(table, provider, snippet, update);
			update.Append("\n");
			update.Append("$end$");
			snippet.CodeText = update.ToString();
			return snippet;
		}

		/// <summary>
		/// Appends a newline and WHERE, then either one "&lt;key&gt; = $W&lt;key&gt;$" term per
		/// primary key column joined by a newline and AND, or the single $_Condition_$ placeholder
		/// with its own declaration when the table reports no primary key.
		/// </summary>
		void AddWhere(
			Table table,
			IDbProvider provider,
			CodeSnippet snippet,
			StringBuilder update)
		{
			update.Append("\n");
			update.Append("WHERE ");
			if (table.PrimaryKeyCount > 0)
			{
				for (var i = 0; i < table.PrimaryKeyColumns.Length; i++)
				{
					TableColumn pkcol = table.PrimaryKeyColumns[i];
					if (i > 0)
					{
						update.Append("\nAND ");
					}
					update.Append(provider.BuildColumnName(pkcol.Name));
					update.Append(" = ");
					AddColumn(provider, snippet, update, pkcol, "W");
				}
			}
			else
			{
				update.Append("$_Condition_$");
				var condition = new CodeSnippetLiteralDeclaration
				{
					Id = "_Condition_",
					DefaultText = "condition",
					ToolTip = "Enter search condition"
				};
				snippet.Declarations.Add(condition);
			}
		}

		/// <summary>
		/// Writes the placeholder $prefix+name$ into the builder, wrapped in single quotes for
		/// String and Date columns and bare otherwise, and registers a declaration with the same
		/// id; the tooltip pairs the column name with the provider's type string.
		/// </summary>
		void AddColumn(IDbProvider provider, CodeSnippet snippet, StringBuilder update, TableColumn column, string prefix)
		{
			switch (column.DataType)
			{
				case DataType.String:
				case DataType.Date:
					update.Append($"'${prefix + column.Name}$'");
					break;
				default:
					update.Append($"${prefix + column.Name}$");
					break;
			}

			var columnType = new CodeSnippetLiteralDeclaration
			{
				Id = prefix + column.Name,
				DefaultText = column.Name,
				ToolTip = column.Name + " " + provider.GetColumnTypeString(column)
			};
			snippet.Declarations.Add(columnType);
		}

		/// <summary>
		/// Produces "DELETE FROM &lt;table&gt;" followed by the shared WHERE clause; $end$ follows
		/// that clause directly, without the newline the update snippet adds.
		/// </summary>
		public CodeSnippet GetDeleteSnippet(Table table, IDbProvider provider)
		{
			var snippet = new CodeSnippet
			{
				Title = "Delete",
				CodeLanguage = "SQL",
				CodeText = string.Empty
			};

			var delete = new StringBuilder();
			delete.Append("DELETE FROM ");
			delete.Append(provider.BuildTableName(table));
			AddWhere(table, provider, snippet, delete);
			delete.Append("$end$");
			snippet.CodeText = delete.ToString();
			return snippet;
		}
	}
}
