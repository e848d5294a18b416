/*
 * Declares internal contracts for building a sample-text toolbar for the JSON editor, exposing a
 * database layout and setting input text and reading output text. It also defines a public enum
 * listing LLM model choices.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.BarControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Controls
{
    internal interface IToolBarSampleTextWPF    
    {
        void Build(ISelmerelToolBar toolBar, JsonEditorControlWPF control);
    }

    internal interface ICdcControl
    {
        Transfer.DbLayout DbLayout { get; set; }
    }

    internal interface ITextEditorControl
    {
        /// <summary>
        /// Input can only be set and Output can only be read.
        /// </summary>
        string Input { set; }

        string Output { get; }
    }

    public enum LlmModel
    {
        /// <summary>
        /// None is the first member, so it is the enum's default value.
        /// </summary>
        None,
        GPT_4o,
        GPT_4o_mini
    }
}
