/*
 * Generates and compiles, at run time, a plain class whose shape mirrors an IMetaObject. Build
 * walks the metadata recursively and turns each object into a CodeDOM class declaration, collected
 * in one flat list. BuildType puts every declaration into the NetType namespace, compiles them in
 * memory with the C# code provider, and returns the class made for the root object. Compilation
 * errors surface as CPException.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Microsoft.CSharp;

namespace Selmerel.Core
{
    public static class NetTypeBuilder
    {
        private const string Namespace = "NetType";

        public static Type BuildType(IMetaObject meta)
        {
            var types = new List<CodeTypeDeclaration>();
            // Build adds the root declaration to the list before recursing, and the lookup below
            // uses its name. Example: meta Order with element Id and child Line yields Order, Line
            // and LineList, and NetType.Order is returned.
            var type = Build(meta, types);

            var compileUnit = new CodeCompileUnit();

            var netType = new CodeNamespace {Name = Namespace};
            compileUnit.Namespaces.Add(netType);

            foreach (var t in types)
            {
                netType.Types.Add(t);
            }

            var compiled = CompileAssembly(compileUnit);
            return compiled.CompiledAssembly.GetType($"{Namespace}.{type.Name}");
        }

        private static CompilerResults CompileAssembly(CodeCompileUnit compileUnit)
        {
            var codeProvider = new CSharpCodeProvider();
            var parameters = new CompilerParameters();
            parameters.GenerateInMemory = true;
            // The generated code may use types from the assembly holding CPObject and from the one
            // holding Stack<>.
            parameters.ReferencedAssemblies.Add(typeof(CPObject).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(Stack<>).Assembly.Location);
            var results = codeProvider.CompileAssemblyFromDom(parameters, compileUnit);
            if (results == null || results.Errors.HasErrors)
            {
                string error = string.Empty;
                // Only the first compiler error is reported; warnings and any other errors are dropped.
                foreach (CompilerError compilerError in results.Errors)
                {
                    if (!compilerError.IsWarning)
                    {
                        error = compilerError.ErrorText;
                        break;
                    }
                }
                throw new CPException(error);
            }
            return results;
        }

        public static CodeTypeDeclaration Build(IMetaObject meta, List<CodeTypeDeclaration> types)
        {
            var type = new CodeTypeDeclaration(meta.Name);
            type.Attributes = MemberAttributes.Public;
            var dec = type;

            // Every object, whether referenced or child, becomes its own top-level class in the
            // same namespace. Two metadata objects with the same Name therefore produce duplicate
            // classes, and compilation fails.
            types.Add(dec);

            foreach (IMetaElement element in meta.Elements)
            {
                AddElement(dec, element);
            }

            foreach (IMetaObject referenced in meta.Referenced)
            {
                AddReferenced(dec, referenced, types);
            }

            foreach (IMetaObject child in meta.Children)
            {
                AddCollection(dec, child, types);
            }

            return dec;
        }

        private static void AddElement(CodeTypeDeclaration type, IMetaElement element)
        {
            // Each element becomes a backing field named with a leading underscore plus a public
            // get/set property of the element's .NET type; element Id, for example, gives _Id and
            // Id.
            var field = new CodeMemberField(new CodeTypeReference(element.Type), "_" + element.Name);

            var property = new CodeMemberProperty();
            property.Name = element.Name;
            property.HasSet = true;
            property.HasGet = true;
            property.Attributes = MemberAttributes.Public;
            property.Type = new CodeTypeReference(element.Type);

            var field_ref = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), field.Name);
            property.SetStatements.Add(new CodeAssignStatement(field_ref, new CodeVariableReferenceExpression("value")));
            property.GetStatements.Add(new CodeMethodReturnStatement(field_ref));

            type.Members.Add(field);
            type.Members.Add(property);
        }

        private static void AddReferenced(CodeTypeDeclaration type, IMetaObject referenced,
            List<CodeTypeDeclaration> types)
        {
            // The referenced object's class is generated first, then linked by a field and a
            // property named after it.
            Build(referenced, types);

            var field = new CodeMemberField(new CodeTypeReference(referenced.Name), "_" + referenced.Name);

            var property = new CodeMemberProperty();
            property.Name = referenced.Name;
            property.Type = new CodeTypeReference(referenced.Name);
            property.HasGet = true;
            property.HasSet = true;

            var field_ref = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), field.Name);
            property.SetStatements.Add(new CodeAssignStatement(field_ref, new CodeVariableReferenceExpression("value")));
            property.GetStatements.Add(new CodeMethodReturnStatement(field_ref));

            type.Members.Add(field);
            type.Members.Add(property);
        }

        private static void AddCollection(CodeTypeDeclaration type, IMetaObject child, List<CodeTypeDeclaration> types)
        {
            Build(child, types);

            var collection_name = child.Name + "List";
            var dec = new CodeTypeDeclaration(collection_name);
            // Children are held in a generated class deriving from List of the child class, e.g.
            // LineList for child Line.
            dec.BaseTypes.Add(new CodeTypeReference("System.Collections.Generic.List", new CodeTypeReference(child.Name)));
            types.Add(dec);

            // The field has the same name as its list class and starts with an empty instance, so
            // a newly created object already has an empty collection.
            var field = new CodeMemberField(new CodeTypeReference(collection_name), dec.Name);
            field.InitExpression = (new CodeObjectCreateExpression(new CodeTypeReference(collection_name)));

            type.Members.Add(field);
        }
    }
}
