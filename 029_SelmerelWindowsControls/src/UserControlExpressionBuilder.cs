/*
 * Hosts an expression editor beside a function list and an object tree, and inserts text into the
 * editor when either is double-clicked, wrapping it in braces when IsInterpolated is set.
 * Assigning Interpreter outside design mode prunes parent entries from the interpreter's context,
 * gives that context to the object tree, and hands the interpreter to the editor and the function
 * list. The Compile button calls the editor's Compile, and the editor's ErrorInfoModified event
 * then drives UpdateStatus. UpdateStatus sets CompileStatus and the message label, and checks the
 * editor's return type against ReturnType.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
	public partial class UserControlExpressionBuilder : BaseUserControl
	{		
		/// <summary>
		/// These are read once when the type initializes, so later LocalizeStrings calls do not
		/// change them; the CompileStatus setter shows the first two.
		/// </summary>
		public static readonly string CompiledString = Localizable.Strings.Successful;
		public static readonly string NotCompiledString = Localizable.Strings.NotCompiled;
		public static readonly string ALL = Localizable.Strings.AllWithLtGt;	

		/// <summary>
		/// Assigning this field directly skips the status label, so changes should go through the
		/// CompileStatus property.
		/// </summary>
		private CompileStatus _compileStatus = new CompileStatus();
		/// <summary>
		/// Runtime State Machine
		/// </summary>
		private NetInterpreter _interpreter = null;
		/// <summary>
		/// When true, every error-free UpdateStatus overwrites ReturnType with bool before the type
		/// check.
		/// </summary>
		public bool IsBoolean = false;	
		/// <summary>
		/// Emptied before each compile; LinkLabelErrorDetailClick shows a warning only when this
		/// holds text.
		/// </summary>
		private string _CompileErrorDetail;
		/// <summary>
		/// True only while Clear writes the editor and runtime error text.
		/// </summary>
		protected bool _IsChangingProgrammatically = false;
		private bool isInterpolated;

		public UserControlExpressionBuilder() 
		{			
			InitializeComponent();
			AddDelegates();
		
			groupBoxFunctions.SizeChanged += GroupBoxFunctions_SizeChanged;
		}

		private void GroupBoxFunctions_SizeChanged(object sender, EventArgs e)
		{
			// The list box is not docked, so it is resized by hand; a group box 416 wide gives a
			// list 406 wide, leaving room for its left offset of 5 and the caption above its top
			// of 18.
			listBoxFunctions.Width = groupBoxFunctions.Width - 10;
			listBoxFunctions.Height = groupBoxFunctions.Height - 20;
		}

		/// <summary>
		/// Error messages from the Compiler or Runtime State Machine
		/// </summary>
		[Browsable(false)]
		public string CompileError
		{
			get => labelMessage.Text;
		    set => labelMessage.Text = value;
		}

        public Type ReturnType { get; set; }

        [Browsable(false)]
		public virtual NetInterpreter Interpreter
		{
			get => _interpreter;
		    set
			{
				// Null and design-time assignments are ignored, so the interpreter cannot be
				// cleared once set; Init prunes the context before the editor and list receive the
				// interpreter.
				if (!DesignMode && value != null)
				{
					_interpreter = value;
					this.Init();
				    this.ruleEditor.Interpreter = value;
					this.listBoxFunctions.Interpreter = value;
				}
			}
		}

		public bool ShowPushdownFunctionsCombo
		{
			get => this.listBoxFunctions.ShowDetails;
		    set => this.listBoxFunctions.ShowDetails = value;
		}

		public bool ShowChildNodes
		{
			get => this.cpTreeObjects.ShowChildNodes;
		    set => this.cpTreeObjects.ShowChildNodes = value;
		}

	    public bool IncludeAggregateFunctions { get; set; }

		public bool IsInterpolated
		{
			get => isInterpolated;
		    set {
				isInterpolated = value;
				// The editor is told as well, but the expression label only changes on the next
				// LocalizeStrings.
				ruleEditor.IsInterpolated = value;
			}
		}

		[Browsable(false)]
		public CompileStatus CompileStatus
		{
			get => _compileStatus;
		    set
			{
				_compileStatus = value;
				// Any value other than Compiled shows the not-compiled text.
				labelStatus.Text = (value == CompileStatus.Compiled ?  CompiledString : NotCompiledString);
			}
		}

		[Browsable(false)]
		public string Expression
		{
			// Only the read is trimmed; a set value reaches the editor as given.
			get => ruleEditor.Text.Trim();
		    set => ruleEditor.Text = value;
		}

		[Browsable(false)]
		public bool ShowRuntimeError
		{
			get => panelRuntimeErrorMessage.Visible;
		    set => panelRuntimeErrorMessage.Visible = value;
		}

		/// <summary>
		/// Each row is a (from, to) pair that CanConvertToType accepts: int or long may stand where
		/// double is expected.
		/// </summary>
		private static readonly Type[,] ConvertMatrix = {{typeof(int), typeof(double)}, {typeof(long), typeof(double)}};

		/// <summary>
		/// Removes from Context every entry that some other entry names as its Meta.Parent, so only
		/// child entries reach the object tree. RemoveAt shifts later entries down, so the loop
		/// index steps back when an entry at or before it is removed.
		/// </summary>
		private void Init()
		{
			for (int i = 0; i < Interpreter.Context.Count; i++)
			{
				IMetaObject parent = Interpreter.Context[i].Meta.Parent;
				if (parent != null)
				{
					int index = Interpreter.Context.IndexOf(parent);
					if (index >= 0)
					{
						Interpreter.Context.RemoveAt(index);
						// Example: Context [A, B] with B's parent A; at i = 1, A at index 0 is
						// removed, i drops to 0 and the increment gives 1, which ends the loop
						// with only B left.
						if (index <= i)
							i--;
					}
				}
			}

			// The tree receives the same list object that Init just pruned in place.
			this.cpTreeObjects.NetContext = Interpreter.Context;
		}

		public void ListBoxFunctionsDoubleClick(object sender, EventArgs e)
		{
			if (listBoxFunctions.SelectedFunction != null)
			{
				RuleFunctionSnippetBuilder builder = new RuleFunctionSnippetBuilder();
				CodeSnippet snippet = builder.BuildFunctionSnippet(listBoxFunctions.SelectedFunction, null);
				if (IsInterpolated)
				{
					// Braces mark the function call as an embedded expression, as
					// TreeViewObjectsDoubleClick does for objects.
					snippet.CodeText = "{" + snippet.CodeText + "}";
				}
				this.ruleEditor.ActivateSnippet(snippet);					
			}
		}

		public void TreeViewObjectsDoubleClick(object sender, EventArgs e)
		{
			TreeNode node = cpTreeObjects.SelectedNode;
			string[] keywords = new []{"from"};

			// Only leaf nodes under a root insert text, and only once an interpreter is set.
			if (node?.Parent != null && node.Nodes.Count == 0 && _interpreter != null && node.Level != 0)
			{
				string path = node.FullPath;
				ObjectPath objectPath = new ObjectPath(node.FullPath);

				// A path valid in the context is inserted without its default prefix; otherwise
				// the raw FullPath is used, joined by the localized PathSeparator.
				string objectName = objectPath.IsValid(Interpreter.Context) ? objectPath.ToStringWithoutDefault() : path;
			   
				// surround with [ ] when path is not a tree path but keyword or user-defined field
				if (keywords.Any(o => o == objectName.ToLower()))
					ruleEditor.ReplaceSelection("[" + objectName + "]");
				else
					ruleEditor.ReplaceSelection(IsInterpolated ? "{" + objectName + "}" : objectName);
			}

			// Focus returns to the editor even when nothing was inserted.
			this.ruleEditor.Focus();
		}

		/// <summary>
		/// Builds a dotted path from the node up to its root, dropping the root's name when that
		/// context entry IsDefault. Example: Order &gt; Customer &gt; Name gives
		/// "Order.Customer.Name", or "Customer.Name" if Order is default.
		/// </summary>
		private string GetPath(string objectName, TreeNode node)
		{
			if (node.Parent != null)
			{
				objectName = objectName == null || objectName.Length == 0 ? node.Text : node.Text + "." + objectName;
				return GetPath(objectName, node.Parent);
			}
			
			if (_interpreter.Context[node.Text].IsDefault)
			{
				return objectName;
			}
			objectName = node.Text + "." + objectName;
			return objectName;
		}
		
		private void AddDelegates()
		{
			this.listBoxFunctions.ListBoxDoubleClicked += ListBoxFunctionsDoubleClick;

			this.cpTreeObjects.DoubleClick += TreeViewObjectsDoubleClick;

			// Text edits only enable the Compile button; status is refreshed when the editor
			// reports new error info.
			this.ruleEditor.DocumentModified += RuleEditor1TextChanged;
            this.ruleEditor.ErrorInfoModified += RuleEditor_ErrorInfoModified;
			this.buttonCompile.Click += ButtonCompileClick;            
			linkLabelErrorDetail.Click += LinkLabelErrorDetailClick;
		}
		

		/// <summary>
		/// when compiled message set
		/// </summary>
		private void RuleEditor_ErrorInfoModified(object sender,EventArgs e)
		{
		   this.UpdateStatus(); 
		}

		protected virtual void textBoxRunetimeErrorMessage_TextChanged(object sender, EventArgs e)
		{
					
		}

		protected virtual void RuleEditor1TextChanged(object sender, EventArgs e)
		{
			// This only enables the button; emptying the text leaves it as it is.
			if (!string.IsNullOrEmpty(ruleEditor.Text)) buttonCompile.Enabled = true;
		}

		protected virtual void ButtonCompileClick(object sender, EventArgs e)
		{
			// Clearing first keeps detail from an earlier compile from showing after this one.
			linkLabelErrorDetail.Visible = false;
			_CompileErrorDetail = "";
			ruleEditor.Compile();
		}

		protected virtual void LinkLabelErrorDetailClick(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(_CompileErrorDetail)) 
				InfoBox.ShowWarning(this.Parent, _CompileErrorDetail);
		}


		#region Public Methods

		/// <summary>
		/// Clear the user control. Often called in a Static mode where methods have been selected but no
		/// rule text entered.
		/// </summary>
		public void Clear()
		{
			_IsChangingProgrammatically = true;
			ruleEditor.Text = string.Empty;
			textBoxRunetimeErrorMessage.Text = string.Empty;
			_IsChangingProgrammatically = false;
		}
		#endregion

		#region Private Methods

		#region Operate UI

		public void UpdateStatus()
		{
            // A null ErrorInfo is treated as a successful compile.
            LangErrorInfo mError = ruleEditor.ErrorInfo;
			if (mError == null)
			{
				labelMessage.Text = null;
				CompileStatus = Selmerel.WindowsControls.CompileStatus.Compiled;

			    if (IsBoolean)
			    {
			        ReturnType = typeof(bool);
			    }

                // With no required type, the compile stands without a type check.
                if (ReturnType == null)
                    return;

			    // Example: the editor returns int and ReturnType is double, so a matrix row
			    // matches and the status stays Compiled; long against a required int fails and the
			    // message names int.
			    if (ruleEditor.ReturnType != null && 
                    ruleEditor.ReturnType != ReturnType && 
                    !CanConvertToType(ruleEditor.ReturnType, ReturnType))
			    {
                    CompileStatus = CompileStatus.NotCompiled;
			        labelMessage.Text = string.Format(Localizable.Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType.Text, ReturnType);
                    return;
			    }
			}
			else
			{
                CompileStatus = CompileStatus.NotCompiled;
                labelMessage.Text = mError.Message;
			}						
		}

        private bool CanConvertToType(Type fromType, Type toType)
        {
            // Any result type is accepted where a string is required.
            if(toType == typeof(string)) return true;

            for (int i = 0; i < ConvertMatrix.GetLength(0); i++)
            {
                if (ConvertMatrix[i,0] == fromType && ConvertMatrix[i,1] == toType)
                {
                    return true;
                }
            }

            return false;
        }

		#endregion

		#region Localization
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			labelCompileMessage.Text = Localizable.Controls.UserControlExpressionBuilder_labelCompileMessage_Text;
			labelCompileStatus.Text = Localizable.Controls.UserControlExpressionBuilder_labelCompileStatus_Text;
			buttonCompile.Text = Localizable.Controls.UserControlExpressionBuilder_buttonCompile_Text;
			// The label text follows IsInterpolated as it stands when localization runs.
			labelExpression.Text = IsInterpolated ? Localizable.Controls.UserControlExpressionBuilder_labelInterpolatedExpression_Text : Localizable.Controls.UserControlExpressionBuilder_labelExpression_Text;
			groupBoxFunctions.Text = Localizable.Controls.UserControlExpressionBuilder_groupBoxFunctions_Text;
			listBoxFunctions.MruTag = Localizable.Controls.UserControlExpressionBuilder_listBoxFunctions_MruTag;
			groupBoxObjects.Text = Localizable.Controls.UserControlExpressionBuilder_groupBoxObjects_Text;
			// This separator is what node.FullPath uses when objects are inserted into the editor.
			cpTreeObjects.PathSeparator = Localizable.Controls.UserControlExpressionBuilder_cpTreeObjects_PathSeparator;
			labelRuntimeErrorMessage.Text = Localizable.Controls.UserControlExpressionBuilder_labelRuntimeErrorMessage_Text;

		}
		#endregion


        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal, never from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#endregion
    }
}
