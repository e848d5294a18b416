using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation;

/// <summary>
/// Provides the classification types for the Python language.
/// </summary>
/// <remarks>This type is generated.  Any changes made to this file will be lost if it is regenerated.</remarks>
[GeneratedCode("LanguageDesigner", "14.1.602.0")]
public class PythonClassificationTypeProvider: IPythonClassificationTypeProvider {

	// Fields
	private BuiltInClassificationTypeProvider builtInClassificationTypeProvider;
	private IClassificationType pythonSystemIdentifierClassificationType;
	private readonly IHighlightingStyleRegistry registry;

	/// <summary>
	/// Initializes a new instance of the <see cref="PythonClassificationTypeProvider"/> class.
	/// </summary>
	public PythonClassificationTypeProvider()
		: this(null) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PythonClassificationTypeProvider"/> class.
	/// </summary>
	/// <param name="targetRegistry">
	/// The <see cref="IHighlightingStyleRegistry"/> to target with classification types provided
	///			by the language service.
	/// </param>
	public PythonClassificationTypeProvider(IHighlightingStyleRegistry targetRegistry) {
		this.registry = targetRegistry ?? AmbientHighlightingStyleRegistry.Instance;
		this.builtInClassificationTypeProvider = new BuiltInClassificationTypeProvider(this.Registry);
	}

	/// <summary>
	/// Registers and/or returns a <see cref="IClassificationType"/> for the specified parameters.
	/// </summary>
	/// <param name="key">The identifier of the classification type to return or create.</param>
	/// <param name="category">The category of the classification type to return or create.</param>
	/// <param name="lightForeColor">The light emphasis foreground color to use if a new classification type needs to be created.</param>
	/// <param name="darkForeColor">The dark emphasis foreground color to use if a new classification type needs to be created.</param>
	/// <returns>The <see cref="IClassificationType"/> to use.</returns>
	private IClassificationType CreateOrGetClassificationTypeFromRegistry(string key, string category,
			Color? lightForeColor, Color? darkForeColor) {
		if (lightForeColor != null) {
			IHighlightingStyleColorPalette lightColorPalette = this.Registry.LightColorPalette ?? this.Registry.CurrentColorPalette;
			lightColorPalette?.SetForeground(key, lightForeColor);
		}
		if (darkForeColor != null) {
			this.Registry.DarkColorPalette?.SetForeground(key, darkForeColor);
		}
		var result = new ClassificationType(key, category);
		var style = new HighlightingStyle();
		this.Registry.Register(result, style);
		return result;
	}

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents comments.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType Comment {
		get { return this.builtInClassificationTypeProvider.Comment; }
	}

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents identifiers.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType Identifier {
		get { return this.builtInClassificationTypeProvider.Identifier; }
	}

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents keywords.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType Keyword {
		get { return this.builtInClassificationTypeProvider.Keyword; }
	}

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents numbers.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType Number {
		get { return this.builtInClassificationTypeProvider.Number; }
	}

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents operators.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType Operator {
		get { return this.builtInClassificationTypeProvider.Operator; }
	}

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents punctuation.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType Punctuation {
		get { return this.builtInClassificationTypeProvider.Punctuation; }
	}

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents Python system identifiers.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType PythonSystemIdentifier => this.pythonSystemIdentifierClassificationType
		?? (this.pythonSystemIdentifierClassificationType = this.Registry.GetClassificationType("PythonSystemIdentifier")
			?? this.CreateOrGetClassificationTypeFromRegistry("PythonSystemIdentifier", "Python System Identifier",
				UIColor.FromWebColor("#FF2B91AF"), UIColor.FromWebColor("#FF4EC9B0")));

	/// <summary>
	/// Gets a <see cref="IClassificationType"/> that represents strings.
	/// </summary>
	/// <value>A <see cref="IClassificationType"/>.</value>
	public IClassificationType String {
		get { return this.builtInClassificationTypeProvider.String; }
	}

	/// <summary>
	/// Gets the target <see cref="IHighlightingStyleRegistry"/> for which classification types are provided.
	/// </summary>
	/// <value>
	/// The <see cref="IHighlightingStyleRegistry"/> to target with classification types provided
	///			by the language service.
	/// </value>
	public IHighlightingStyleRegistry Registry {
		get { return this.registry; }
	}
	
	/// <summary>
	/// Returns the resulting classification types after registering missing colors with the language service.
	/// </summary>
	/// <returns>
	/// The resulting classification types after registering missing colors with the language service.
	/// </returns>
	public IEnumerable<IClassificationType> RegisterAll() {
		return new[] { this.Comment, this.Identifier, this.Keyword, this.Number, this.Operator, this.Punctuation,
				this.PythonSystemIdentifier, this.String };
	}
}
