/*
 * Reads and writes action templates in the host database, identifying each template by its name
 * and category. A filter object maps each of its properties to an equality test on one column. The
 * lookup, the existence check and the save path all build that filter and run it through Query on
 * a connection they open and dispose.
 */
using System;
  using System.Data;
  using System.Linq;
  using System.Threading.Tasks;
  using Selmerel.Core;
  using Selmerel.DataContracts;
  using Selmerel.Transfer;

  namespace Selmerel.DataTransfer.EntityPersisters;

  [Serializable]
  [PersistableTable(TableName = "ActionTemplates")]
  public class ActionTemplateFilter : PersistableFilterBase
  {
  	[PersistableFilterColumn(ColumnName = "TemplateName", Operator = FilterOperator.Equal)]
  	public string TemplateName { get; set; }

  	[PersistableFilterColumn(ColumnName = "ShortDescription", Operator = FilterOperator.Equal)]
  	public string ShortDescription { get; set; }

  	[PersistableFilterColumn(ColumnName = "LongDescription", Operator = FilterOperator.Equal)]
  	public string LongDescription { get; set; }

  	[PersistableFilterColumn(ColumnName = "TemplateCategory", Operator = FilterOperator.Equal)]
  	public string Category { get; set; }
  }

  public class ActionTemplatePersister : HostDbPersisterWithParams<ActionTemplateInfo>
  {
  	public ActionTemplatePersister(DatabaseInfo dbInfo) : base(dbInfo)
  	{
  	}

  	/// <summary>
  	/// Returns the first row whose name and category both match, or the default when none does. The
  	/// connection is disposed when the method returns.
  	/// </summary>
  	public ActionTemplateInfo GetByNameAndCategory(string name, string category)
  	{
  		var filter = new ActionTemplateFilter
  		{
  			TemplateName = name,
  			Category = category
  		};

  		using var conn = CreateAndOpenConnection(HostConnectionUsage.ForReading);
  		return Query(filter, conn).FirstOrDefault();
  	}

  	/// <summary>
  	/// Runs the synchronous lookup on a thread-pool thread rather than through an asynchronous
  	/// database call.
  	/// </summary>
  	public Task<ActionTemplateInfo> GetByNameAndCategoryAsync(string name, string category)
  	{
  		return Task.Run(() =>
  		{
  			return GetByNameAndCategory(name, category);
  		});
  	}

  	/// <summary>
  	/// Acts as an insert-or-update: the existence test and the write run on the same connection,
  	/// which is opened with unlimited usage.
  	/// </summary>
  	public async Task SaveTemplateAsync(ActionTemplateInfo template)
  	{
  		await Task.Run(() =>
  		{
  			using var conn = CreateAndOpenConnection(HostConnectionUsage.UnLimited);
  			if (Exists(template.Name, template.Category, conn))
  				Update(template, conn);
  			else
  				Save(template, conn);
  		});
  	}

  	/// <summary>
  	/// Takes an already-open connection so the save path can check on the connection it then writes
  	/// with.
  	/// </summary>
  	protected bool Exists(string name, string category, IDbConnection connection)
  	{
  		var filter = new ActionTemplateFilter
  		{
  			TemplateName = name,
  			Category = category
  		};

  		return Query(filter, connection).Any();
  	}

  	public bool TemplateExists(string name, string category)
  	{
  		using var conn = CreateAndOpenConnection(HostConnectionUsage.ForReading);
  		return Exists(name, category, conn);
  	}

  	public Task<bool> TemplateExistsAsync(string name, string category)
  	{
  		return Task.Run(() => TemplateExists(name, category));
  	}
  }
