/*
 * Models a Python lambda as a node with a parameter list and one body expression. Parameters
 * creates the list on first read. HasParameters and child enumeration read the field directly, so
 * they never create it. Enumeration yields the base children, then each non-null parameter in
 * order, then the body. For lambda a, b: a + b, a walker sees a, then b, then the sum.
 */
namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
    using System.Collections.Generic;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
    public class LambdaExpression : Expression
    {
        private Expression childExpression;
        private System.Collections.Generic.IList<Parameter> parameters;
        
        public override int Id
        {
            get { return 14035; }
        }
        
        /// <summary>
        /// The body is yielded after all the parameters, even though its field is declared first.
        /// </summary>
        public Expression ChildExpression
        {
            get
            {
                return childExpression;
            }
            set
            {
                childExpression = value;
            }
        }
        
        /// <summary>
        /// Callers add parameters through this list. Reading it once is enough to make
        /// HasParameters follow its Count.
        /// </summary>
        public System.Collections.Generic.IList<Parameter> Parameters
        {
            get
            {
                if ((this.parameters == null))
                {
                    this.parameters = new System.Collections.Generic.List<Parameter>();
                }
                return this.parameters;
            }
        }
        
        /// <summary>
        /// True once the list holds at least one entry, null or not. A list that was never read, or
        /// is empty, gives false.
        /// </summary>
        public bool HasParameters
        {
            get
            {
                if (((this.parameters != null) 
                            && (0 < this.parameters.Count)))
                {
                    return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// The parameters come before the body here. Swapping these two blocks would change which
        /// child a tree walker sees first.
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
            if ((this.parameters != null))
            {
                foreach (Parameter parameter in this.parameters)
                {
                    if ((parameter != null))
                    {
                        yield return parameter;
                    }
                }
            }
            if ((this.childExpression != null))
            {
                yield return this.childExpression;
            }
        }
    }
}
