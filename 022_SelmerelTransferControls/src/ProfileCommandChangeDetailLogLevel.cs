/*
 * A toolbar command that applies one fixed log level as the viewer's record-detail filter, then
 * updates an optional label to show the new filter text.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandChangeDetailLogLevel:ProfileCommandBase
    {
        /// <summary>
        /// Level applied by Perform; the parameterless constructor leaves it at the enum's default
        /// value.
        /// </summary>
        private readonly LogLevelType _LogLevel;

        public ISelmerelBarCommandLink FilterLabel { get; set; }

        public ProfileCommandChangeDetailLogLevel()
        {

        }
        public ProfileCommandChangeDetailLogLevel(LogLevelType logLevel)
        {
            // The icon key comes from the level's description with spaces turned into underscores,
            // so a description "A B" looks up the image "A_B".
            var logImage = EnumProcessor.GetDescription<LogLevelType>(logLevel).Replace(" ", "_");
            this._LogLevel = logLevel;
            MenuImage = ToolbarImage = null;
            Descriptor = new LocalizableCommand { MenuItemText = EnumProcessor.GetDescription(typeof(Selmerel.Transfer.LogLevelType), logLevel)};
            MenuImage = ToolbarImage= IconManager.GetImage(logImage);
        }

        public override bool Enabled
        {
            get { return Viewer.ViewType == ViewType.RecordDetail; }
        }

        protected override void Perform()
        {
            if (Viewer.ViewType == ViewType.RecordDetail)
            {
                // A fresh filter replaces the old one and sets only the level, so search text from
                // an earlier search is dropped.
                Viewer.LogFilter = new LogFilter
                {
                    LogLevel = _LogLevel,                    
                };
                if (FilterLabel != null)
                {
                    FilterLabel.Text = Viewer.LogFilter.ToString();
                }
            }
        }      
    }
}
