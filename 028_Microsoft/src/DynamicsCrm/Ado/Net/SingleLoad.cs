/*
 * Turns one Oql data object into a single Dynamics CRM organization request: a create, an update
 * or assign, a delete, or an associate for intersect tables. The constructor resolves the Table
 * once from the connection. Create, update and associate then map the object's meta elements by
 * position onto Table.Columns, sending only the elements flagged in elementsUpdated. Build
 * converts each value through BuildProperty according to the column's data type. ExecuteRequest
 * sends every request and rewraps any exception as DynException. An owneridtype value of 9 makes
 * owner references point to team instead of systemuser.
 */
using System;
using System.ServiceModel;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.PowerPlatform.Dataverse.Client;
using IDataObject = Selmerel.Core.IDataObject;

namespace DynamicsCrm.Ado.Net
{
	public class SingleLoad
	{
        /// <summary>
        /// Read by BuildProperty for Lookup columns, where an entry at the element's index replaces
        /// the column's ReferencedTable as the target entity name.
        /// </summary>
        public string[] LookupEntityNames { get; set; }
		public SingleLoad(DynConnection connection,string tableName)
		{
			Table = connection.GetTable(new TableInfo {Name = tableName});
		}
		/// <summary>
		/// Set by the constructor and read by every request for the entity logical name and the
		/// column lookup.
		/// </summary>
		public Table Table;

		/// <summary>
		/// Intersect tables are linked with an associate request instead of being created.
		/// Otherwise the result is the new record's id from CreateResponse.
		/// </summary>
		public object Insert(DynConnection connection, IDataObject dataObject, bool[] elementsUpdated)
		{
		    if (Table.IsIntersect)
		    {
                return RunAssociate(connection, dataObject, elementsUpdated);
		    }
			var request = new CreateRequest { Target = Build(dataObject, elementsUpdated) };
			return ((CreateResponse)ExecuteRequest(connection, request)).id;
		}

	    /// <summary>
	    /// elementsUpdated is indexed directly here, so it must be non-null and cover every meta
	    /// element. The first flagged element becomes Moniker1 and any later flagged one overwrites
	    /// Moniker2. The entity name is the column name without its last two characters, so column
	    /// accountid gives entity account, with the value parsed as a Guid.
	    /// </summary>
	    private object RunAssociate(DynConnection connection, IDataObject dataObject, bool[] elementsUpdated)
	    {
	        var metaElements = dataObject.Meta.Elements;
	        EntityReference enitiy1 = null;
            EntityReference enitiy2 = null;
          
	        for (var i = 0; i < metaElements.Count; i++)
	        {
	            var metaElement = metaElements[i];
	            var column = Table.Columns[metaElement.Name];
              
	            if (elementsUpdated[i])
	            {
	                if (enitiy1 == null)
	                {
	                    var columnName = column.Name;
	                    enitiy1 = new EntityReference(columnName.Substring(0, columnName.Length - 2),
	                        new Guid(Convert.ToString(dataObject.GetValue(i))));
	                }
	                else
	                {
	                    var columnName = column.Name;
	                    enitiy2 = new EntityReference(columnName.Substring(0, columnName.Length - 2),
	                        new Guid(Convert.ToString(dataObject.GetValue(i))));
	                }
	              
	            }
	        }

	        // Fewer than two flagged elements leave a moniker null, and the call fails before any
	        // request is sent.
	        if (enitiy1 == null ||enitiy2 == null)
	        {
                throw new DynException(Messages.SomeOfTheMapsAreMissingForThisAssociationRequest_PleaseMakeSureThatBothTheKeysAreMapped.Text);
	        }
	        // The table's name doubles as the relationship name.
	        var request = new AssociateEntitiesRequest { Moniker1 = enitiy1,Moniker2 = enitiy2, RelationshipName = Table.Name };
	        return ExecuteRequest(connection, request);
	    }

	    /// <summary>
	    /// Service faults report Detail.Message, the fault text from the server, while other
	    /// exceptions keep their own message. All of them become DynException with the original as
	    /// inner exception.
	    /// </summary>
	    OrganizationResponse ExecuteRequest(DynConnection connection, OrganizationRequest request)
		{
			try
			{
				return connection.CrmOrganizationService.Execute(request);
			}
            catch (FaultException<OrganizationServiceFault> ex)
            {
                throw new DynException(ex.Detail.Message, ex);
            }
			catch(InvalidOperationException ex)
			{
				throw new DynException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new DynException(ex.Message, ex);
			}
		}

