/*
 * Serializable records of diagram visuals. The base record adds an Id to NamedBase, and the shape
 * record adds a bounding rectangle. Bounds is excluded from XML and is written and read through
 * the X, Y, Width and Height attributes, which access its fields directly.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    [Serializable]
    public class VisualInfoBase : NamedBase
    {
        public long Id { get; set; }
    }

    [Serializable]
    public class VisualInfoShapeBase : VisualInfoBase
    {
        /// <summary>
        /// A public field is used because RectangleF is a struct: the properties below can change
        /// its members in place, whereas through a property each access would return a copy.
        /// </summary>
        [XmlIgnore]
        public RectangleF Bounds;

        public VisualInfoShapeBase()
        {
        }

        /// <summary>
        /// This constructor leaves Name unset, and the name constructor leaves Id at 0.
        /// </summary>
        public VisualInfoShapeBase(long id, RectangleF bounds)
        {
            Id = id;
            Bounds = bounds;
        }

        public VisualInfoShapeBase(string name, RectangleF bounds)
        {
            Name = name;
            Bounds = bounds;
        }
        
        [XmlAttribute]
        public float X
        {
            get { return Bounds.X; }
            set { Bounds.X = value; }
        }

        [XmlAttribute]
        public float Y
        {
            get { return Bounds.Y; }
            set { Bounds.Y = value; }
        }

        [XmlAttribute]
        public float Width
        {
            get { return Bounds.Width; }
            set { Bounds.Width = value; }
        }

        [XmlAttribute]
        public float Height
        {
            get { return Bounds.Height; }
            set { Bounds.Height = value; }
        }
    }
}
