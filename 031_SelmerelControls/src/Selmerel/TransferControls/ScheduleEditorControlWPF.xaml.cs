/*
 * Edits a named schedule. Assigning CurrentInstance pushes its schedule and description into the
 * controls, and edits flow back into that same instance. Schedule changes from the embedded
 * frequency control are copied to the model and announced again through InstanceChanged, while
 * description edits are written directly and raise no event.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System;
using System.Linq;

namespace Selmerel.TransferControls
{
    public partial class ScheduleEditorControlWPF : BaseDataFlowItemEditorControlWPF
	{
		#region Local Variables

		NamedSchedule _CurrentInstance;
		#endregion

		#region Public Properties

		public NamedSchedule CurrentInstance
		{
			get { return _CurrentInstance; }
			set
			{
				_CurrentInstance = value;
				// A null assignment clears the field but leaves the controls showing the previous
				// schedule.
				if (value != null)
				{
					RefreshView();
				}

			}
		}

		#endregion
		#region Constructor
		public ScheduleEditorControlWPF()
		{
            this.InitializeComponent();

			this.scheduleControlWithFrequency.InstanceChanged += ScheduleControlWithFrequency_InstanceChanged;
		}
		#endregion

			#region Public Events

		public event EventHandler<EventArgs> InstanceChanged;
		protected void RaiseInstanceChangedEvent()
		{
			if (this.InstanceChanged != null)
			{
				InstanceChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		#region event handlers

		private void ScheduleControlWithFrequency_InstanceChanged(object sender, EventArgs e)
		{
			// Relies on CurrentInstance having been set; the model is updated before listeners are
			// notified, so they see the new schedule.
			CurrentInstance.Schedule = this.scheduleControlWithFrequency.Schedule;
			this.RaiseInstanceChangedEvent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Refresh the view from the model.
		/// </summary>

		protected override void RefreshView()
		{
			// Guards the description handler while the text box is filled, so showing the model
			// does not write back into it.
			_ModifiedByRefresh = true;

			this.scheduleControlWithFrequency.Schedule = CurrentInstance.Schedule;

			textBoxDesc.Text = CurrentInstance.Description;
			_ModifiedByRefresh = false;
		}
		#endregion

		#region Overrides

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelName.Content = Selmerel.Localization.Localizable.Controls.EdiNodeMetaEditor_label3_Text;

		}
		#endregion

		#region control event handlers

		/// <summary>
		/// Copies the description text box into the current instance unless the change came from
		/// RefreshView.
		/// </summary>
		private void textBoxName_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			else
			{
				CurrentInstance.Description = textBoxDesc.Text;
			}
		}
		#endregion
	}
}
