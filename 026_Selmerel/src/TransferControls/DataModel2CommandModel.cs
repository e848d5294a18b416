/*
 * Defines two entity-type commands that differ only in their descriptor and in the
 * DataModelEntityType they report to the shared base class. Both hide themselves from the popup
 * menu when the action's item data is a date-time dimension.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.Transfer;
using Dataflow = Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.TransferControls
{
    internal class DataModel2CommandModelTypeMaster : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeMaster()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeMaster;
        }

        /// <summary>
        /// A null Action or ItemData passes the "is not" test, so in that case the base class alone
        /// decides.
        /// </summary>
        public override bool PopupEnabled => base.PopupEnabled && Action?.ItemData is not IDateTimeDimension;

        public override DataModelEntityType EntityType => DataModelEntityType.Master;
    }

    internal class DataModel2CommandModelTypeAll : DataModel2CommandModelEntityTypeBase
    {
        public DataModel2CommandModelTypeAll()
        {
            Descriptor = Localizable.Commands.DatamodelEntityTypeAll;
        }

        public override bool PopupEnabled => base.PopupEnabled && Action?.ItemData is not IDateTimeDimension;

        public override DataModelEntityType EntityType => DataModelEntityType.All;
    }
}
