using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Event arguments for all <see cref="CPObject" /> element events
	/// </summary>
	[Serializable]
	public class CPElementEventArgs : EventArgs
	{
		/// <summary>
		/// Set to true to cancel the event
		/// </summary>
		public bool Cancel;

		/// <summary>
		/// The index of the element involved in the event
		/// </summary>
		public int ElementIndex;

		/// <summary>
		/// If the event is <see cref="CPObject.OnValidationError" /> this property
		/// contains the description of the validation error
		/// </summary>
		public string ErrorMessage;

		/// <summary>
		/// The <see cref="CPObject" /> invovled in the event.
		/// </summary>
		public CPObject Instance;

		/// <summary>
		/// The ond element value
		/// </summary>
		public object PreviousValue;

		/// <summary>
		/// The value being set or that was set depending on the event
		/// </summary>
		public object Value;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="obj">Instance being changed</param>
		/// <param name="elementIndex">Element whose value is being changed or errored</param>
		/// <param name="val">New value being set</param>
		public CPElementEventArgs(CPObject obj, int elementIndex, object val)
		{
			// ErrorMessage and PreviousValue stay null here; the top object fills PreviousValue
			// afterwards for value-set events.
			Instance = obj;
			ElementIndex = elementIndex;
			Value = val;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="obj">Instance being changed</param>
		/// <param name="elementIndex">Element whose value is being changed or errored</param>
		public CPElementEventArgs(CPObject obj, int elementIndex)
		{
			// Used for getting, DB-value-set and flag events, where the value is not carried in
			// the arguments.
			Instance = obj;
			ElementIndex = elementIndex;
			Value = null;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="obj">Instance being changed</param>
		/// <param name="elementIndex">Element whose value is being changed or errored</param>
		/// <param name="errorMessage">The validation error description</param>
		public CPElementEventArgs(CPObject obj, int elementIndex, string errorMessage)
		{
			// Value stays null here, because only the message matters to validation-error
			// handlers.
			Instance = obj;
			ElementIndex = elementIndex;
			ErrorMessage = errorMessage;
		}
	}
}
