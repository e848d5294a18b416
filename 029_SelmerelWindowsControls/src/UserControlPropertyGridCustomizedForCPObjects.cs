/*
 * Shows CPTopObject instances in the property grid through a CPObjectCustomizedForPG wrapper,
 * built from this control's read-only and list settings. Any other object goes straight to the
 * base grid.
 */
using System.Collections;
using System.ComponentModel;
using Selmerel.Core;
using QuaneniaSoftware.Windows.Controls.Grids;
using Selmerel.WindowsControlsWPF;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;


namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Summary description for UserControlPropertyGridCustomized.
	/// </summary>
	public class UserControlPropertyGridCustomizedForCPObjects : PropertyGrid
	{
		private CPTopObject _businessObject;

	    public bool AllowEdit { get; set; } = true;

	    public UserControlPropertyGridCustomizedForCPObjects()
		{
		}

        public Hashtable ExcludeList { get; set; }

        public Hashtable ReadOnlyList { get; set; }



		[Category("Lorlavia")]
		public bool IsReadOnly { get; set; } = true;

	    [Category("Lorlavia")]
		public new object DataObject
		{
		    // The getter returns the unwrapped business object, not the wrapper given to the base
		    // grid.
		    get { return _businessObject ?? base.DataObject; }
		    set
			{
				if (value is CPTopObject businessObject)
				{
					_businessObject = businessObject;
					// IsReadOnly, ExcludeList and ReadOnlyList are read only at assignment, so
					// they must be set before DataObject, and later changes take effect only when
					// DataObject is set again.
					var cutomized = new CPObjectCustomizedForPG(_businessObject)
					                { IsReadOnly = IsReadOnly, ExcludeList = ExcludeList, ReadOnlyList = ReadOnlyList };
					base.DataObject = cutomized;
					return;
				}

				_businessObject = null;
				base.DataObject = value;
			}
		}


	}
}
