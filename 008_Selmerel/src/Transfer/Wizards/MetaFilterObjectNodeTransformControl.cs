/*
 * Edits the entry for one node path inside a shared MetaObjectNodeTransformList. SetTransform
 * stores the list, the path and the reference flag, then RefreshControls loads that entry into the
 * radio buttons, spin boxes, expression box and sort-key grid. The event handlers write user
 * changes back. Choosing a transformation creates the entry on demand through AddTransform.
 * Choosing Show, clearing the expression or deleting sort keys goes through RemoveTransform, which
 * drops the entry only once it holds nothing but defaults. AllowedTransformations must be assigned
 * before SetTransform, because IsTransformTypeAllowed passes it to Array.IndexOf, which throws on
 * a null array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// Provides a WinForms control for editing the laminate object transformations.
	/// </summary>
	public class MetaFilterObjectNodeTransformControl : BaseUserControl
	{
		private System.ComponentModel.IContainer components = null;
	    private SelmerelNumericUpDown numericUpDownCount;
        private GroupBox groupBox1;
	    private RadioButton radioButtonHide;
	    private RadioButton radioButtonFlatten;
	    private RadioButton radioButtonShow;
	    private Panel panelExpression;
		private ExpressionBox expressionBox1;
	    private Label labelExpression;
	    private Panel panelSortKeys;
	    private Label label1;

		/// <summary>
		/// Key of the edited entry in _Transforms; AddTransform also uses it as the new entry's
		/// Name, so later indexer lookups find it.
		/// </summary>
		private string _TransformPath = null;
        /// <summary>
        /// Shared list owned by the caller; this control adds, edits and removes entries in it
        /// directly.
        /// </summary>
        private MetaObjectNodeTransformList _Transforms = null;
        private Selmerel.TransferControls.SortKeysGrid sortKeysGrid1;
		private RadioButton radioButtonRoute;
		/// <summary>
		/// When true, the expression and sort-key panels stay hidden and only Show and Hide can be
		/// enabled.
		/// </summary>
		private bool _IsReference = false;
        private Panel panelName;
        private Panel panelRouter;
        private Selmerel.TransferControls.MetaFilterRouterControl metaFilterRouterControl1;
		/// <summary>
		/// True only while RefreshControls pushes stored values into the controls; every handler
		/// returns early on it so those programmatic changes are not written back.
		/// </summary>
		private bool _Refresh;
        private Label labelOptional;
        private Panel panel1;
	    private Label label2;
	    private RadioButton radioButtonMerge;
	    private SelmerelNumericUpDown numericUpDownCountMerge;
	    private RadioButton radioButtonRouteMultiple;
		private Label labelRouteBased;
		private Label labelFlattenBased;
        /// <summary>
        /// Transformation types whose radio buttons may be enabled; Show is governed by
        /// MetaObjectTransformType.None.
        /// </summary>
        public MetaObjectTransformType[] AllowedTransformations { get; set; }

		/// <summary>
		/// Default class constructor. Creates a new instance of MetaFilterObjectNodeTransformControl objects.
		/// </summary>
		public MetaFilterObjectNodeTransformControl()
		{
			// Must run before the subscriptions below, since it creates the controls they attach
			// to.
			InitializeComponent();

		    this.numericUpDownCount.ValueChanged += NumericUpDownCount_ValueChanged;
		    this.numericUpDownCountMerge.ValueChanged += NumericUpDownCountMerge_ValueChanged;
            radioButtonShow.CheckedChanged += RadioButtonShow_CheckedChanged;
			radioButtonFlatten.CheckedChanged += RadioButtonFlatten_CheckedChanged;
			radioButtonHide.CheckedChanged += RadioButtonHide_CheckedChanged;
			radioButtonRoute.CheckedChanged += RadioButtonRoute_CheckedChanged;
			radioButtonRouteMultiple.CheckedChanged += RadioButtonRouteMultiple_CheckedChanged;
			radioButtonMerge.CheckedChanged += RadioButtonMerge_CheckedChanged;
			expressionBox1.ExpressionChanged += ExpressionBox1_ExpressionChanged;
			sortKeysGrid1.OnSortKeysNull += SortKeysGrid1_OnSortKeysNull;
			sortKeysGrid1.OnSortKeysDelete += SortKeysGrid1_OnSortKeysDelete;
		}

		/// <summary>
		/// The grid reports it has no sort-key list (RefreshControls hands it null when no entry
		/// exists); creating the entry and giving the grid its SortKeys makes later grid edits land
		/// in the stored transform.
		/// </summary>
		void SortKeysGrid1_OnSortKeysNull()
		{
			AddTransform(this._TransformPath);

			MetaObjectNodeTransform trans = this._Transforms[this._TransformPath];
			this.sortKeysGrid1.SortKeys = trans.SortKeys;
		}

		/// <summary>
		/// The entry is removed only if, after the deletion, IsTransformDefault holds.
		/// </summary>
		void SortKeysGrid1_OnSortKeysDelete()
		{
			RemoveTransform(this._TransformPath);
		}



		/// <summary>
		/// CheckedChanged fires on both the button losing and the button gaining the selection; the
		/// Checked test lets only the newly selected one act.
		/// </summary>
		void RadioButtonHide_CheckedChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

			if(this.radioButtonHide.Checked)
			{
				AddTransform(this._TransformPath);
				this._Transforms[this._TransformPath].TransformationType = MetaObjectTransformType.Hide;

				DisplayHide();
			}
		}

		void RadioButtonFlatten_CheckedChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

			if(this.radioButtonFlatten.Checked)
			{
				AddTransform(this._TransformPath);
				// The count restarts at 1 on every switch to Flatten, e.g. a stored Merge count of
				// 5 becomes 1; DisplayFlatten then copies it into numericUpDownCount through
				// RefreshNumericUpDownCounters.
				this._Transforms[this._TransformPath].TransformationType = MetaObjectTransformType.Flatten;
				this._Transforms[this._TransformPath].ItemCount = 1;

				DisplayFlatten();
			}
		}

		void RadioButtonShow_CheckedChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

			if(this.radioButtonShow.Checked)
			{
				// The type is reset to None first so that RemoveTransform's default check can
				// pass; the entry is still kept if it has elements, a filter expression or sort
				// keys.
				if(this._Transforms.Contains(this._TransformPath))
				{
					this._Transforms[this._TransformPath].TransformationType = MetaObjectTransformType.None;
				}

				RemoveTransform(this._TransformPath);

				DisplayShow();
			}
		}

		void RadioButtonRoute_CheckedChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

			if(this.radioButtonRoute.Checked)
			{
				AddTransform(this._TransformPath);
				this._Transforms[this._TransformPath].TransformationType = MetaObjectTransformType.Route;

				DisplayRoute();
			}
		}

        void RadioButtonRouteMultiple_CheckedChanged(object sender, EventArgs e)
        {
		    if (_Refresh)
		    {
		        return;
		    }

            if (this.radioButtonRouteMultiple.Checked)
            {
                AddTransform(this._TransformPath);
                this._Transforms[this._TransformPath].TransformationType = MetaObjectTransformType.RouteMultiple;

                DisplayRouteMultiple();
            }
        }

		void RadioButtonMerge_CheckedChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

			if(this.radioButtonMerge.Checked)
			{
				AddTransform(this._TransformPath);
				this._Transforms[this._TransformPath].TransformationType = MetaObjectTransformType.Merge;
				this._Transforms[this._TransformPath].ItemCount = 1;

				DisplayMerge();
			}
		}

		/// <summary>
		/// A non-empty expression creates the entry; an empty one asks for removal before
		/// FilterExpression is updated, so the removal check still sees the previous text, and a
		/// surviving entry then gets the new text.
		/// </summary>
		void ExpressionBox1_ExpressionChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

			if(!string.IsNullOrEmpty(this.expressionBox1.Text))
			{
				AddTransform(this._TransformPath);
			}
			else
			{
				RemoveTransform(this._TransformPath);
			}

			if(this._Transforms.Contains(this._TransformPath))
			{
                this._Transforms[this._TransformPath].FilterExpression = this.expressionBox1.Text;
			}
		}


		/// <summary>
		/// Sets the laminate object node transform for the current node.
		/// </summary>
		public void SetTransform(MetaObjectNodeTransformList transforms, string transformpath, IMetaObject meta, bool isReference)
		{
			this._Transforms = transforms;
			this._TransformPath = transformpath;
			this._IsReference = isReference;

			ObjectPath path = new ObjectPath(transformpath);
			path.Validate(meta);
			this.sortKeysGrid1.Meta = path.Meta;

			RefreshControls();
		}

		/// <summary>
		/// The same interpreter serves the filter expression box and the router control.
		/// </summary>
		public void SetInterpreter(Selmerel.RulesEngine.NetInterpreter interpreter)
		{
			this.expressionBox1.Interpreter = interpreter;
			this.metaFilterRouterControl1.MetaFilterInterpreter = interpreter;
		}

		/// <summary>
		/// Does nothing if an entry with this name exists, so handlers can call it on every change.
		/// </summary>
		private void AddTransform(string name)
		{
			if(!this._Transforms.Contains(name))
			{
				MetaObjectNodeTransform newnode = new MetaObjectNodeTransform();
				newnode.Name = name;
				this._Transforms.Add(newnode);
			}
		}

		/// <summary>
		/// No-op when the entry is absent or still carries non-default settings.
		/// </summary>
		private void RemoveTransform(string name)
		{
			if(this._Transforms.Contains(name))
			{
				MetaObjectNodeTransform trans = this._Transforms[name];
				if(IsTransformDefault(trans))
				{
					this._Transforms.Remove(trans);
				}
			}
		}

		/// <summary>
		/// Default means no elements, a null or empty filter expression, type None and no sort
		/// keys; any one of these keeps the entry in the list.
		/// </summary>
		private bool IsTransformDefault(MetaObjectNodeTransform transform)
		{
			if(transform.Elements.Count != 0) { return false; }
			if(!string.IsNullOrEmpty(transform.FilterExpression)) { return false; }
			if(transform.TransformationType != MetaObjectTransformType.None) { return false; }
			if(transform.SortKeys.Count != 0) { return false; }

			return true;
		}

		/// <summary>
		/// The counter is reloaded from the stored entry before being enabled or disabled.
		/// </summary>
		private void EnableFlatten(bool b)
		{
			RefreshNumericUpDownCounters();

			this.numericUpDownCount.Enabled = b;
		}

		/// <summary>
		/// Reference nodes never show the expression panel; hiding it on other nodes also empties
		/// the expression text.
		/// </summary>
		private void EnableExpression(bool b)
		{
			// Enable/Disable Filter Expression
			if(this._IsReference)
			{
				this.panelExpression.Visible = false;
			}
			else
			{
				this.panelExpression.Visible = b;
				if(!b)
				{
					this.expressionBox1.Text = "";
				}
			}
		}

		/// <summary>
		/// EnableRouter and EnableRouterMultiple toggle the same panelRouter, so within a Display
		/// method the later call decides its visibility.
		/// </summary>
		private void EnableRouter(bool b)
		{
			this.panelRouter.Visible = b;
		}

        private void EnableRouterMultiple(bool b)
        {
            this.panelRouter.Visible = b;
        }

		private void EnableMerge(bool b)
		{
			RefreshNumericUpDownCounters();

			this.numericUpDownCountMerge.Enabled = b;
		}

		private void EnableSortKeys(bool b)
		{
			// Enable/Disable Sorting
			if(this._IsReference)
			{
				this.panelSortKeys.Visible = false;
			}
			else
			{
				this.panelSortKeys.Visible = b;
			}
		}

		/// <summary>
		/// Only the spin box matching the stored type is updated; NumericUpDown throws
		/// ArgumentOutOfRangeException for values below its Minimum of 1.
		/// </summary>
		private void RefreshNumericUpDownCounters()
		{
			// Refresh Counts
			if(this._Transforms.Contains(this._TransformPath))
			{
				MetaObjectNodeTransform trans = this._Transforms[this._TransformPath];
				if(trans.TransformationType == MetaObjectTransformType.Flatten)
				{
					this.numericUpDownCount.Value = trans.ItemCount;
				}
				else if(trans.TransformationType == MetaObjectTransformType.Merge)
				{
					this.numericUpDownCountMerge.Value = trans.ItemCount;
				}
			}
		}


		/// <summary>
		/// Writes the count back as an int, but only when an entry already exists for the path.
		/// </summary>
		private void NumericUpDownCount_ValueChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

            if (this._Transforms.Contains(this._TransformPath))
            {
                this._Transforms[this._TransformPath].ItemCount = (int)this.numericUpDownCount.Value;
            }
        }

		/// <summary>
		/// Same write-back as the flatten counter; both spin boxes feed the single ItemCount field.
		/// </summary>
		private void NumericUpDownCountMerge_ValueChanged(object sender, EventArgs e)
		{
		    if (_Refresh)
		    {
		        return;
		    }

			if(this._Transforms.Contains(this._TransformPath))
			{
				this._Transforms[this._TransformPath].ItemCount = (int)this.numericUpDownCountMerge.Value;
			}
		}


		#region Display Options

		// Shows the controls that are to be shown for the option SHOW
		private void DisplayShow()
		{
			EnableFlatten(false);
			EnableExpression(true);
			EnableSortKeys(true);
			EnableRouter(false);
		    EnableRouterMultiple(false);
		    EnableMerge(false);
		}

		// Shows the controls that are to be shown for the option FLATTEN
		private void DisplayFlatten()
		{
			EnableFlatten(true);
			EnableExpression(true);
			EnableSortKeys(true);
			EnableRouter(false);
		    EnableRouterMultiple(false);
		    EnableMerge(false);
		}

		// Shows the controls that are to be shown for the option ROUTE
		private void DisplayRoute()
		{
			// EnableRouterMultiple(false) runs before EnableRouter(true) so the shared router
			// panel ends up visible.
			EnableFlatten(false);
			EnableExpression(false);
			EnableSortKeys(false);
		    EnableRouterMultiple(false);
			EnableRouter(true);
			// The indexer is used without a Contains check; every caller either created the entry
			// just before or found it in the list.
			MetaObjectNodeTransform trans = this._Transforms[this._TransformPath];
			this.metaFilterRouterControl1.Transform = trans;
		}

        // Shows the controls that are to be shown for the option ROUTE_Multiple
        private void DisplayRouteMultiple()
        {
            // Here EnableRouter(false) comes first and EnableRouterMultiple(true) last, again
            // leaving panelRouter visible.
            EnableFlatten(false);
            EnableExpression(false);
            EnableSortKeys(false);
            EnableRouter(false);
            EnableRouterMultiple(true);
	        
            MetaObjectNodeTransform trans = this._Transforms[this._TransformPath];
            this.metaFilterRouterControl1.Transform = trans;
        }

		// Shows the controls that are to be shown for the option MERGE
		private void DisplayMerge()
		{
			EnableFlatten(false);
			EnableExpression(false);
			EnableSortKeys(false);
			EnableRouter(false);
		    EnableRouterMultiple(false);
		    EnableMerge(true);
		}

		// Shows the controls that are to be shown for the option HIDE
		private void DisplayHide()
		{
			EnableFlatten(false);
			EnableExpression(false);
			EnableRouter(false);
		    EnableRouterMultiple(false);
		    EnableSortKeys(false);
		    EnableMerge(false);
		}
		#endregion


        private void RefreshControls()
		{
            // Raised before any Checked or Value assignment below and lowered at the very end, so
            // handler-driven adds, removes and count resets do not fire during loading.
            _Refresh = true;

            // Flatten, Route, RouteMultiple and Merge are offered only for non-reference nodes that allow them.
            // Hide and Show depend only on AllowedTransformations.
            this.radioButtonFlatten.Enabled = !this._IsReference && IsTransformTypeAllowed(MetaObjectTransformType.Flatten);
			this.radioButtonRoute.Enabled = !this._IsReference && IsTransformTypeAllowed(MetaObjectTransformType.Route);
			this.radioButtonRouteMultiple.Enabled = !this._IsReference && IsTransformTypeAllowed(MetaObjectTransformType.RouteMultiple);
			this.radioButtonMerge.Enabled = !this._IsReference && IsTransformTypeAllowed(MetaObjectTransformType.Merge);
			this.radioButtonHide.Enabled = IsTransformTypeAllowed(MetaObjectTransformType.Hide);
			this.radioButtonShow.Enabled = IsTransformTypeAllowed(MetaObjectTransformType.None);

			// An existing entry selects the radio button and panel layout from its
			// TransformationType; each case sets Checked before calling the matching Display
			// method.
			if(this._Transforms.Contains(this._TransformPath))
			{
				MetaObjectNodeTransform trans = this._Transforms[this._TransformPath];
			
				// Determine the option enabled.
				switch(trans.TransformationType)
				{
					case MetaObjectTransformType.Hide:
						this.radioButtonHide.Checked = true;
						DisplayHide();
						break;
					case MetaObjectTransformType.Flatten:
						this.radioButtonFlatten.Checked = true;
						DisplayFlatten();
						break;
					case MetaObjectTransformType.Route:
						this.radioButtonRoute.Checked = true;
						DisplayRoute();
						break;
                    case MetaObjectTransformType.RouteMultiple:
				        this.radioButtonRouteMultiple.Checked = true;
				        DisplayRouteMultiple();
				        break;
					case MetaObjectTransformType.Merge:
						this.radioButtonMerge.Checked = true;
						DisplayMerge();
						break;
					case MetaObjectTransformType.None:
						this.radioButtonShow.Checked = true;
						DisplayShow();
						break;
				}
			
				// Set the data.
				this.expressionBox1.Text = trans.FilterExpression;
				// A stored count below 1 is raised to 1 in the entry itself, e.g. 0 becomes 1, so
				// both spin boxes with Minimum 1 can accept it.
				if(trans.ItemCount < 1){ trans.ItemCount = 1; }
				this.numericUpDownCount.Value = trans.ItemCount;
				// Both spin boxes receive the same count because the entry keeps a single
				// ItemCount.
				this.numericUpDownCountMerge.Value = trans.ItemCount;

				this.sortKeysGrid1.SortKeys = trans.SortKeys;
				this.sortKeysGrid1.RefreshGrid();
			}
			else
			{
				// It does not exist so everything is default.
				DisplayShow();
				// With no entry, the control shows defaults: Show selected, counts 1, empty
				// expression and a null sort-key list, which later triggers
				// SortKeysGrid1_OnSortKeysNull.
				this.radioButtonShow.Checked = true;
				this.numericUpDownCount.Value = 1;
				this.numericUpDownCountMerge.Value = 1;

				this.expressionBox1.Text = "";
				this.sortKeysGrid1.SortKeys = null;
				this.sortKeysGrid1.RefreshGrid();
			}

		    _Refresh = false;
		}

        /// <summary>
        /// Returns true when the type appears anywhere in AllowedTransformations.
        /// </summary>
        private bool IsTransformTypeAllowed(MetaObjectTransformType type)
        {
            if (Array.IndexOf(this.AllowedTransformations, type) >= 0) return true;
            else return false;
        }

		/// <summary>
		/// radioButtonRoute gets the flatten-by-rules text, matching labelFlattenBased beside it;
		/// labelRouteBased sits beside radioButtonRouteMultiple, whose text is not assigned here
		/// and so stays as set in InitializeComponent.
		/// </summary>
		protected override void LocalizeStrings()
		{
            base.LocalizeStrings();

            radioButtonMerge.Text = Selmerel.Localization.Localizable.Controls.MergeWithItemCount;
			radioButtonRoute.Text = Selmerel.Localization.Localizable.Controls.FlattenBasedOnRules;
			radioButtonHide.Text = Selmerel.Localization.Localizable.Controls.Hide;
            radioButtonFlatten.Text = Selmerel.Localization.Localizable.Controls.FlattenWithItemCount;
			radioButtonShow.Text = Selmerel.Localization.Localizable.Controls.Show;
			labelOptional.Text = Selmerel.Localization.Localizable.Controls.RuleToFilterOutItemsInTheCollection;
            labelRouteBased.Text = Selmerel.Localization.Localizable.Controls.Returnsallitemsinthecollectionmatchingtherule;
            labelFlattenBased.Text = Selmerel.Localization.Localizable.Controls.Retunsfirstiteminthecollectionmatchingtherule;
			labelExpression.Text = Selmerel.Localization.Localizable.Controls.FilterExpression;
            label1.Text = Selmerel.Localization.Localizable.Controls.SortBasedOnKeys;
			label2.Text = Selmerel.Localization.Localizable.Controls.RulesToFlattenTheCollection;
			metaFilterRouterControl1.ExpressionDescriptionNameLabel = Localizable.Controls.UserControlExpressionBuilderCustom_labelDescription_Text;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so the disposal left to this method is
			// the base class's.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.numericUpDownCount = new Selmerel.WindowsControls.SelmerelNumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelRouteBased = new System.Windows.Forms.Label();
            this.labelFlattenBased = new System.Windows.Forms.Label();
            this.radioButtonRouteMultiple = new System.Windows.Forms.RadioButton();
            this.numericUpDownCountMerge = new Selmerel.WindowsControls.SelmerelNumericUpDown();
            this.radioButtonMerge = new System.Windows.Forms.RadioButton();
            this.radioButtonRoute = new System.Windows.Forms.RadioButton();
            this.radioButtonHide = new System.Windows.Forms.RadioButton();
            this.radioButtonFlatten = new System.Windows.Forms.RadioButton();
            this.radioButtonShow = new System.Windows.Forms.RadioButton();
            this.panelExpression = new System.Windows.Forms.Panel();
            this.labelOptional = new System.Windows.Forms.Label();
            this.labelExpression = new System.Windows.Forms.Label();
            this.expressionBox1 = new Selmerel.WindowsControls.ExpressionBox();
            this.panelSortKeys = new System.Windows.Forms.Panel();
            this.sortKeysGrid1 = new Selmerel.TransferControls.SortKeysGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.panelName = new System.Windows.Forms.Panel();
            this.panelRouter = new System.Windows.Forms.Panel();
            this.metaFilterRouterControl1 = new Selmerel.TransferControls.MetaFilterRouterControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCount)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCountMerge)).BeginInit();
            this.panelExpression.SuspendLayout();
            this.panelSortKeys.SuspendLayout();
            this.panelName.SuspendLayout();
            this.panelRouter.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericUpDownCount
            // 
            this.numericUpDownCount.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownCount.Location = new System.Drawing.Point(208, 46);
            this.numericUpDownCount.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownCount.Name = "numericUpDownCount";
            this.numericUpDownCount.Size = new System.Drawing.Size(89, 22);
            this.numericUpDownCount.TabIndex = 2;
            this.numericUpDownCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.labelRouteBased);
            this.groupBox1.Controls.Add(this.labelFlattenBased);
            this.groupBox1.Controls.Add(this.radioButtonRouteMultiple);
            this.groupBox1.Controls.Add(this.numericUpDownCountMerge);
            this.groupBox1.Controls.Add(this.radioButtonMerge);
            this.groupBox1.Controls.Add(this.radioButtonRoute);
            this.groupBox1.Controls.Add(this.radioButtonHide);
            this.groupBox1.Controls.Add(this.radioButtonFlatten);
            this.groupBox1.Controls.Add(this.radioButtonShow);
            this.groupBox1.Controls.Add(this.numericUpDownCount);
            this.groupBox1.Location = new System.Drawing.Point(15, 4);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(11, 10, 11, 10);
            this.groupBox1.Size = new System.Drawing.Size(1112, 197);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // labelRouteBased
            // 
            this.labelRouteBased.AutoEllipsis = true;
            this.labelRouteBased.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            this.labelRouteBased.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelRouteBased.Location = new System.Drawing.Point(201, 110);
            this.labelRouteBased.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRouteBased.Name = "labelRouteBased";
            this.labelRouteBased.Size = new System.Drawing.Size(360, 16);
            this.labelRouteBased.TabIndex = 11;
            this.labelRouteBased.Text = "(Returns all items in the collection matching the rule)";
            // 
            // labelFlattenBased
            // 
            this.labelFlattenBased.AutoEllipsis = true;
            this.labelFlattenBased.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            this.labelFlattenBased.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelFlattenBased.Location = new System.Drawing.Point(201, 84);
            this.labelFlattenBased.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFlattenBased.Name = "labelFlattenBased";
            this.labelFlattenBased.Size = new System.Drawing.Size(360, 16);
            this.labelFlattenBased.TabIndex = 10;
            this.labelFlattenBased.Text = "(Retuns first item in the collection matching the rule)";
            // 
            // radioButtonRouteMultiple
            // 
            this.radioButtonRouteMultiple.AutoEllipsis = true;
            this.radioButtonRouteMultiple.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonRouteMultiple.Location = new System.Drawing.Point(15, 107);
            this.radioButtonRouteMultiple.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonRouteMultiple.Name = "radioButtonRouteMultiple";
            this.radioButtonRouteMultiple.Size = new System.Drawing.Size(179, 21);
            this.radioButtonRouteMultiple.TabIndex = 7;
            this.radioButtonRouteMultiple.TabStop = true;
            this.radioButtonRouteMultiple.Text = "Route Based On Rules";
            this.radioButtonRouteMultiple.UseVisualStyleBackColor = false;
            // 
            // numericUpDownCountMerge
            // 
            this.numericUpDownCountMerge.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownCountMerge.Location = new System.Drawing.Point(208, 140);
            this.numericUpDownCountMerge.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownCountMerge.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownCountMerge.Name = "numericUpDownCountMerge";
            this.numericUpDownCountMerge.Size = new System.Drawing.Size(89, 22);
            this.numericUpDownCountMerge.TabIndex = 6;
            this.numericUpDownCountMerge.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // radioButtonMerge
            // 
            this.radioButtonMerge.AutoEllipsis = true;
            this.radioButtonMerge.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonMerge.Location = new System.Drawing.Point(15, 140);
            this.radioButtonMerge.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonMerge.Name = "radioButtonMerge";
            this.radioButtonMerge.Size = new System.Drawing.Size(192, 25);
            this.radioButtonMerge.TabIndex = 4;
            this.radioButtonMerge.TabStop = true;
            this.radioButtonMerge.Text = "Merge With Item Count:";
            this.radioButtonMerge.UseVisualStyleBackColor = false;
            // 
            // radioButtonRoute
            // 
            this.radioButtonRoute.AutoEllipsis = true;
            this.radioButtonRoute.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonRoute.Location = new System.Drawing.Point(15, 75);
            this.radioButtonRoute.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonRoute.Name = "radioButtonRoute";
            this.radioButtonRoute.Size = new System.Drawing.Size(192, 25);
            this.radioButtonRoute.TabIndex = 3;
            this.radioButtonRoute.TabStop = true;
            this.radioButtonRoute.Text = "Flatten Based On Rules";
            this.radioButtonRoute.UseVisualStyleBackColor = false;
            // 
            // radioButtonHide
            // 
            this.radioButtonHide.AutoEllipsis = true;
            this.radioButtonHide.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonHide.Location = new System.Drawing.Point(15, 170);
            this.radioButtonHide.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonHide.Name = "radioButtonHide";
            this.radioButtonHide.Size = new System.Drawing.Size(192, 25);
            this.radioButtonHide.TabIndex = 5;
            this.radioButtonHide.TabStop = true;
            this.radioButtonHide.Text = "Hide";
            this.radioButtonHide.UseVisualStyleBackColor = false;
            // 
            // radioButtonFlatten
            // 
            this.radioButtonFlatten.AutoEllipsis = true;
            this.radioButtonFlatten.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonFlatten.Location = new System.Drawing.Point(15, 46);
            this.radioButtonFlatten.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonFlatten.Name = "radioButtonFlatten";
            this.radioButtonFlatten.Size = new System.Drawing.Size(192, 25);
            this.radioButtonFlatten.TabIndex = 1;
            this.radioButtonFlatten.TabStop = true;
            this.radioButtonFlatten.Text = "Flatten With Item Count:";
            this.radioButtonFlatten.UseVisualStyleBackColor = false;
            // 
            // radioButtonShow
            // 
            this.radioButtonShow.AutoEllipsis = true;
            this.radioButtonShow.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonShow.Location = new System.Drawing.Point(15, 16);
            this.radioButtonShow.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonShow.Name = "radioButtonShow";
            this.radioButtonShow.Size = new System.Drawing.Size(79, 25);
            this.radioButtonShow.TabIndex = 0;
            this.radioButtonShow.TabStop = true;
            this.radioButtonShow.Text = "Show";
            this.radioButtonShow.UseVisualStyleBackColor = false;
            // 
            // panelExpression
            // 
            this.panelExpression.BackColor = System.Drawing.SystemColors.Window;
            this.panelExpression.Controls.Add(this.labelOptional);
            this.panelExpression.Controls.Add(this.labelExpression);
            this.panelExpression.Controls.Add(this.expressionBox1);
            this.panelExpression.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelExpression.Location = new System.Drawing.Point(0, 210);
            this.panelExpression.Margin = new System.Windows.Forms.Padding(4);
            this.panelExpression.Name = "panelExpression";
            this.panelExpression.Padding = new System.Windows.Forms.Padding(11, 10, 11, 0);
            this.panelExpression.Size = new System.Drawing.Size(1142, 113);
            this.panelExpression.TabIndex = 10;
            // 
            // labelOptional
            // 
            this.labelOptional.AutoEllipsis = true;
            this.labelOptional.BackColor = System.Drawing.SystemColors.Window;
            this.labelOptional.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOptional.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelOptional.Location = new System.Drawing.Point(159, 15);
            this.labelOptional.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOptional.Name = "labelOptional";
            this.labelOptional.Size = new System.Drawing.Size(392, 16);
            this.labelOptional.TabIndex = 3;
            this.labelOptional.Text = "(Rule to filter out items in the collection)";
            // 
            // labelExpression
            // 
            this.labelExpression.AutoEllipsis = true;
            this.labelExpression.BackColor = System.Drawing.SystemColors.Window;
            this.labelExpression.Location = new System.Drawing.Point(15, 15);
            this.labelExpression.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelExpression.Name = "labelExpression";
            this.labelExpression.Size = new System.Drawing.Size(136, 16);
            this.labelExpression.TabIndex = 1;
            this.labelExpression.Text = "Calculation Formula:";
            // 
            // expressionBox1
            // 
            this.expressionBox1.AllowEmptyExpression = false;
            this.expressionBox1.AllowSkinning = true;
            this.expressionBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.expressionBox1.ApplyControlFormatting = false;
            this.expressionBox1.AutoScroll = true;
            this.expressionBox1.BackColor = System.Drawing.SystemColors.Window;
            this.expressionBox1.IncludeAggregateFunctions = false;
            this.expressionBox1.IsBoolean = true;
            this.expressionBox1.Location = new System.Drawing.Point(15, 34);
            this.expressionBox1.Margin = new System.Windows.Forms.Padding(5);
            this.expressionBox1.MultiLine = true;
            this.expressionBox1.Name = "expressionBox1";
            this.expressionBox1.ReturnType = null;
            this.expressionBox1.ShowChildNodes = true;
            this.expressionBox1.Size = new System.Drawing.Size(1112, 73);
            this.expressionBox1.TabIndex = 0;
            // 
            // panelSortKeys
            // 
            this.panelSortKeys.BackColor = System.Drawing.SystemColors.Window;
            this.panelSortKeys.Controls.Add(this.sortKeysGrid1);
            this.panelSortKeys.Controls.Add(this.label1);
            this.panelSortKeys.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSortKeys.Location = new System.Drawing.Point(0, 323);
            this.panelSortKeys.Margin = new System.Windows.Forms.Padding(4);
            this.panelSortKeys.Name = "panelSortKeys";
            this.panelSortKeys.Padding = new System.Windows.Forms.Padding(11, 10, 11, 10);
            this.panelSortKeys.Size = new System.Drawing.Size(1142, 132);
            this.panelSortKeys.TabIndex = 11;
            // 
            // sortKeysGrid1
            // 
            this.sortKeysGrid1.AllowSkinning = true;
            this.sortKeysGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sortKeysGrid1.ApplyControlFormatting = false;
            this.sortKeysGrid1.AutoScroll = true;
            this.sortKeysGrid1.BackColor = System.Drawing.SystemColors.Window;
            this.sortKeysGrid1.DesignerContext = null;
            this.sortKeysGrid1.Location = new System.Drawing.Point(15, 26);
            this.sortKeysGrid1.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.sortKeysGrid1.Meta = null;
            this.sortKeysGrid1.Name = "sortKeysGrid1";
            this.sortKeysGrid1.Size = new System.Drawing.Size(1112, 100);
            this.sortKeysGrid1.SortKeys = null;
            this.sortKeysGrid1.TabIndex = 2;
            this.sortKeysGrid1.Title = null;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(15, 6);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Sort Based On Keys";
            // 
            // panelName
            // 
            this.panelName.BackColor = System.Drawing.SystemColors.Window;
            this.panelName.Controls.Add(this.groupBox1);
            this.panelName.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelName.Location = new System.Drawing.Point(0, 0);
            this.panelName.Margin = new System.Windows.Forms.Padding(4);
            this.panelName.Name = "panelName";
            this.panelName.Size = new System.Drawing.Size(1142, 210);
            this.panelName.TabIndex = 12;
            // 
            // panelRouter
            // 
            this.panelRouter.AutoScroll = true;
            this.panelRouter.BackColor = System.Drawing.SystemColors.Window;
            this.panelRouter.Controls.Add(this.metaFilterRouterControl1);
            this.panelRouter.Controls.Add(this.panel1);
            this.panelRouter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRouter.Location = new System.Drawing.Point(0, 455);
            this.panelRouter.Margin = new System.Windows.Forms.Padding(4);
            this.panelRouter.Name = "panelRouter";
            this.panelRouter.Padding = new System.Windows.Forms.Padding(15, 10, 15, 10);
            this.panelRouter.Size = new System.Drawing.Size(1142, 508);
            this.panelRouter.TabIndex = 14;
            // 
            // metaFilterRouterControl1
            // 
            this.metaFilterRouterControl1.AllowSkinning = true;
            this.metaFilterRouterControl1.ApplyControlFormatting = false;
            this.metaFilterRouterControl1.AutoScroll = true;
            this.metaFilterRouterControl1.BackColor = System.Drawing.SystemColors.Window;
            this.metaFilterRouterControl1.DesignerContext = null;
            this.metaFilterRouterControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.metaFilterRouterControl1.ExpressionDescriptionNameLabel = "Description:";
            this.metaFilterRouterControl1.Location = new System.Drawing.Point(15, 42);
            this.metaFilterRouterControl1.Margin = new System.Windows.Forms.Padding(5);
            this.metaFilterRouterControl1.MetaFilterInterpreter = null;
            this.metaFilterRouterControl1.Name = "metaFilterRouterControl1";
            this.metaFilterRouterControl1.Size = new System.Drawing.Size(1112, 456);
            this.metaFilterRouterControl1.TabIndex = 0;
            this.metaFilterRouterControl1.Title = null;
            this.metaFilterRouterControl1.Transform = null;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(15, 10);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1112, 32);
            this.panel1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(-4, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(212, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "Rules To Flatten The Collection:";
            // 
            // MetaFilterObjectNodeTransformControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRouter);
            this.Controls.Add(this.panelSortKeys);
            this.Controls.Add(this.panelExpression);
            this.Controls.Add(this.panelName);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MetaFilterObjectNodeTransformControl";
            this.Size = new System.Drawing.Size(1142, 963);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCount)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCountMerge)).EndInit();
            this.panelExpression.ResumeLayout(false);
            this.panelSortKeys.ResumeLayout(false);
            this.panelName.ResumeLayout(false);
            this.panelRouter.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
