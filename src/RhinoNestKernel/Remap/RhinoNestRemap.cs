/*
 * Lays Rhino objects out side by side on the world XY plane, each one flattened from its own curve
 * plane. SetObjectIds or SetObjects loads the geometry and derives one curve per item. Criterion,
 * NegativeZ and Flip then tune the layout before Compute runs. For each curve, Compute chains a
 * series of transforms and stores the combined transform, the moved curve and a moved copy of the
 * object. A running X offset places each part just right of the previous one.
 * GetTransformedGeometry replays the stored transforms on the input geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Renderer = Rhino.Display.Renderer;
using Rhino.Display;
using Rhino.DocObjects;
using RhinoNestKernel;
using Rhino.Collections;
using RhinoNestKernel.Slice3D;
using CurveHelpers;
namespace RhinoNestKernel.Remap
{
    public class RhinoNestRemap
    {
        private MinimizeCrtirion m_criterion;
        private bool m_negativeZ;

        public RhinoNestRemap()
        {
            if (!LicenseGate.IsLicensed)
                throw new LicenseException();
        }

        public MinimizeCrtirion Criterion
        {
            get { return m_criterion; }
            set { m_criterion = value; }
        }

        public bool NegativeZ
        {
            get { return m_negativeZ; }
            set { m_negativeZ = value; }
        }

        public List<Guid> InputIds
        {
            get;
            private set;
        }
        public List<Curve> InputCurves
        {
            get;
            private set;
        }
        public List<GeometryBase> InputGeometry
        {
            get;
            private set;
        }

        public bool[] Flip
        {
            get;
            private set;
        }
        public List<Transform> OutPutTransforms
        {
            get;
            private set;
        }
        public List<GeometryBase> OutPutObjects
        {
            get;
            private set;
        }
        public List<Curve> OutputCurves
        {
            get;
            private set;
        }
        public bool CancelPending
        {
            get;
            private set;
        }
        public event EventHandler<ProgressChangedEventArgs> OnProgressChanged;

        public void SetObjectIds(List<Guid> inputIds)
        {
            this.InputIds = inputIds;
            InputGeometry = new List<GeometryBase>();
            foreach (Guid id in InputIds)
                InputGeometry.Add(RhinoDoc.ActiveDoc.Objects.Find(id)?.Geometry);
            SetObjects(InputGeometry);
            // SetObjects clears InputIds, so the ids are stored again.
            this.InputIds = inputIds;
        }
        public void SetObjects(List<GeometryBase> inputGeometry)
        {
            this.InputIds = null;
            InputGeometry = inputGeometry == null ? new List<GeometryBase>() : new List<GeometryBase>(inputGeometry);
            Curve[] curves;
            CurveUtilities.ConvertToCurves(InputGeometry, out curves);
            this.InputCurves = curves.ToList();
            // Existing flags are kept when the curve count is unchanged; a new count resets every
            // flag to false.
            if (Flip == null || Flip.Count() != InputCurves.Count)
                Flip = new bool[InputCurves.Count];
        }
        public bool Compute()
        {
            if (!LicenseGate.IsLicensed)
                throw new LicenseException();

            // Clearing here drops any Cancel call made before Compute started.
            CancelPending = false;

            OutPutTransforms = new List<Transform>();
            OutputCurves = new List<Curve>();
            OutPutObjects = new List<GeometryBase>();
            // All three output lists are already empty when any of these early returns is taken.
            if (InputCurves == null || !InputCurves.Any())
                return false;
            if (InputGeometry == null || !InputGeometry.Any())
                return false;

            if (InputCurves.Count != InputGeometry.Count)
                return false;

            double startX = 0;
            for (int i = 0; i < InputCurves.Count; i++)
            {
                if (CancelPending)
                {
                    CancelPending = false;
                    return false;
                }
                // Progress is reported before each item, so with 4 curves it reports 0, 25, 50 and
                // 75, and never 100.
                double progress = ((double)i / InputCurves.Count) * 100d;
                if (this.OnProgressChanged != null)
                    this.OnProgressChanged(this, new ProgressChangedEventArgs { Progress = (int)progress });

                Curve crv = InputCurves[i];
                // A null curve gets an identity transform and a null curve but no entry in
                // OutPutObjects, and it does not advance startX.
                if (crv == null)
                {
                    OutPutTransforms.Add(Transform.Identity);
                    OutputCurves.Add(null);
                    continue;
                }

                Curve profile = crv.DuplicateCurve();

                Plane plane;
                // For a curve with no plane, the plane is built from the points at the domain
                // start, the quarter point and the midpoint; for a domain of 0 to 1 these are 0,
                // 0.25 and 0.5.
                if (!profile.TryGetPlane(out plane))
                {
                    Point3d start = profile.PointAt(profile.Domain.Min);
                    Point3d mid = profile.PointAt((profile.Domain.Min + profile.Domain.Mid) / 2);
                    Point3d end = profile.PointAt(profile.Domain.Mid);
                    plane = new Plane(start, mid, end);
                }
                Transform xform1 = Transform.PlaneToPlane(plane, Plane.WorldXY);
                profile.Transform(xform1);

                Transform xform2 = Transform.Identity;
                // Mapping WorldXY to the returned plane turns the flat profile by the angle that
                // gave the smallest width (X) or height (Y).
                if (Criterion != MinimizeCrtirion.None)
                {
                    Plane minorPlane = GetMinimalBoundingPlane(profile, Criterion == MinimizeCrtirion.X);
                    xform2 = Transform.PlaneToPlane(Plane.WorldXY, minorPlane);
                    profile.Transform(xform2);
                }

                BoundingBox bb = profile.GetBoundingBox(true);
                // This moves the box's minimum corner to the origin and then down by the box
                // height, so the top edge sits on Y = 0; a box from (2,3) to (7,5) moves by
                // (-2,-5) and spans X 0..5, Y -2..0.
                Vector3d boxOffset = new Vector3d(-bb.Min);
                boxOffset.Y -= (bb.Max.Y - bb.Min.Y);
                Transform boundingBoxXform = Transform.Translation(boxOffset);
                profile.Transform(boundingBoxXform);

                Transform shiftXform = Transform.Translation(Vector3d.XAxis * startX);
                profile.Transform(shiftXform);

                // Transforms apply right to left: plane to XY, minimizing turn, box offset, then
                // the shift along X.
                Transform totalTransform = shiftXform * boundingBoxXform * xform2 * xform1;

                GeometryBase outputObject = InputGeometry[i].Duplicate();
                outputObject.Transform(totalTransform);
                outputObject = outputObject.Duplicate();
                bb = outputObject.GetBoundingBox(true);
                // With NegativeZ the top of the object lands on Z = 0, so it lies below the plane;
                // otherwise its bottom lands on Z = 0.
                Transform xformZ = Transform.Translation(Vector3d.ZAxis * (m_negativeZ ? -bb.Max.Z : -bb.Min.Z));
                outputObject.Transform(xformZ);
                // The box is moved as well so that the flip centre and the next startX match the
                // object's new position.
                bb.Transform(xformZ);
                totalTransform = xformZ * totalTransform;
                if (Flip[i])
                {
                    // A half turn about an axis parallel to X through the box centre keeps the X
                    // extent, so startX below still holds.
                    Transform xFormFlip = Transform.Rotation(Math.PI, Vector3d.XAxis, bb.Center);
                    outputObject.Transform(xFormFlip);
                    totalTransform = xFormFlip * totalTransform;
                }

                OutPutTransforms.Add(totalTransform);
                OutputCurves.Add(profile);
                OutPutObjects.Add(outputObject);

                // The next part starts at the right edge of this object's box, not its curve's
                // box.
                startX = bb.Max.X;
            }
            return true;
        }
        public void Cancel()
        {
            // Compute reads this flag only at the top of each loop step, so the item in progress
            // still finishes.
            CancelPending = true;
        }

        /// <summary>
        /// Gets transformed geometry according to OutputTransformations
        /// </summary>
        public List<GeometryBase> GetTransformedGeometry()
        {
            var retVal = new List<GeometryBase>();
            // Null geometry is skipped below, so result indices can differ from the transform
            // indices.
            if (InputGeometry == null || OutPutTransforms == null || InputGeometry.Count != OutPutTransforms.Count)
                return retVal;

            for (int i = 0; i < OutPutTransforms.Count; i++)
            {
                Transform t = OutPutTransforms[i];
                GeometryBase gb = InputGeometry[i];
                if (gb == null)
                    continue;

                GeometryBase newObj = gb.Duplicate();
                newObj.Transform(t);
                retVal.Add(newObj);
            }
            return retVal;
        }

        /// <summary>
        /// Returns a plane at the curve's bounding-box centre, turned by the angle that minimised
        /// the X width (minimizeX) or the Y height. Needs an active document for the angle
        /// tolerance. A null curve gives Plane.Unset.
        /// </summary>
        private static Plane GetMinimalBoundingPlane(Curve curve, bool minimizeX)
        {
            if (curve == null)
                return Plane.Unset;
            Curve profile = curve.DuplicateCurve();

            double angle = 0;
            double min = Double.MaxValue;
            double minAngle = 0;
            Point3d centroid = profile.GetBoundingBox(false).Center;
            // The profile is turned in 0.25 degree steps a full circle, 1440 steps.
            for (; angle < 2 * Math.PI; angle += RhinoMath.ToRadians(0.25))
            {
                // Each pass turns the copy by one more step, so after the pass with a given angle
                // the total turn is angle plus one step, which is what minAngle records.
                profile.Rotate(RhinoMath.ToRadians(0.25), Plane.WorldXY.Normal, centroid);
                BoundingBox bb = profile.GetBoundingBox(false);
                double length = minimizeX ? bb.Max.X - bb.Min.X : bb.Max.Y - bb.Min.Y;
                // A strict less-than keeps the first angle found when several give the same
                // length.
                if (length < min)
                {
                    min = length;
                    minAngle = angle + RhinoMath.ToRadians(0.25);
                }
            }
            Plane minorPlane = new Plane(centroid, Vector3d.XAxis, Vector3d.YAxis);
            minorPlane.Rotate(minAngle, Plane.WorldXY.Normal, centroid);
            // After the full circle the copy is back near its start, and these three points lie on
            // its box's left edge: bottom, middle and top.
            BoundingBox test = profile.GetBoundingBox(false);
            Point3d p1 = new Point3d(test.Min), p2 = new Point3d(test.Min.X, (test.Min.Y + test.Max.Y) / 2, test.Min.Z), p3 = new Point3d(test.Min.X, test.Max.Y, test.Min.Z);

            double tMin, tP2, tP3;
            profile.ClosestPoint(p1, out tMin);
            profile.ClosestPoint(p2, out tP2);
            profile.ClosestPoint(p3, out tP3);
            p1 = profile.PointAt(tMin);
            p2 = profile.PointAt(tP2);
            p3 = profile.PointAt(tP3);

            // If the profile points closest to those three are nearly in line, the left edge is
            // taken as straight, and the plane is turned about that edge's lower point and moved
            // so the point's X and Y go to zero.
            if (Vector3d.VectorAngle((p1 - p2), (p2 - p3)) < RhinoDoc.ActiveDoc.ModelAngleToleranceRadians * 2)
            {
                Vector3d vector1 = p1 - p3;
                vector1.Unitize();
                double rotateAngle = Vector3d.VectorAngle(Vector3d.YAxis, vector1, Plane.WorldXY);
                p1.Transform(Transform.Rotation(-rotateAngle, Plane.WorldXY.Normal, p1));
                profile.Transform(Transform.Rotation(-rotateAngle, Plane.WorldXY.Normal, p1));
                minorPlane.Rotate(rotateAngle, Plane.WorldXY.Normal, p1);
                minorPlane.Translate(new Vector3d(-p1.X, -p1.Y, 0));
                profile.Translate(new Vector3d(-p1.X, -p1.Y, 0));
            }
            return minorPlane;
        }
    }
}