		/// <summary>
		/// When ownerid is among the sent columns, the whole update becomes one AssignRequest to
		/// the new owner, and the other flagged columns are not written.
		/// </summary>
		public void Update(DynConnection connection, IDataObject dataObject, bool[] elementsUpdated)
		{
		    var checkIfAssignmentUpdateRequest = CheckIfAssignment(dataObject, elementsUpdated);

		    if (checkIfAssignmentUpdateRequest)
		    {
		        var assignRequest = new AssignRequest
		        {
		            Assignee = BuildAssignee(dataObject, elementsUpdated),
                    Target = new EntityReference(Table.Name, GetEntityId(dataObject))
		        };
		        ExecuteRequest(connection, assignRequest);
		        return;
		    }

			var request = new UpdateRequest { Target = Build(dataObject, elementsUpdated) };
			ExecuteRequest(connection, request);
		}

	    /// <summary>
	    /// Scans the sent elements for owneridtype and ownerid. For example, owneridtype 9 with
	    /// ownerid X yields EntityReference("team", X), and any other type yields a systemuser
	    /// reference. A null owneridtype stops the scan at that element, so an ownerid placed after
	    /// it is not read.
	    /// </summary>
	    private EntityReference BuildAssignee(IDataObject dataObject, bool[] elementsUpdated)
	    {
	        var assigne = new EntityReference();
            var isTeamAssignment = false;
            object ownerId = null;

            for (var i = 0; i < dataObject.Meta.Elements.Count; i++)
	        {
	            if (elementsUpdated == null || elementsUpdated[i])
	            {
	                var metaElement = dataObject.Meta.Elements[i];
                    var column = Table.Columns[metaElement.Name];
	                if (column.Name == "owneridtype")
	                {
	                    var ownerIdTypeValue = dataObject.GetValue(i);
	                    if (ownerIdTypeValue == null || elementsUpdated != null && !elementsUpdated[i])
	                    {
	                        break;
	                    }

	                    if (ownerIdTypeValue.ToString() == "9")
	                    {
	                        isTeamAssignment = true;
	                    }
	                }
	                if (column.Name == "ownerid")
	                {
	                   ownerId = dataObject.GetValue(i);
	                }
	            }
	        }

	        // Without an ownerid value no assignee can be built, so the update fails before any
	        // request is sent.
	        if (ownerId == null)
	        {
                throw new DynException(string.Format(Messages.OwnerIdIsNotSpecified_OwnerIdIsRequiredForAnAssignmentUpdate.Text));
            }

	        if (isTeamAssignment)
	        {
	            assigne = new EntityReference("team", new Guid(Convert.ToString(ownerId)));
	        }
	        else
	        {
	            assigne = new EntityReference("systemuser", new Guid(Convert.ToString(ownerId)));
	        }

	        return assigne;

        }

	    /// <summary>
	    /// Returns true as soon as a sent element maps to the ownerid column. A null
	    /// elementsUpdated counts every element as sent.
	    /// </summary>
	    private bool CheckIfAssignment(IDataObject dataObject, bool[] elementsUpdated)
	    {
	        var isAssignment = false;
	        for (var i = 0; i < dataObject.Meta.Elements.Count; i++)
	        {
	            if (elementsUpdated == null || elementsUpdated[i])
	            {
	               
	                var metaElement = dataObject.Meta.Elements[i];
	                var column = Table.Columns[metaElement.Name];
	                if (column.Name == "ownerid")
	                {
	                    isAssignment = true;
	                    break;
	                }
	               
	            }

	        }

	        return isAssignment;
	    }

	    public void Delete(DynConnection connection, IDataObject dataObject)
		{
			// Only the record's primary key is used to build the target, and the other values are
			// ignored.
			var request = new DeleteRequest { Target = new EntityReference(Table.Name, GetEntityId(dataObject)) };
			ExecuteRequest(connection, request);
		}

		/// <summary>
		/// Only the first primary key column is used, read by name, and its value is parsed through
		/// its string form as a Guid. A missing key column or a null key value throws DynException
		/// naming the table or the column.
		/// </summary>
		Guid GetEntityId(IDataObject dataObject)
		{
			TableColumn[] keyColumns=Table.PrimaryKeyColumns;
			if (keyColumns == null || keyColumns.Length==0)
				throw new DynException(string.Format(Messages.TableP0DoesNotHaveAnyPrimaryKeyField.Text, Table.Name));
			object idObject = dataObject.GetValue(keyColumns[0].Name);

			if (idObject == null)
				throw new DynException(string.Format(Messages.PrimaryKeyP0IsNotSpecified_PrimaryKeyIsRequiredForAnUpdate.Text, keyColumns[0].Name));

			return new Guid(Convert.ToString(idObject));
		}

