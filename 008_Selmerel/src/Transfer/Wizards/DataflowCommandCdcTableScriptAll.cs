/*
 * Writes the Cdc table and trigger creation scripts to a SQL file instead of running them. Perform
 * asks for a target file and builds the create-table and trigger scripts the same way as the
 * create command. It writes them in order with the provider's command terminator between them. No
 * drop statement is written, and errors are shown to the user.
 */
using System;
using System.Collections.Generic;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public class DataflowCommandCdcTableScriptAll : DataflowCommandCdcTableBase
    {
        public DataflowCommandCdcTableScriptAll()
        {
            Descriptor = Localizable.Commands.DataflowCommandCdcTableScriptAll;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.CDCTableScript16);
        }

        protected override void Perform()
        {
            var filePath = GetFileToWrite(Localizable.Strings.ScriptFile, FileType.Sql, "TriggerSql");
            // A blank path means the user cancelled, and nothing is written.
            if (String.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            try
            {
                var scripts = new List<string>();
                var provider = Event.DbInfo.GetProvider();

                var table = ((DbLayout)Event.Layout).CreateTable(Event.CdcTableInfo);
                scripts.AddRange(provider.GetCreateTableScript(table, false));

                var generator = TriggerGeneratorFactory.Create(new CdcTriggerOptions(Event));
                scripts.AddRange(generator.Generate(true));

                var terminator = Event.DbInfo.GetProvider().CommandTerminator;
                // StreamWriter opened with a path overwrites an existing file.
                using (var writer = new System.IO.StreamWriter(filePath))
                {
                    // The terminator goes only between scripts, not after the last one: for
                    // scripts A, B and C the file reads A, terminator, B, terminator, C.
                    for (int i = 0; i < scripts.Count; i++)
                    {
                        if (i != 0)
                        {
                            writer.WriteLine(terminator);
                        }
                        writer.WriteLine(scripts[i]);
                    }
                }
            }
            catch (Exception e)
            {
                InfoBoxInvoker.ShowError(Form, e);
            }
        }
    }
}
