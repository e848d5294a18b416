using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using QuaneniaSoftware.Text.Lexing.Implementation;
 
namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	#region PythonTokenId
	 
	/// <summary>Provides the list of token IDs.</summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "21.1.2.0")]
	public class PythonTokenId : TokenIdProviderBase {
        
		#region Static Fields
		 
		/// <summary>Whitespace</summary>
		public const int Whitespace = 14000;

		/// <summary>LineTerminator</summary>
		public const int LineTerminator = 14001;

		/// <summary>LineContinuation</summary>
		public const int LineContinuation = 14002;

		/// <summary>OpenParenthesis</summary>
		public const int OpenParenthesis = 14003;

		/// <summary>CloseParenthesis</summary>
		public const int CloseParenthesis = 14004;

		/// <summary>OpenSquareBrace</summary>
		public const int OpenSquareBrace = 14005;

		/// <summary>CloseSquareBrace</summary>
		public const int CloseSquareBrace = 14006;

		/// <summary>OpenCurlyBrace</summary>
		public const int OpenCurlyBrace = 14007;

		/// <summary>CloseCurlyBrace</summary>
		public const int CloseCurlyBrace = 14008;

		/// <summary>Comma</summary>
		public const int Comma = 14009;

		/// <summary>Colon</summary>
		public const int Colon = 14010;

		/// <summary>Dot</summary>
		public const int Dot = 14011;

		/// <summary>SemiColon</summary>
		public const int SemiColon = 14012;

		/// <summary>ReverseQuote</summary>
		public const int ReverseQuote = 14013;

		/// <summary>RightArrow</summary>
		public const int RightArrow = 14014;

		/// <summary>CommentSingleLine</summary>
		public const int CommentSingleLine = 14015;

		/// <summary>OperatorAddition</summary>
		public const int OperatorAddition = 14016;

		/// <summary>OperatorSubtraction</summary>
		public const int OperatorSubtraction = 14017;

		/// <summary>OperatorMultiplication</summary>
		public const int OperatorMultiplication = 14018;

		/// <summary>OperatorMatrixMultiplication</summary>
		public const int OperatorMatrixMultiplication = 14019;

		/// <summary>OperatorPower</summary>
		public const int OperatorPower = 14020;

		/// <summary>OperatorDivision</summary>
		public const int OperatorDivision = 14021;

		/// <summary>OperatorFloorDivision</summary>
		public const int OperatorFloorDivision = 14022;

		/// <summary>OperatorModulus</summary>
		public const int OperatorModulus = 14023;

		/// <summary>OperatorLeftShift</summary>
		public const int OperatorLeftShift = 14024;

		/// <summary>OperatorRightShift</summary>
		public const int OperatorRightShift = 14025;

		/// <summary>OperatorBitwiseAnd</summary>
		public const int OperatorBitwiseAnd = 14026;

		/// <summary>OperatorBitwiseOr</summary>
		public const int OperatorBitwiseOr = 14027;

		/// <summary>OperatorExclusiveOr</summary>
		public const int OperatorExclusiveOr = 14028;

		/// <summary>OperatorOnesComplement</summary>
		public const int OperatorOnesComplement = 14029;

		/// <summary>OperatorLessThan</summary>
		public const int OperatorLessThan = 14030;

		/// <summary>OperatorGreaterThan</summary>
		public const int OperatorGreaterThan = 14031;

		/// <summary>OperatorLessThanOrEqual</summary>
		public const int OperatorLessThanOrEqual = 14032;

		/// <summary>OperatorGreaterThanOrEqual</summary>
		public const int OperatorGreaterThanOrEqual = 14033;

		/// <summary>OperatorEquality</summary>
		public const int OperatorEquality = 14034;

		/// <summary>OperatorInequality</summary>
		public const int OperatorInequality = 14035;

		/// <summary>OperatorAssignment</summary>
		public const int OperatorAssignment = 14036;

		/// <summary>OperatorAdditionAssignment</summary>
		public const int OperatorAdditionAssignment = 14037;

		/// <summary>OperatorSubtractionAssignment</summary>
		public const int OperatorSubtractionAssignment = 14038;

		/// <summary>OperatorMultiplicationAssignment</summary>
		public const int OperatorMultiplicationAssignment = 14039;

		/// <summary>OperatorMatrixMultiplicationAssignment</summary>
		public const int OperatorMatrixMultiplicationAssignment = 14040;

		/// <summary>OperatorPowerAssignment</summary>
		public const int OperatorPowerAssignment = 14041;

		/// <summary>OperatorDivisionAssignment</summary>
		public const int OperatorDivisionAssignment = 14042;

		/// <summary>OperatorFloorDivisionAssignment</summary>
		public const int OperatorFloorDivisionAssignment = 14043;

		/// <summary>OperatorModulusAssignment</summary>
		public const int OperatorModulusAssignment = 14044;

		/// <summary>OperatorBitwiseAndAssignment</summary>
		public const int OperatorBitwiseAndAssignment = 14045;

		/// <summary>OperatorBitwiseOrAssignment</summary>
		public const int OperatorBitwiseOrAssignment = 14046;

		/// <summary>OperatorExclusiveOrAssignment</summary>
		public const int OperatorExclusiveOrAssignment = 14047;

		/// <summary>OperatorLeftShiftAssignment</summary>
		public const int OperatorLeftShiftAssignment = 14048;

		/// <summary>OperatorRightShiftAssignment</summary>
		public const int OperatorRightShiftAssignment = 14049;

		/// <summary>OperatorWalrus</summary>
		public const int OperatorWalrus = 14050;

		/// <summary>LiteralBytes</summary>
		public const int LiteralBytes = 14051;

		/// <summary>LiteralBinaryInteger</summary>
		public const int LiteralBinaryInteger = 14052;

		/// <summary>LiteralDecimalInteger</summary>
		public const int LiteralDecimalInteger = 14053;

		/// <summary>LiteralDoubleQuoteString</summary>
		public const int LiteralDoubleQuoteString = 14054;

		/// <summary>LiteralDoubleQuoteLongString</summary>
		public const int LiteralDoubleQuoteLongString = 14055;

		/// <summary>LiteralHexadecimalInteger</summary>
		public const int LiteralHexadecimalInteger = 14056;

		/// <summary>LiteralImaginary</summary>
		public const int LiteralImaginary = 14057;

		/// <summary>LiteralOctalInteger</summary>
		public const int LiteralOctalInteger = 14058;

		/// <summary>LiteralReal</summary>
		public const int LiteralReal = 14059;

		/// <summary>LiteralSingleQuoteString</summary>
		public const int LiteralSingleQuoteString = 14060;

		/// <summary>LiteralSingleQuoteLongString</summary>
		public const int LiteralSingleQuoteLongString = 14061;

		/// <summary>Identifier</summary>
		public const int Identifier = 14062;

		/// <summary>SystemIdentifier</summary>
		public const int SystemIdentifier = 14063;

		/// <summary>and</summary>
		[Description("and")]
		public const int KeywordAnd = 14064;

		/// <summary>as</summary>
		[Description("as")]
		public const int KeywordAs = 14065;

		/// <summary>assert</summary>
		[Description("assert")]
		public const int KeywordAssert = 14066;

		/// <summary>async</summary>
		[Description("async")]
		public const int KeywordAsync = 14067;

		/// <summary>await</summary>
		[Description("await")]
		public const int KeywordAwait = 14068;

		/// <summary>break</summary>
		[Description("break")]
		public const int KeywordBreak = 14069;

		/// <summary>class</summary>
		[Description("class")]
		public const int KeywordClass = 14070;

		/// <summary>continue</summary>
		[Description("continue")]
		public const int KeywordContinue = 14071;

		/// <summary>def</summary>
		[Description("def")]
		public const int KeywordDef = 14072;

		/// <summary>del</summary>
		[Description("del")]
		public const int KeywordDel = 14073;

		/// <summary>elif</summary>
		[Description("elif")]
		public const int KeywordElIf = 14074;

		/// <summary>else</summary>
		[Description("else")]
		public const int KeywordElse = 14075;

		/// <summary>except</summary>
		[Description("except")]
		public const int KeywordExcept = 14076;

		/// <summary>False</summary>
		[Description("False")]
		public const int KeywordFalse = 14077;

		/// <summary>finally</summary>
		[Description("finally")]
		public const int KeywordFinally = 14078;

		/// <summary>for</summary>
		[Description("for")]
		public const int KeywordFor = 14079;

		/// <summary>from</summary>
		[Description("from")]
		public const int KeywordFrom = 14080;

		/// <summary>global</summary>
		[Description("global")]
		public const int KeywordGlobal = 14081;

		/// <summary>if</summary>
		[Description("if")]
		public const int KeywordIf = 14082;

		/// <summary>import</summary>
		[Description("import")]
		public const int KeywordImport = 14083;

		/// <summary>in</summary>
		[Description("in")]
		public const int KeywordIn = 14084;

		/// <summary>is</summary>
		[Description("is")]
		public const int KeywordIs = 14085;

		/// <summary>lambda</summary>
		[Description("lambda")]
		public const int KeywordLambda = 14086;

		/// <summary>nonlocal</summary>
		[Description("nonlocal")]
		public const int KeywordNonLocal = 14087;

		/// <summary>None</summary>
		[Description("None")]
		public const int KeywordNone = 14088;

		/// <summary>not</summary>
		[Description("not")]
		public const int KeywordNot = 14089;

		/// <summary>or</summary>
		[Description("or")]
		public const int KeywordOr = 14090;

		/// <summary>pass</summary>
		[Description("pass")]
		public const int KeywordPass = 14091;

		/// <summary>raise</summary>
		[Description("raise")]
		public const int KeywordRaise = 14092;

		/// <summary>return</summary>
		[Description("return")]
		public const int KeywordReturn = 14093;

		/// <summary>True</summary>
		[Description("True")]
		public const int KeywordTrue = 14094;

		/// <summary>try</summary>
		[Description("try")]
		public const int KeywordTry = 14095;

		/// <summary>while</summary>
		[Description("while")]
		public const int KeywordWhile = 14096;

		/// <summary>with</summary>
		[Description("with")]
		public const int KeywordWith = 14097;

		/// <summary>yield</summary>
		[Description("yield")]
		public const int KeywordYield = 14098;

		/// <summary>Indent</summary>
		public const int Indent = 14099;

		/// <summary>Dedent</summary>
		public const int Dedent = 14100;
		#endregion
		
		#region Properties
		 
		/// <summary>Gets the minimum token ID value.</summary>
		public override int MinId { get { return PythonTokenId.Whitespace; } }
		 
		/// <summary>Gets the maximum token ID value.</summary>
		public override int MaxId { get { return PythonTokenId.Dedent; } }
		
		#endregion
		
		#region Methods
		 
		/// <summary>Determines whether the specified type is contained by this static instance.</summary>
		public override bool ContainsId(int id) => (id >= this.MinId && id <= this.MaxId);
		
		private static FieldInfo[] GetConstFields() => typeof(PythonTokenId)
				.GetFields(BindingFlags.Static | BindingFlags.Public);
		
		/// <summary>Gets the description of the token ID.</summary>
		/// <param name="id">The ID of the token to get the description for.</param>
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
		/// <param name="id">The token ID of key to get.</param>
		public override string GetKey(int id) {
			foreach (var field in GetConstFields()) {
				if (id.Equals(field.GetValue(null)))
					return field.Name;
			}
			
			return null;
		}
		#endregion

		#region Static Methods
		 
		/// <summary>Determines if the specified ID is part of the Comment classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the Comment classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsCommentClassificationType(int id) {
			return (
				id == PythonTokenId.CommentSingleLine
			);
		}
		
		/// <summary>Determines if the specified ID is part of the Identifier classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the Identifier classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsIdentifierClassificationType(int id) {
			return (
				id == PythonTokenId.Identifier
			);
		}
		
		/// <summary>Determines if the specified ID is part of the Keyword classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the Keyword classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsKeywordClassificationType(int id) {
			return (
				(id >= PythonTokenId.KeywordAnd) && (id <= PythonTokenId.KeywordYield)
			);
		}
		
		/// <summary>Determines if the specified ID is part of the Number classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the Number classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsNumberClassificationType(int id) {
			return (
				(id >= PythonTokenId.LiteralBinaryInteger) && (id <= PythonTokenId.LiteralDecimalInteger) || 
				(id >= PythonTokenId.LiteralHexadecimalInteger) && (id <= PythonTokenId.LiteralReal)
			);
		}
		
		/// <summary>Determines if the specified ID is part of the Operator classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the Operator classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsOperatorClassificationType(int id) {
			return (
				(id >= PythonTokenId.OperatorAddition) && (id <= PythonTokenId.OperatorWalrus)
			);
		}
		
		/// <summary>Determines if the specified ID is part of the Punctuation classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the Punctuation classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsPunctuationClassificationType(int id) {
			return (
				id == PythonTokenId.Colon || 
				id == PythonTokenId.Comma || 
				id == PythonTokenId.Dot || 
				id == PythonTokenId.ReverseQuote || 
				id == PythonTokenId.SemiColon
			);
		}
		
		/// <summary>Determines if the specified ID is part of the PythonSystemIdentifier classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the PythonSystemIdentifier classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsPythonSystemIdentifierClassificationType(int id) {
			return (
				id == PythonTokenId.SystemIdentifier
			);
		}
		
		/// <summary>Determines if the specified ID is part of the String classification type.</summary>
		/// <remarks>Returns <c>true</c> if the token ID is part of the String classification type; otherwise, <c>false</c>.</remarks>
		/// <param name="id">The ID to test.</param>
		public static bool IsStringClassificationType(int id) {
			return (
				id == PythonTokenId.LiteralBytes || 
				(id >= PythonTokenId.LiteralDoubleQuoteString) && (id <= PythonTokenId.LiteralDoubleQuoteLongString) || 
				(id >= PythonTokenId.LiteralSingleQuoteString) && (id <= PythonTokenId.LiteralSingleQuoteLongString)
			);
		}
 
		#endregion 
	}

	#endregion
	
}
