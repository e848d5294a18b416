/*
 * Destination layout driven by a parameterized SQL statement. The constructor creates an empty
 * DatabaseInfo and writer options, and the WriterOptions setter links any options assigned to it
 * back to this layout. BuildLayout derives the fields from the parameters found after the
 * statement is resolved.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{ 
	public class    SqlQueryLayoutDestination : DbLayoutBase
	{
		public SqlQueryLayoutDestination()
		{
			DbInfo = new DatabaseInfo();
			WriterOptions = new DbWriterOptionsBase();
		}
		
		[XmlElement("DefaultWriterOptions")]
		public DbWriterOptionsBase WriterOptions
		{
			get { return (DbWriterOptionsBase)_WriterOptions; }
			set
			{
				_WriterOptions = value; 
				_WriterOptions.Layout = this;
			}
		}

		public string FormatStatement { get; set; }

		public override RecordType RecordType => RecordType.SQLQuery; 

		public string SqlStatement { get; set; }

		public override BaseLayout CreateLayout()
		{
			return new SqlQueryLayoutDestination();
		}

		public virtual void BuildLayout(DesignerContext context)
		{
			Fields.Clear();
			// An empty statement leaves no fields and keeps the previous FormatStatement.
			if (!string.IsNullOrEmpty(SqlStatement))
			{
				// The statement is resolved against a new document instance refreshed from the
				// document's REST context, and the result is then parsed for parameters.
				var mapInstance = new DocumentInstance(context.Document, context.Document.MapStartMeta);
				var dataObject = context.Document.GetRestContext();
				mapInstance.RefreshInstance(dataObject);

				var resolvedName = ParameterContext.Resolve(SqlStatement, mapInstance, Name, dataObject, false);
				var parameterString = new ParameteredString(resolvedName);
				FormatStatement = parameterString.FormatStatement;

				// Each parameter becomes one string field whose name and column name are both the
				// parameter name.
				foreach (string name in parameterString.Parameters)
				{
					var field = new SqlQueryLayoutField 
					{ 
						Name = name, 
						ColumnName = name, 
						DataType = DataType.String 
					};
					Fields.Add(field);
				}
			}
		}
	}
}
