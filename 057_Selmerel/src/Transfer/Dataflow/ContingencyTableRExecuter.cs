/*
 * Turns error text from the contingency-table R script into CPException messages that name the
 * dataflow item. One check is handled inline, two others take their message from the error text
 * itself, and any text that matches none of them goes to the base R handler.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{

    using Selmerel.Core;
    using Selmerel.Localization;


    public class ContingencyTableRExecuter : RExecuterBase
    {
        public ContingencyTableRExecuter(DataflowItemDataContingencyTable AnalyticsModel) : base(AnalyticsModel) { }

        private DataflowItemDataContingencyTable ContingencyTableModel => (DataflowItemDataContingencyTable)AnalyticsModel;


        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {

            // The checks run in order, and the first match throws, so later checks never see text
            // that an earlier one matched.
            if (errorStr.Contains("attempt to make a table with"))
                throw new CPException(
                    string.Format(Localizable.Messages.LimitNoOfColumns.Text, ContingencyTableModel.Name),
                    new RScriptException(errorStr));

            if (errorStr.Contains("Maximum category combination limit has exceeded.")
                || errorStr.Contains("Chart can not be rendered"))
            {
                // ParseErrorString always throws, so matching text never reaches the base handler.
                ParseErrorString(errorStr);
            }
            
            base.ErrorHandler(errorStr, args);
        }

        private void ParseErrorString(string errorStr)
        {
            // Splits on "Error: " and keeps the text between the first marker and "Execution".
            // That text becomes the format string, and the model name fills any {0}.
            var exceptionArray = errorStr.Split("Error: ", StringSplitOptions.None);
            var exceptionMsg = exceptionArray[1].Substring(0, exceptionArray[1].IndexOf("Execution"));

            throw new CPException(string.Format(exceptionMsg, ContingencyTableModel.Name), new RScriptException(errorStr));
        }


    }

}
