// Stand-in for the CAD host's API: points, meshes, surfaces, breps, hatches and annotations.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public enum MeshType
    {
        Default = 0,
        Render = 1,
        Analysis = 2,
        Preview = 3,
        Any = 4,
    }

    public partial class AreaMassProperties
    {
        public static AreaMassProperties Compute(Surface surface)
        {
            throw new NotImplementedException();
        }
    }

    public class MeshingParameters
    {
        public static MeshingParameters Smooth { get { return new MeshingParameters(); } }
    }

    public class Point : GeometryBase
    {
        public Point(Point3d location)
        {
            Location = location;
        }

        public Point3d Location { get; set; }

        public override ObjectType ObjectType { get { return ObjectType.Point; } }

        public override bool IsValid { get { return Location.IsValid; } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(Location, Location);
        }

        public override bool Transform(Transform xform)
        {
            Location = xform * Location;
            return true;
        }
    }

    public class PointCloudItem
    {
        internal PointCloudItem(Point3d location)
        {
            Location = location;
        }

        public Point3d Location { get; }
    }

    public class PointCloud : GeometryBase, IEnumerable<PointCloudItem>
    {
        private List<Point3d> points;

        public PointCloud(IEnumerable<Point3d> points)
        {
            this.points = new List<Point3d>(points);
        }

        public int Count { get { return points.Count; } }

        public override ObjectType ObjectType { get { return ObjectType.PointSet; } }

        public override bool IsValid { get { return points.Count > 0; } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(points);
        }

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < points.Count; i++)
                points[i] = xform * points[i];
            return true;
        }

        public override GeometryBase Duplicate()
        {
            return new PointCloud(points);
        }

        public IEnumerator<PointCloudItem> GetEnumerator()
        {
            return points.Select(p => new PointCloudItem(p)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Mesh : GeometryBase
    {
        public Mesh()
        {
        }

        public override ObjectType ObjectType { get { return ObjectType.Mesh; } }

        public override bool IsValid { get { throw new NotImplementedException(); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            throw new NotImplementedException();
        }

        public override bool Transform(Transform xform)
        {
            throw new NotImplementedException();
        }

        public void Append(Mesh other)
        {
            throw new NotImplementedException();
        }

        public Polyline[] GetOutlines(Plane plane)
        {
            throw new NotImplementedException();
        }

        public static Mesh CreateFromClosedPolyline(Polyline polyline)
        {
            throw new NotImplementedException();
        }

        public static Mesh CreateFromPlane(Plane plane, Interval xInterval, Interval yInterval, int xCount, int yCount)
        {
            throw new NotImplementedException();
        }

        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            throw new NotImplementedException();
        }
    }

    public class Surface : GeometryBase
    {
        internal Surface()
        {
        }

        public override ObjectType ObjectType { get { return ObjectType.Surface; } }

        public override bool IsValid { get { throw new NotImplementedException(); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            throw new NotImplementedException();
        }

        public override bool Transform(Transform xform)
        {
            throw new NotImplementedException();
        }

        public bool IsPlanar(double tolerance)
        {
            throw new NotImplementedException();
        }

        public virtual Brep ToBrep()
        {
            throw new NotImplementedException();
        }
    }

    public class Extrusion : Surface
    {
        public override ObjectType ObjectType { get { return ObjectType.Extrusion; } }
    }

    public class BrepFace : Surface
    {
        public int[] AdjacentEdges()
        {
            throw new NotImplementedException();
        }
    }

    public class BrepEdge : Curve
    {
        internal BrepEdge(IEnumerable<Point3d> points) : base(points)
        {
        }
    }

    public class Brep : GeometryBase
    {
        public override ObjectType ObjectType { get { return ObjectType.Brep; } }

        public override bool IsValid { get { throw new NotImplementedException(); } }

        public BrepFaceList Faces { get { throw new NotImplementedException(); } }

        public BrepEdgeList Edges { get { throw new NotImplementedException(); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            throw new NotImplementedException();
        }

        public override bool Transform(Transform xform)
        {
            throw new NotImplementedException();
        }
    }

    public class Hatch : GeometryBase
    {
        public override ObjectType ObjectType { get { return ObjectType.Hatch; } }

        public override bool IsValid { get { throw new NotImplementedException(); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            throw new NotImplementedException();
        }

        public override bool Transform(Transform xform)
        {
            throw new NotImplementedException();
        }

        public Curve[] Get3dCurves(bool outer)
        {
            throw new NotImplementedException();
        }
    }

    public class TextDot : GeometryBase
    {
        public TextDot(string text, Point3d location)
        {
            Text = text;
            Point = location;
        }

        public Point3d Point { get; set; }

        public string Text { get; set; }

        public override ObjectType ObjectType { get { return ObjectType.TextDot; } }

        public override bool IsValid { get { return Point.IsValid && !string.IsNullOrEmpty(Text); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(Point, Point);
        }

        public override bool Transform(Transform xform)
        {
            Point = xform * Point;
            return true;
        }
    }

    public abstract class AnnotationBase : GeometryBase
    {
        public Plane Plane { get; set; } = Plane.WorldXY;

        public double TextHeight { get; set; } = 1.0;

        public string Text { get; set; }

        public override ObjectType ObjectType { get { return ObjectType.Annotation; } }

        public override bool Transform(Transform xform)
        {
            var plane = Plane;
            plane.Transform(xform);
            Plane = plane;
            return true;
        }
    }

    public class TextEntity : AnnotationBase
    {
        public TextEntity()
        {
        }

        public override bool IsValid { get { throw new NotImplementedException(); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            throw new NotImplementedException();
        }

        public Curve[] Explode()
        {
            throw new NotImplementedException();
        }
    }

    public class LinearDimension : AnnotationBase
    {
        public Point3d ExtensionLine1End { get { throw new NotImplementedException(); } }

        public Point3d ExtensionLine2End { get { throw new NotImplementedException(); } }

        public override bool IsValid { get { throw new NotImplementedException(); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            throw new NotImplementedException();
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class BrepFaceList : IEnumerable<BrepFace>
    {
        private readonly List<BrepFace> faces;

        internal BrepFaceList(IEnumerable<BrepFace> faces)
        {
            this.faces = new List<BrepFace>(faces);
        }

        public int Count { get { return faces.Count; } }

        public BrepFace this[int index] { get { return faces[index]; } }

        public IEnumerator<BrepFace> GetEnumerator()
        {
            return faces.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class BrepEdgeList
    {
        private readonly List<BrepEdge> edges;

        internal BrepEdgeList(IEnumerable<BrepEdge> edges)
        {
            this.edges = new List<BrepEdge>(edges);
        }

        public int Count { get { return edges.Count; } }

        public BrepEdge this[int index] { get { return edges[index]; } }
    }
}
