using System;
using System.IO;
using Selmerel.Core;

namespace Selmerel.IDE
{
    /// <summary>
    /// Every given number of minutes, writes each open document that has unsaved changes to its
    /// own file in the autosave folder, named by the document window's hash.
    /// </summary>
    public class AutoSaver
    {
        public static readonly string AutoSaveFolder = Path.Combine(Path.GetTempPath(), "AutoSave");

        private readonly System.Windows.Forms.Timer _Timer;

        public AutoSaver(int minutes)
        {
            _Timer = new System.Windows.Forms.Timer { Interval = minutes * 60 * 1000 };
            _Timer.Tick += Timer_Tick;
            _Timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            foreach (var document in IdeManager.Instance.GetDocuments())
            {
                if (document is not ISupportsAutoSave autoSave || !autoSave.IsDirty)
                    continue;

                try
                {
                    Directory.CreateDirectory(AutoSaveFolder);
                    autoSave.AutoSave(Path.Combine(AutoSaveFolder, document.GetHashCode() + ".autosave"));
                }
                catch (Exception ex)
                {
                    JaldaLinContext.LogErrorEvent(new ErrorInfo(ex));
                }
            }
        }
    }
}
