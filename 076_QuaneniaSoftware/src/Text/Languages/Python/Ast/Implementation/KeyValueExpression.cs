/*
 * Holds a key expression and a value expression in one node. Child enumeration yields the base
 * children, then the key, then the value, and drops whichever part is null.
 */
namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
    using System.Collections.Generic;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
    public class KeyValueExpression : Expression
    {
        private Expression keyExpression;
        private Expression valueExpression;
        
        /// <summary>
        /// Fixed node-kind constant, different from the other node classes here.
        /// </summary>
        public override int Id
        {
            get { return 14034; }
        }
        
        public Expression KeyExpression
        {
            get
            {
                return keyExpression;
            }
            set
            {
                keyExpression = value;
            }
        }
        
        public Expression ValueExpression
        {
            get
            {
                return valueExpression;
            }
            set
            {
                valueExpression = value;
            }
        }
        
        /// <summary>
        /// None of this body runs until enumeration starts. A KeyExpression set after the
        /// enumerator is obtained but before the first MoveNext is therefore still yielded. Key
        /// always precedes value when both are present.
        /// </summary>
        protected override global::System.Collections.Generic.IEnumerator<IAstNode> GetChildrenEnumerator()
        {
            global::System.Collections.Generic.IEnumerator<IAstNode> baseChildren = base.GetChildrenEnumerator();
            if ((baseChildren != null))
            {
                while (baseChildren.MoveNext())
                {
                    yield return baseChildren.Current;
                }
            }
            if ((this.keyExpression != null))
            {
                yield return this.keyExpression;
            }
            if ((this.valueExpression != null))
            {
                yield return this.valueExpression;
            }
        }
    }
}
