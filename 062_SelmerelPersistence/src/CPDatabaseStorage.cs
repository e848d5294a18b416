/*
 * Saves a top object and its whole child tree to the database and keeps the in-memory objects in
 * step with the outcome. Save builds one DML statement for the tree and runs it, with its nested
 * child statements, on the given transaction. On success it marks every object in the tree as
 * loaded and clean. If executing or updating fails, the UndoStack restores the tree to its state
 * before the save, and the undo registration is released whether or not the save succeeded.
 */
using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Environment = System.Environment;

namespace Selmerel.Persistence
{
	public class CPDatabaseStorage
	{
      private DMLStatement StatementMaker { get; }

      public CPDatabaseStorage(CPTopObject topObject, DatabaseInfo dbInfo)
      {
            StatementMaker = new InsertStatement(topObject, dbInfo);
      }

      public void Save(CPTopObject topObject, IDbTransaction transaction, IDbProvider provider)
      {
          UndoStack undo = new UndoStack(topObject);

          DMLStatement statement = StatementMaker.BuildDML(topObject, transaction);

          try
          {
              this.ExecuteSave(statement, transaction);

              UpdateObjectTree(topObject);
          }
          catch (CPPersistenceException)
          {
              // Persistence errors are rethrown unchanged after the rollback, while any other
              // error is wrapped, so failures during execution reach callers as
              // CPPersistenceException.
              undo.UndoAll(topObject);
              throw;
          }
          catch (Exception ex)
          {
              undo.UndoAll(topObject);
              throw new CPPersistenceException(ex.Message, ex);
          }
          finally
          {
              undo.Unregister();
          }
      }

      public void Save(CPDynamicObject obj, IDbTransaction transaction)
      {
          var topObject = obj.BusinessObject.TopObject;
          Save(topObject, transaction, null);
      }

      /// <summary>
      /// Each statement runs before its child statements, and each child statement recurses, so
      /// nested children are written after their own parents. Null statements and null child
      /// entries are skipped.
      /// </summary>
      private void ExecuteSave(DMLStatement statement, IDbTransaction transaction)
      {
          if (statement != null)
          {
              statement.Execute(transaction);
              var childWriteStatements = statement.ChildWriteStatements.Cast<ChildWriteStatement>()
                  .Where(item => item != null);
              foreach (var childStatement in childWriteStatements)
              {
                  foreach (DMLStatement liststatement in childStatement.Statements)
                  {
                      ExecuteSave(liststatement, transaction);
                  }
              }
          }
      }
      
      private void UpdateObjectTree(CPTopObject obj)
      {
          UpdateObject(obj);
      }

      private void UpdateObject(CPObject obj)
      {

          obj.IsLoaded = true;
          obj.IsDirty = false;

          foreach (CPChildObjectList childObjList in obj.Children)
          {
              UpdateChild(childObjList);
          }
      }

      private void UpdateChild(CPChildObjectList collection)
      {
          
          foreach (CPObject obj in collection)
          {
              UpdateObject(obj);
          }

          // The deletions recorded in the collection are discarded only on the success path, after
          // its objects have been marked clean.
          collection.Deleted.Clear();
      }
	}
}
