/*
 * Object model for the XML of an SDK-style .NET project file, read and written with XmlSerializer.
 * The root keeps its Sdk attribute plus repeated PropertyGroup and ItemGroup elements in document
 * order. Property groups expose known settings as child elements and can fill missing ones from
 * another group. Item groups hold typed items, and each item's XML element name picks its class.
 */
using System.Xml.Serialization;
using Selmerel.Core.AI.Tools;

namespace Selmerel.Core.VSProject
{
    public class Project
    {
        [XmlAttribute]
        public string Sdk { get; set; }

        /// <summary>
        /// XmlElement on a list writes each entry as a sibling element with no wrapper, which
        /// matches the flat layout of project files.
        /// </summary>
        [XmlElement(typeof(PropertyGroup))]
        public List<PropertyGroup> PropertyGroup = new List<PropertyGroup>();

        [XmlElement(typeof(ItemGroup))]
        public List<ItemGroup> ItemGroup = new List<ItemGroup>();
    }

    /// <summary>
    /// Condition and Label are XML attributes shared by both group kinds. XmlInclude registers the
    /// two derived types with the serializer.
    /// </summary>
    [XmlInclude(typeof(PropertyGroup))]
    [XmlInclude(typeof(ItemGroup))]
    public class GroupBase
    {
        [XmlAttribute]
        public string Condition { get; set; }

        [XmlAttribute]
        public string Label { get; set; }
    }
    
    public class PropertyGroup: GroupBase
    {
        public string AssemblyOriginatorKeyFile;
        public string DefineConstants;
        public string DelaySign;
        public string DisableImplicitAssetTargetFallback;
        public string GenerateAssemblyInfo;
        public string Optimize;
        public string ResolveAssemblyWarnOrErrorOnTargetArchitectureMismatch;
        public string SccAuxPath;
        public string SccLocalPath;
        public string SccProjectName;
        public string SccProvider;
        public string SignAssembly;
        public string TargetFrameworks;

        /// <summary>
        /// Copies each of the thirteen settings from the other group only where this group's value
        /// is null, so the first non-null value wins. For example, if this group lacks Optimize and
        /// the other has "true", Optimize becomes "true", but an existing "false" stays. An empty
        /// element reads as "" and counts as set.
        /// </summary>
        public void Consolidate(PropertyGroup group)
        {
            if (TargetFrameworks == null)
                TargetFrameworks = group.TargetFrameworks;

            if (DefineConstants == null)
                DefineConstants = group.DefineConstants;

            if (Optimize == null)
                Optimize = group.Optimize;

            if (SignAssembly == null)
                SignAssembly = group.SignAssembly;

            if (DisableImplicitAssetTargetFallback == null)
                DisableImplicitAssetTargetFallback = group.DisableImplicitAssetTargetFallback;

            if (ResolveAssemblyWarnOrErrorOnTargetArchitectureMismatch == null)
                ResolveAssemblyWarnOrErrorOnTargetArchitectureMismatch = group.ResolveAssemblyWarnOrErrorOnTargetArchitectureMismatch;

            if (GenerateAssemblyInfo == null)
                GenerateAssemblyInfo = group.GenerateAssemblyInfo;

            if (DelaySign == null)
                DelaySign = group.DelaySign;

            if (AssemblyOriginatorKeyFile == null)
                AssemblyOriginatorKeyFile = group.AssemblyOriginatorKeyFile;

            if (SccProjectName == null)
                SccProjectName = group.SccProjectName;

            if (SccProvider == null)
                SccProvider = group.SccProvider;

            if (SccAuxPath == null)
                SccAuxPath = group.SccAuxPath;

            if (SccLocalPath == null)
                SccLocalPath = group.SccLocalPath;
        }
    }

    public class ItemGroup : GroupBase
    {
        /// <summary>
        /// Each XmlElement maps an element named after a class to that subclass, so a Compile child
        /// element becomes a Compile item. Elements not listed here are not read into Items. The
        /// list has no setter, so the serializer fills the existing instance.
        /// </summary>
        [XmlElement(typeof(Content))]
        [XmlElement(typeof(PackageReference))]
        [XmlElement(typeof(Folder))]
        [XmlElement(typeof(DotNetCliToolReference))]
        [XmlElement(typeof(Reference))]
        [XmlElement(typeof(ProjectReference))]
        [XmlElement(typeof(Compile))]
        [XmlElement(typeof(EmbeddedResource))]
        [XmlElement(typeof(None))]
        [XmlElement(typeof(Service))]
        public List<GroupItem> Items { get; } = new List<GroupItem>();
    }

    public class PackageReference : GroupItem
    {
        /// <summary>
        /// Read and written as a PrivateAssets child element, while Version is an attribute.
        /// </summary>
        [XmlElement("PrivateAssets")]
        public string PrivateAsset { get; set; }
        public string IncludeAssets { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }
    
    public class Content : GroupItem
    {
        public CopyActionType CopyToOutputDirectory { get; set; }
    }
    
    public class Folder: GroupItem
    {
    }
    
    public class DotNetCliToolReference: GroupItem
    {
        [XmlAttribute]
        public string Version { get; set; }
    }
    
    public class Reference: GroupItem
    {
        public string HintPath { get; set; }
    }
    
    public class ProjectReference: GroupItem
    {
    }
    
    public class Compile: GroupItem
    {
    }

    public class EmbeddedResource : GroupItem
    {
        public string SubType { get; set; }
    }

    public class None: GroupItem
    {
    }

    public class Service : GroupItem
    {
    }

    public class GroupItem
    {
        [XmlAttribute]
        public string Condition { get; set; }
        
        [XmlAttribute]
        public string Remove { get; set; }

        [XmlAttribute]
        public string Include { get; set; }

        [XmlAttribute]
        public string Exclude { get; set; }

        [XmlAttribute]
        public string Update { get; set; }

        /// <summary>
        /// Returns the first non-null of Include, Exclude, Remove and Update, and null when all
        /// four are null. For example, Remove="a.cs" with Update="b.cs" gives "a.cs". XmlIgnore
        /// keeps it out of the file, and ProjectProcessor sorts items by it.
        /// </summary>
        [XmlIgnore]
        public string Operation => Include ?? Exclude ?? Remove ?? Update;
    }
}