		Entity Build(IDataObject dataObject, bool[] elementsUpdated)
		{
			Entity obj = new Entity();
			obj.LogicalName = Table.Name;
		    bool isTeamAssignment = false;

            // The first pass only decides whether owner values go to team. It ends at the first
            // owneridtype column and sets the flag when that value is 9.
            for (var i = 0; i < dataObject.Meta.Elements.Count; i++)
		    {
                var metaElement = dataObject.Meta.Elements[i];
                var column = Table.Columns[metaElement.Name];

		        if (column.Name == "owneridtype")
		        {
		            var ownerIdTypeValue = dataObject.GetValue(i);
                    if (ownerIdTypeValue == null || elementsUpdated != null && !elementsUpdated[i])
		            {
		                break;
                    }

                    if (ownerIdTypeValue.ToString() == "9")
                    {
                        isTeamAssignment = true;
                        break;
                    }
		        }
		    }
			// The second pass writes each sent element under its column name. A null
			// elementsUpdated sends every element.
			for (int i=0; i<dataObject.Meta.Elements.Count; i++)
			{
				var metaElement = dataObject.Meta.Elements[i];
                object value = dataObject.GetValue(i);
                if (elementsUpdated == null || elementsUpdated[i])
                {
                    var column = Table.Columns[metaElement.Name];
                    // A null value skips conversion, so the attribute is sent as null.
                    obj[column.Name] = ((value == null) ? value : BuildProperty(value, column, i, isTeamAssignment));
                }
               
			}
			return obj;
		}

		/// <summary>
		/// Maps the column's DbDataTypeName to the SDK value type the service expects, such as
		/// OptionSetValue for Picklist, State and Status, and Money for Money. An unknown type name
		/// throws DynException naming that type.
		/// </summary>
		object BuildProperty(object value, TableColumn column, int index,bool isTeam=false)
		{
			try
			{
                // https://msdn.microsoft.com/en-us/library/mt608563.aspx
				switch (column.DbDataTypeName)
				{
				    case nameof(Boolean):
                        return Convert.ToBoolean(value);
				    case nameof(DateTime):
                        return Convert.ToDateTime(value);
				    case nameof(Decimal):
                        return Convert.ToDecimal(value);
				    case "Float":
				        return  Convert.ToSingle(value);
				    case "Integer":
				        return Convert.ToInt32(value);
				    case "BigInt":
				        return Convert.ToInt64(value);
                    case  "Lookup":
			        {
                          var entityReferenceName = column.ReferencedTable;
			            // The override applies only when the array is long enough to hold this
			            // element's index.
			            if (LookupEntityNames != null && LookupEntityNames.Length > index)
			            {
			                entityReferenceName = LookupEntityNames[index];
                        }
                        
                        return new EntityReference(entityReferenceName, new Guid(Convert.ToString(value)));
			        }
				    case nameof(Double):
				        return Convert.ToDouble(value);
				    case nameof(Money):
				        return new Money(Convert.ToDecimal(value));
				    case "Virtual":
				    case "Internal":
				    case nameof(String):
				    case "Memo":
				    case "PartyList":
				    case "CalendarRules":
				    case "EntityName":
				        return Convert.ToString(value);
				    case nameof(Guid):
				    case "Uniqueidentifier":
				        return new Guid(value.ToString());
				    case "PrimaryKey":
				        return Convert.ToString(value);
				    case "Picklist":
				        return new OptionSetValue(Convert.ToInt32(value));
				    case "Customer":
				        // Customer values are always sent as account references.
				        return new EntityReference("account", new Guid(Convert.ToString(value)));
				    case "Owner":

				           if (isTeam)
				        {
				            return new EntityReference("team", new Guid(Convert.ToString(value)));
				        }

				        return new EntityReference("systemuser", new Guid(Convert.ToString(value)));
				    case "State":
				        return new OptionSetValue(Convert.ToInt32(value));
				    case "Status":
				        return new OptionSetValue(Convert.ToInt32(value));

				    default:
				        throw new DynException(string.Format(Messages.DataTypeP0NotSupportedForInsertupdate.Text,
				            column.DbDataTypeName));
				}
			}
            catch(FormatException ex)
			{
				// Only FormatException is rewrapped here, naming the value and the column. An
				// InvalidCastException or OverflowException from a Convert call passes through as
				// it is.
				throw new DynException(string.Format(Messages.ErrorConvertingValueP0ForFieldP1.Text, value, column.Name), ex);
			}
		}
	}
}
