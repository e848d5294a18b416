using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using QuaneniaSoftware.Text.Lexing.Implementation;
 
namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	#region PythonLexicalStateId
	 
	/// <summary>Provides the list of state IDs.</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.1.602.0")]
	public class PythonLexicalStateId : LexicalStateIdProviderBase {
        
		#region Static Fields
		 
		/// <summary>Default</summary>
		[Description("Default")]
		public const int Default = 14000;
		#endregion
		
		#region Properties
		 
		/// <summary>Gets the minimum state ID value.</summary>
		public override int MinId { get { return PythonLexicalStateId.Default; } }
		 
		/// <summary>Gets the maximum state ID value.</summary>
		public override int MaxId { get { return PythonLexicalStateId.Default; } }
		
		#endregion
		
		#region Methods
		 
		/// <summary>Determines whether the specified type is contained by this static instance.</summary>
		public override bool ContainsId(int id) => (id >= this.MinId && id <= this.MaxId);
		
		private static FieldInfo[] GetConstFields() => typeof(PythonLexicalStateId)
				.GetFields(BindingFlags.Static | BindingFlags.Public);
		
		/// <summary>Gets the description of the state ID.</summary>
		/// <param name="id">The ID of the state to get the description for.</param>
		public override string GetDescription(int id) {
			foreach (var field in GetConstFields()) {
				if (id.Equals(field.GetValue(null))) {					
					var attribute = field
							.GetCustomAttributes(typeof(DescriptionAttribute), false)
							.FirstOrDefault();
					return (attribute is null) ? field.Name : ((DescriptionAttribute)attribute).Description;
				}
			}
			
			return null;
		}
		
		/// <summary>Gets the key that can be used for persistence.</summary>
		/// <param name="id">The state ID of key to get.</param>
		public override string GetKey(int id) {
			foreach (var field in GetConstFields()) {
				if (id.Equals(field.GetValue(null)))
					return field.Name;
			}
			
			return null;
		}
		
		#endregion
		
	}
	 
	#endregion
	
}
