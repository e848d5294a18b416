/*
 * Extends the member builder to list every entity in a data model by name. It passes no
 * interpreter to the base and works from the data model alone.
 */
using System.Collections;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class EditorMemberBuilderAql : EditorMemberBuilder
    {
        private readonly IDataModel DataModel;

        public EditorMemberBuilderAql(LanguageEditorManager manager, IDataModel dataModel) : base(manager, null, false)
        {
            this.DataModel = dataModel;
        }

        public void GetDataModelEntities()
        {
            // The list is cleared first, so afterwards it holds only the model's meta object
            // names.
            memberList.Clear();
            foreach (IMetaObject metaObject in (IEnumerable)DataModel.MetaObjects)
            {
                var item = new IntelliPromptMemberListItem(metaObject.Name, 26);
                memberList.Add(item);
            }
        }
    }
}
