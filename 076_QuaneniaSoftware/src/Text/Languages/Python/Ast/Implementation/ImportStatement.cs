/*
 * Models a Python import statement as a node that holds a list of module names. ModuleNames
 * creates the list the first time it is read. HasModuleNames and child enumeration read the field
 * directly, so checking for names or walking the children never creates an empty list. Children
 * come out base-first, then each non-null name in list order.
 */
namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
    using System.Collections.Generic;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
    public class ImportStatement : Statement
    {
        private System.Collections.Generic.IList<BoundName> moduleNames;
        
        public override int Id
        {
            get { return 14032; }
        }
        
        public System.Collections.Generic.IList<BoundName> ModuleNames
        {
            get
            {
                // A node that never has names added keeps a null field. The other members treat
                // that the same as an empty list.
                if ((this.moduleNames == null))
                {
                    this.moduleNames = new System.Collections.Generic.List<BoundName>();
                }
                return this.moduleNames;
            }
        }
        
        /// <summary>
        /// True only when the list exists and holds at least one entry. A null entry still counts.
        /// </summary>
        public bool HasModuleNames
        {
            get
            {
                if (((this.moduleNames != null) 
                            && (0 < this.moduleNames.Count)))
                {
                    return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Null entries are skipped. For a list of [a, null, b], the walk yields a and then b after
        /// the base children.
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
            if ((this.moduleNames != null))
            {
                foreach (BoundName moduleName in this.moduleNames)
                {
                    if ((moduleName != null))
                    {
                        yield return moduleName;
                    }
                }
            }
        }
    }
}
