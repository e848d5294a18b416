/*
 * Declares a data-model template that is hidden from the toolbox and edited through a fixed
 * sequence of five wizard pages, from the database layout through the index list editor. The
 * constructor sets its name, its localized descriptor and the placeholder missing-icon image.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataModelTemplateVmdlCache : DataModelTemplateBase
    {
        public DataModelTemplateVmdlCache()
        {
            Name = "VmdlEntityCache";
            Descriptor = Localizable.FlowTemplates.DataModelTemplateVmdlEntityCache;
            Image = IconManager.MissingIconImage;
        }

        /// <summary>
        /// Overrides the base setting so that this template always reports itself as not shown in
        /// the toolbox.
        /// </summary>
        public override bool ShowInToolbox { get { return false; } }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof(WizardPageDataModelAdmDbLayout),
                       typeof(WizardPageDataModelCacheTableInfoWPF),
                       typeof(WizardPageDataModelCacheDbLayout),
                       typeof(WizardPageDataModelCachePropertiesWPF),
                       typeof(WizardPageDataModelCacheIndexListEditor)
                   };
        }
    }
}
