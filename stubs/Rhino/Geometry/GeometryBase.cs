// Stand-in for the CAD host's API: the root of all geometry.
using System;
using Rhino.DocObjects;

namespace Rhino.Geometry
{
    public abstract class GeometryBase
    {
        public abstract ObjectType ObjectType { get; }

        public abstract bool IsValid { get; }

        public abstract BoundingBox GetBoundingBox(bool accurate);

        public abstract bool Transform(Transform xform);

        public virtual GeometryBase Duplicate()
        {
            // MemberwiseClone makes a shallow copy, so reference fields stay shared with the
            // original, unlike Rhino, whose Duplicate copies the geometry fully.
            return (GeometryBase)MemberwiseClone();
        }

        public bool Translate(Vector3d translationVector)
        {
            return Transform(Geometry.Transform.Translation(translationVector));
        }

        public bool Rotate(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            return Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, rotationCenter));
        }
    }
}
