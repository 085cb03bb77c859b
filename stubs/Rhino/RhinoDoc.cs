// Stand-in for the CAD host's API: an in-memory document with its object and group tables.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
    public class RhinoDoc
    {
        private static RhinoDoc activeDoc;

        private RhinoDoc()
        {
            Objects = new ObjectTable(this);
            Groups = new GroupTable(this);
            ModelAbsoluteTolerance = 0.001;
            ModelAngleToleranceRadians = RhinoMath.ToRadians(1.0);
        }

        /// <summary>The document the code works on; a new empty one is made on first use.</summary>
        public static RhinoDoc ActiveDoc
        {
            get { return activeDoc ?? (activeDoc = new RhinoDoc()); }
            set { activeDoc = value; }
        }

        /// <summary>A new empty document that is not shown; no template is read here.</summary>
        public static RhinoDoc CreateHeadless(string modelTemplateFileName)
        {
            return new RhinoDoc();
        }

        public ObjectTable Objects { get; }

        public GroupTable Groups { get; }

        public double ModelAbsoluteTolerance { get; set; }

        public double ModelAngleToleranceRadians { get; set; }
    }
}

namespace Rhino.DocObjects
{
    public enum ObjectType : uint
    {
        None = 0,
        Point = 1,
        PointSet = 2,
        Curve = 4,
        Surface = 8,
        Brep = 0x10,
        Mesh = 0x20,
        Light = 0x100,
        Annotation = 0x200,
        InstanceDefinition = 0x800,
        InstanceReference = 0x1000,
        TextDot = 0x2000,
        Hatch = 0x10000,
        Extrusion = 0x40000000,
    }

    public class ObjectAttributes
    {
        private readonly List<int> groups = new List<int>();

        public Color ObjectColor { get; set; } = Color.Black;

        public int GroupCount { get { return groups.Count; } }

        public int[] GetGroupList()
        {
            return groups.ToArray();
        }

        /// <summary>A negative index names no group and is ignored.</summary>
        public void AddToGroup(int groupIndex)
        {
            if (groupIndex >= 0 && !groups.Contains(groupIndex))
                groups.Add(groupIndex);
        }

        public ObjectAttributes Duplicate()
        {
            var copy = new ObjectAttributes { ObjectColor = ObjectColor };
            copy.groups.AddRange(groups);
            return copy;
        }
    }

    public class RhinoObject
    {
        internal RhinoObject(Guid id, GeometryBase geometry, ObjectAttributes attributes)
        {
            Id = id;
            Geometry = geometry;
            Attributes = attributes;
        }

        public Guid Id { get; }

        public GeometryBase Geometry { get; internal set; }

        public ObjectAttributes Attributes { get; internal set; }

        public ObjectType ObjectType { get { return Geometry.ObjectType; } }

        public int GroupCount { get { return Attributes.GroupCount; } }

        internal bool Selected { get; set; }

        /// <summary>Surfaces, polysurfaces, extrusions and meshes can be meshed.</summary>
        public bool IsMeshable(MeshType meshType)
        {
            switch (ObjectType)
            {
                case ObjectType.Surface:
                case ObjectType.Brep:
                case ObjectType.Extrusion:
                case ObjectType.Mesh:
                    return true;
                default:
                    return false;
            }
        }
    }

    public class PointObject : RhinoObject
    {
        internal PointObject(Guid id, Geometry.Point geometry, ObjectAttributes attributes)
            : base(id, geometry, attributes)
        {
        }

        public Geometry.Point PointGeometry { get { return (Geometry.Point)Geometry; } }
    }

    public class ObjRef
    {
        private readonly Guid id;

        public ObjRef(Guid id)
        {
            this.id = id;
        }

        public Guid ObjectId { get { return id; } }

        public RhinoObject Object()
        {
            return RhinoDoc.ActiveDoc.Objects.Find(id);
        }

        public Curve Curve()
        {
            return Object()?.Geometry as Curve;
        }
    }
}

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly RhinoDoc doc;
        private readonly List<RhinoObject> objects = new List<RhinoObject>();

        internal ObjectTable(RhinoDoc doc)
        {
            this.doc = doc;
        }

        public int Count { get { return objects.Count; } }

        public Guid Add(GeometryBase geometry)
        {
            return Add(geometry, null);
        }

        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry == null)
                return Guid.Empty;
            var id = Guid.NewGuid();
            var attrs = attributes == null ? new ObjectAttributes() : attributes.Duplicate();
            var point = geometry as Geometry.Point;
            objects.Add(point != null ? new PointObject(id, point, attrs) : new RhinoObject(id, geometry, attrs));
            return id;
        }

        public RhinoObject Find(Guid objectId)
        {
            return objects.FirstOrDefault(o => o.Id == objectId);
        }

        public RhinoObject[] FindByGroup(int groupIndex)
        {
            return objects.Where(o => o.Attributes.GetGroupList().Contains(groupIndex)).ToArray();
        }

        /// <summary>Transforms a copy of the object, or the object itself when deleteOriginal is set,
        /// and returns the id of the transformed object (Guid.Empty when there is none).</summary>
        public Guid Transform(Guid objectId, Transform xform, bool deleteOriginal)
        {
            var source = Find(objectId);
            if (source == null)
                return Guid.Empty;
            var geometry = source.Geometry.Duplicate();
            if (!geometry.Transform(xform))
                return Guid.Empty;
            if (deleteOriginal)
            {
                source.Geometry = geometry;
                return source.Id;
            }
            return Add(geometry, source.Attributes);
        }

        public bool ModifyAttributes(ObjRef objref, ObjectAttributes newAttributes, bool quiet)
        {
            var target = objref == null ? null : Find(objref.ObjectId);
            if (target == null || newAttributes == null)
                return false;
            target.Attributes = newAttributes.Duplicate();
            return true;
        }

        public int Select(IEnumerable<Guid> objectIds)
        {
            int count = 0;
            foreach (var id in objectIds)
            {
                var target = Find(id);
                if (target != null)
                {
                    target.Selected = true;
                    count++;
                }
            }
            return count;
        }

        public int UnselectAll()
        {
            int count = objects.Count(o => o.Selected);
            foreach (var o in objects)
                o.Selected = false;
            return count;
        }

        /// <summary>
        /// In this stub, includeLights and includeGrips are ignored and every selected object is
        /// returned. The host leaves selected lights and grips out when these flags are false.
        /// </summary>
        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
        {
            return objects.Where(o => o.Selected).ToArray();
        }

        public IEnumerator<RhinoObject> GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GroupTable
    {
        private readonly RhinoDoc doc;
        private int count;

        internal GroupTable(RhinoDoc doc)
        {
            this.doc = doc;
        }

        public int Count { get { return count; } }

        /// <summary>Adds an empty group and returns its index.</summary>
        public int Add()
        {
            return count++;
        }

        public bool AddToGroup(int groupIndex, Guid objectId)
        {
            var target = doc.Objects.Find(objectId);
            if (target == null || groupIndex < 0 || groupIndex >= count)
                return false;
            target.Attributes.AddToGroup(groupIndex);
            return true;
        }

        public int GroupObjectCount(int groupIndex)
        {
            return doc.Objects.FindByGroup(groupIndex).Length;
        }
    }
}
