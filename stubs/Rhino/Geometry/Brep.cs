// Stand-in for the CAD host's API: surfaces, extrusions and boundary representations. A surface
// is kept as its tessellation (a mesh) and its boundary pieces in loop order; a brep is a list of
// such faces whose boundary pieces are shared as edges, a piece met twice being one edge.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public class Surface : GeometryBase
    {
        internal Mesh tessellation;

        /// <summary>The boundary as consecutive point runs; each run is one edge of the face.</summary>
        internal List<List<Point3d>> boundary;

        internal Surface(Mesh tessellation, IEnumerable<IEnumerable<Point3d>> boundary)
        {
            this.tessellation = tessellation;
            this.boundary = boundary.Select(piece => piece.ToList()).ToList();
        }

        public override ObjectType ObjectType { get { return ObjectType.Surface; } }

        public override bool IsValid
        {
            get { return tessellation != null && tessellation.IsValid && boundary.All(piece => piece.Count >= 2); }
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return tessellation.GetBoundingBox(accurate);
        }

        public override bool Transform(Transform xform)
        {
            tessellation.Transform(xform);
            foreach (var piece in boundary)
                xform.Apply(piece);
            return true;
        }

        public override GeometryBase Duplicate()
        {
            var copy = (Surface)MemberwiseClone();
            copy.tessellation = (Mesh)tessellation.Duplicate();
            copy.boundary = boundary.Select(piece => piece.ToList()).ToList();
            return copy;
        }

        public bool IsPlanar(double tolerance)
        {
            return tessellation.IsPlanar(tolerance);
        }

        /// <summary>A brep of this one face.</summary>
        public virtual Brep ToBrep()
        {
            var brep = new Brep();
            brep.AddFace((Mesh)tessellation.Duplicate(), boundary);
            return brep;
        }
    }

    public class PlaneSurface : Surface
    {
        /// <summary>The rectangle of the plane over the two extents.</summary>
        public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents)
            : this(new[]
            {
                plane.PointAt(xExtents.T0, yExtents.T0), plane.PointAt(xExtents.T1, yExtents.T0),
                plane.PointAt(xExtents.T1, yExtents.T1), plane.PointAt(xExtents.T0, yExtents.T1)
            })
        {
        }

        private PlaneSurface(Point3d[] corners)
            : base(Brep.PolygonMesh(corners), Brep.Sides(corners))
        {
        }
    }

    /// <summary>A profile swept straight along a vector; the surface itself is the side, the caps come with ToBrep.</summary>
    public class Extrusion : Surface
    {
        private bool capped;

        private Extrusion(List<Point3d> bottom, Vector3d path, bool cap)
            : base(SideMesh(bottom, path), new[]
            {
                bottom, new List<Point3d> { bottom[bottom.Count - 1], bottom[bottom.Count - 1] + path },
                bottom.Select(p => p + path).Reverse(), new List<Point3d> { bottom[0] + path, bottom[0] }
            })
        {
            capped = cap;
        }

        public override ObjectType ObjectType { get { return ObjectType.Extrusion; } }

        /// <summary>
        /// Sweeps a closed planar curve along its plane's normal (the side from which it turns
        /// counter-clockwise) by height; a cap closes each end when asked. Null for an open or
        /// non-planar curve or a zero height.
        /// </summary>
        public static Extrusion Create(Curve planarCurve, double height, bool cap)
        {
            if (planarCurve == null || !planarCurve.IsClosed || height == 0)
                return null;
            var loop = planarCurve.points.Take(planarCurve.points.Count - 1).ToList();
            var area = Brep.PolygonMesh(loop);
            if (area == null || !area.IsPlanar(1e-6))
                return null;
            Vector3d normal = area.AreaVector();
            normal.Unitize();
            return new Extrusion(planarCurve.points.ToList(), normal * height, cap);
        }

        /// <summary>The side face and, when capped, the two end faces.</summary>
        public override Brep ToBrep()
        {
            var brep = new Brep();
            if (capped)
                brep.AddFace(Brep.PolygonMesh(boundary[0].Skip(1).ToList()), new[] { boundary[0] });
            brep.AddFace((Mesh)tessellation.Duplicate(), boundary);
            if (capped)
                brep.AddFace(Brep.PolygonMesh(boundary[2].Skip(1).ToList()), new[] { boundary[2] });
            return brep;
        }

        private static Mesh SideMesh(List<Point3d> bottom, Vector3d path)
        {
            var mesh = new Mesh();
            mesh.vertices.AddRange(bottom);
            mesh.vertices.AddRange(bottom.Select(p => p + path));
            int n = bottom.Count;
            for (int i = 0; i + 1 < n; i++)
                mesh.faces.Add(new[] { i, i + 1, n + i + 1, n + i });
            return mesh;
        }
    }

    public class BrepFace : Surface
    {
        internal List<int> edgeIndices = new List<int>();

        internal BrepFace(Mesh tessellation, IEnumerable<IEnumerable<Point3d>> boundary)
            : base(tessellation, boundary)
        {
        }

        /// <summary>The indices of the edges round this face, each once.</summary>
        public int[] AdjacentEdges()
        {
            return edgeIndices.Distinct().ToArray();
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
        private readonly List<BrepFace> faces = new List<BrepFace>();
        private readonly List<BrepEdge> edges = new List<BrepEdge>();

        public override ObjectType ObjectType { get { return ObjectType.Brep; } }

        public override bool IsValid
        {
            get { return faces.Count > 0 && faces.All(f => f.IsValid) && edges.All(e => e.IsValid); }
        }

        public BrepFaceList Faces { get { return new BrepFaceList(faces); } }

        public BrepEdgeList Edges { get { return new BrepEdgeList(edges); } }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var box = BoundingBox.Empty;
            foreach (var face in faces)
                box.Union(face.GetBoundingBox(accurate));
            return box;
        }

        public override bool Transform(Transform xform)
        {
            foreach (var face in faces)
                face.Transform(xform);
            foreach (var edge in edges)
                edge.Transform(xform);
            return true;
        }

        public override GeometryBase Duplicate()
        {
            var copy = new Brep();
            foreach (var face in faces)
                copy.AddFace((Mesh)face.tessellation.Duplicate(), face.boundary);
            return copy;
        }

        /// <summary>Copies of the edges that bound a single face; inner loops are not told apart here.</summary>
        public Curve[] DuplicateNakedEdgeCurves(bool nakedOuter, bool nakedInner)
        {
            if (!nakedOuter)
                return new Curve[0];
            var uses = faces.SelectMany(f => f.edgeIndices).ToList();
            return edges.Where((e, i) => uses.Count(u => u == i) == 1).Select(e => e.DuplicateCurve()).ToArray();
        }

        /// <summary>The six faces of the box, each turning counter-clockwise seen from outside. Null for an invalid box.</summary>
        public static Brep CreateFromBox(BoundingBox box)
        {
            if (!box.IsValid)
                return null;
            Point3d[] c = box.GetCorners();
            var brep = new Brep();
            foreach (var face in new[] { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } })
            {
                var corners = face.Select(i => c[i]).ToArray();
                brep.AddFace(PolygonMesh(corners), Sides(corners));
            }
            return brep;
        }

        internal BrepFace AddFace(Mesh tessellation, IEnumerable<IEnumerable<Point3d>> boundary)
        {
            var face = new BrepFace(tessellation, boundary);
            foreach (var piece in face.boundary)
            {
                int index = edges.FindIndex(e => SamePoints(e.points, piece) || SamePoints(Enumerable.Reverse(e.points).ToList(), piece));
                if (index < 0)
                {
                    edges.Add(new BrepEdge(piece));
                    index = edges.Count - 1;
                }
                face.edgeIndices.Add(index);
            }
            faces.Add(face);
            return face;
        }

        private static bool SamePoints(IList<Point3d> a, IList<Point3d> b)
        {
            return a.Count == b.Count && a.Zip(b, (p, q) => p.DistanceTo(q)).All(d => d <= 1e-9);
        }

        /// <summary>The triangulated polygon of the corners (no closing point); null when it has no area.</summary>
        internal static Mesh PolygonMesh(IList<Point3d> corners)
        {
            return Mesh.CreateFromClosedPolyline(new Polyline(corners.Concat(new[] { corners[0] })));
        }

        /// <summary>The polygon's sides, one two-point piece each.</summary>
        internal static IEnumerable<IEnumerable<Point3d>> Sides(IList<Point3d> corners)
        {
            return corners.Select((p, i) => new[] { p, corners[(i + 1) % corners.Count] });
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
