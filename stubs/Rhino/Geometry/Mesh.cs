// Stand-in for the CAD host's API: polygon meshes (vertices and triangle/quad faces), their
// outlines seen along a plane's normal (a Clipper2 union of the projected faces), and the
// triangulation of closed planar polygons.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public class Mesh : GeometryBase
    {
        /// <summary>Each face is four vertex indices; a triangle repeats its third index.</summary>
        internal List<Point3d> vertices = new List<Point3d>();
        internal List<int[]> faces = new List<int[]>();

        public Mesh()
        {
        }

        public override ObjectType ObjectType { get { return ObjectType.Mesh; } }

        /// <summary>At least one face, every index names a vertex and no face repeats a corner.</summary>
        public override bool IsValid
        {
            get
            {
                return faces.Count > 0 && vertices.All(v => v.IsValid)
                    && faces.All(f => f.All(i => i >= 0 && i < vertices.Count) && f[0] != f[1] && f[1] != f[2] && f[2] != f[0]);
            }
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(vertices);
        }

        public override bool Transform(Transform xform)
        {
            xform.Apply(vertices);
            return true;
        }

        public override GeometryBase Duplicate()
        {
            var copy = new Mesh();
            copy.Append(this);
            return copy;
        }

        public void Append(Mesh other)
        {
            int offset = vertices.Count;
            vertices.AddRange(other.vertices);
            faces.AddRange(other.faces.Select(f => f.Select(i => i + offset).ToArray()));
        }

        /// <summary>The faces split into triangles, as vertex triples.</summary>
        internal IEnumerable<Point3d[]> Triangles()
        {
            foreach (var f in faces)
            {
                yield return new[] { vertices[f[0]], vertices[f[1]], vertices[f[2]] };
                if (f[3] != f[2])
                    yield return new[] { vertices[f[0]], vertices[f[2]], vertices[f[3]] };
            }
        }

        /// <summary>The sum of the faces' area vectors: its length is the area when all faces face one way.</summary>
        internal Vector3d AreaVector()
        {
            var sum = new Vector3d(0, 0, 0);
            foreach (var t in Triangles())
                sum = sum + Vector3d.CrossProduct(t[1] - t[0], t[2] - t[0]) * 0.5;
            return sum;
        }

        /// <summary>Planar when every vertex lies within tolerance of the plane normal to the area vector.</summary>
        internal bool IsPlanar(double tolerance)
        {
            Vector3d normal = AreaVector();
            if (!normal.Unitize())
                return false;
            return vertices.All(v => Math.Abs(Vector3d.Dot(v - vertices[0], normal)) <= tolerance);
        }

        /// <summary>
        /// The outlines of the mesh seen along the plane's normal, lying in the plane: every face
        /// is projected, turned counter-clockwise, and all are united. Holes come out as their own
        /// closed polylines. Faces seen edge-on add nothing.
        /// </summary>
        public Polyline[] GetOutlines(Plane plane)
        {
            var projected = new PathsD();
            foreach (var t in Triangles())
            {
                var path = new PathD(t.Select(p => plane.ToLocal(p)).Select(p => new PointD(p.X, p.Y)));
                if (Clipper.Area(path) < 0)
                    path.Reverse();
                projected.Add(path);
            }
            var clipper = new ClipperD(6) { PreserveCollinear = false };
            clipper.AddSubject(projected);
            var united = new PathsD();
            clipper.Execute(ClipType.Union, FillRule.NonZero, united);
            return united.Where(path => path.Count >= 3).Select(path =>
            {
                var outline = new Polyline(path.Select(p => plane.PointAt(p.x, p.y)));
                outline.Add(outline[0]);
                return outline;
            }).ToArray();
        }

        /// <summary>Triangulates a closed polyline in its own plane; null when it is open or flat to a line.</summary>
        public static Mesh CreateFromClosedPolyline(Polyline polyline)
        {
            if (polyline == null || !polyline.IsClosed)
                return null;
            var loop = polyline.Take(polyline.Count - 1).ToList();
            var triangles = Triangulate(loop);
            if (triangles == null || triangles.Count == 0)
                return null;
            var mesh = new Mesh();
            mesh.vertices.AddRange(loop);
            mesh.faces.AddRange(triangles.Select(t => new[] { t[0], t[1], t[2], t[2] }));
            return mesh;
        }

        /// <summary>A grid of xCount by yCount quads over the plane's rectangle, vertices row by row from the x and y starts.</summary>
        public static Mesh CreateFromPlane(Plane plane, Interval xInterval, Interval yInterval, int xCount, int yCount)
        {
            if (xCount < 1 || yCount < 1 || !plane.IsValid)
                return null;
            var mesh = new Mesh();
            for (int j = 0; j <= yCount; j++)
                for (int i = 0; i <= xCount; i++)
                    mesh.vertices.Add(plane.PointAt(xInterval.ParameterAt((double)i / xCount), yInterval.ParameterAt((double)j / yCount)));
            for (int j = 0; j < yCount; j++)
            {
                for (int i = 0; i < xCount; i++)
                {
                    int a = j * (xCount + 1) + i;
                    mesh.faces.Add(new[] { a, a + 1, a + xCount + 2, a + xCount + 1 });
                }
            }
            return mesh;
        }

        /// <summary>One mesh per brep face, copied from the face's tessellation.</summary>
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            if (brep == null)
                return null;
            return brep.Faces.Select(face => (Mesh)face.tessellation.Duplicate()).ToArray();
        }

        /// <summary>
        /// Ear clipping of a simple polygon given without its closing point. Returns corner index
        /// triples turning the way the polygon turns, or null when the polygon has no area.
        /// </summary>
        internal static List<int[]> Triangulate(IList<Point3d> loop)
        {
            var normal = new Vector3d(0, 0, 0);
            for (int i = 0; i < loop.Count; i++)
                normal = normal + Vector3d.CrossProduct(new Vector3d(loop[i]), new Vector3d(loop[(i + 1) % loop.Count]));
            if (normal.Length <= 1e-12)
                return null;
            var plane = new Plane(loop[0], normal);
            var local = loop.Select(p => plane.ToLocal(p)).ToList();
            var corners = Enumerable.Range(0, loop.Count).ToList();
            var triangles = new List<int[]>();
            while (corners.Count > 3)
            {
                int ear = -1, flat = -1;
                for (int i = 0; i < corners.Count && ear < 0; i++)
                {
                    int a = corners[(i + corners.Count - 1) % corners.Count], b = corners[i], c = corners[(i + 1) % corners.Count];
                    double turn = Cross(local[a], local[b], local[c]);
                    if (Math.Abs(turn) <= 1e-12)
                        flat = i;
                    else if (turn > 0 && !corners.Any(j => IsInside(local[j], local[a], local[b], local[c])))
                        ear = i;
                }
                if (ear < 0 && flat < 0)
                    break;
                int k = ear >= 0 ? ear : flat;
                if (ear >= 0)
                    triangles.Add(new[] { corners[(k + corners.Count - 1) % corners.Count], corners[k], corners[(k + 1) % corners.Count] });
                corners.RemoveAt(k);
            }
            if (corners.Count == 3 && Cross(local[corners[0]], local[corners[1]], local[corners[2]]) > 1e-12)
                triangles.Add(corners.ToArray());
            return triangles;
        }

        private static double Cross(Point3d a, Point3d b, Point3d c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        /// <summary>Inside or on the counter-clockwise triangle abc, other than at one of its corners.</summary>
        private static bool IsInside(Point3d p, Point3d a, Point3d b, Point3d c)
        {
            if ((p.X == a.X && p.Y == a.Y) || (p.X == b.X && p.Y == b.Y) || (p.X == c.X && p.Y == c.Y))
                return false;
            return Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;
        }
    }

    public class MeshingParameters
    {
        public static MeshingParameters Smooth { get { return new MeshingParameters(); } }
    }
}
