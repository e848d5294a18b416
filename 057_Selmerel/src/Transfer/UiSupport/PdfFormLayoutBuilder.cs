using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
namespace Selmerel.Transfer.UiSupport
{
    /// <summary>
    /// This class builds a layout from pdf forms to be used in a layout sourced pdf source nodes
    /// The builder builds a recordlayout and its fields from the item metadata extracted with the pdf item reader
    /// </summary>
    public class PdfFormLayoutBuilder : ILayoutBuilder
    {
        public PdfFormLayoutBuilder(Dataflow.IPdfFormItemData itemData, string pdfFilePath) 
        {
          
            this.FilePath = pdfFilePath;
            this.ItemData = itemData;
        }

        private readonly string FilePath;
        private readonly Dataflow.IPdfFormItemData ItemData;

        public ILayout Build(IFlowContext context)
        {
            var layout = new RecordLayout();

            var item = new Dataflow.PdfFormFieldProcessor(ItemData, FilePath);
            var fields = item.BuildFields(context);
            layout.Fields.AddRange(fields);

            // The fields built from the processor are used only when the item data carries no
            // layout fields of its own; otherwise they are discarded and the item's layout is
            // returned.
            if (ItemData.Layout.Fields.Count > 0)
            {
                return ItemData.Layout;
            }
            else
            {
                return layout;
            }
      
        }

   
    }
}
