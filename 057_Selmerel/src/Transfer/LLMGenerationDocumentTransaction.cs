using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    ///   <para>
    /// This transaction type is used to store changes made by LLM action generation.
    /// It consists of a list of <see cref="TransactionItem"/> objects, which represent individual changes.
    /// </para>
    /// </summary>
    public class LLMGenerationDocumentTransaction : DocumentTransactionBase
    {
        public TransactionItemList Items { get; } = new TransactionItemList();

        public LLMGenerationDocumentTransaction()
        {
        }
        public LLMGenerationDocumentTransaction(string description)
        {
            Description = description;
        }

        /// <summary>
        /// Undo is delegated to the item list.
        /// </summary>
        public override void ToggleForUndo() => Items.ToggleForUndo();

        public override string BuildText()
            => Items.Count == 1 ? Items.First().Value.ToString() : "Multiple Items";
    }
}
