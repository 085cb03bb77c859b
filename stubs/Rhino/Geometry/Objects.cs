// Stand-in for the CAD host's API: points, point clouds and the area of surfaces.
// Meshes are in Mesh.cs, surfaces and breps in Brep.cs, hatches and annotations in Annotation.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;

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
        /// <summary>The area of the surface's tessellation; null for an invalid surface.</summary>
        public static AreaMassProperties Compute(Surface surface)
        {
            if (surface == null || !surface.IsValid)
                return null;
            return new AreaMassProperties(surface.tessellation.Triangles()
                .Sum(t => Vector3d.CrossProduct(t[1] - t[0], t[2] - t[0]).Length / 2.0));
        }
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

        /// <summary>
        /// Location is read-only, and each item is a fresh object built during enumeration, unlike
        /// Rhino, where setting an item's Location writes back into its cloud.
        /// </summary>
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
            xform.Apply(points);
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
}
