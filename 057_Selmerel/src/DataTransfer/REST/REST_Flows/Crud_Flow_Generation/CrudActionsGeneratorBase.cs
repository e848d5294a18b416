/*
 * A list of CRUD actions: Run first fills it through AddAllActions, then walks it in insertion
 * order so each applicable action adds itself to the document.
 */
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public abstract class CrudActionsGeneratorBase : List<IAddActionToCrudFlow>
    {
        protected abstract void AddAllActions();

        public void Run(RDataflowDocument document)
        {
            // The list is not cleared first, so a second Run on the same instance appends and runs
            // another full set.
            AddAllActions();
            foreach (var action in this)
            {
                if (action.IsApplicable)
                {
                    action.AddAction(document);
                }
            }
        }
    }
}
