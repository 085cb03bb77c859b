/*
 * Wraps one nestable part: a closed outline curve, the ids of the document objects that form it,
 * and their display polylines keyed by id. The outline is made clockwise when it is assigned. Its
 * polyline, 2D point array and preview mesh are each built on first read and then cached. Static
 * factories reduce a surface, mesh, brep or extrusion to one outline and wrap it. Other static
 * helpers sum copies, number parts, read a parameter value shared across a selection, and add
 * transformed copies of a part's sub-objects to the active document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;
using CurveHelpers;

namespace RhinoNestKernel.Nesting
{
    #region RhinoNestObject

    public class RhinoNestObject
    {
        /// <summary>
        /// Caches, each computed once on first access. None of them is cleared when ExternalCurve
        /// is assigned again.
        /// </summary>
        private Mesh _meshToPreview;
        private Curve _externalCurve;
        private Polyline _externalPolyline;
        private PointF[] _externalPolylinePointFArray;
        private Dictionary<List<Polyline>, Color> _curvesAndColorForPreview;
        /// <summary>
        /// Display polylines per sub-object id. The dictionary passed in is kept by reference, not
        /// copied, so instances made by the copy constructor share it.
        /// </summary>
        private readonly Dictionary<Guid, List<Polyline>> _allPolylines;


        /// <summary>
        /// The subobject ids are copied into a new list, but the polylines dictionary is kept as
        /// given. A null dictionary becomes an empty one, which later makes the preview fall back
        /// to the outline curve. The curve passes through the ExternalCurve setter, so a
        /// counterclockwise curve is reversed in place.
        /// </summary>
        public RhinoNestObject(Curve externalCurve, IEnumerable<Guid> subobjects, Dictionary<Guid, List<Polyline>> polylines)
        {
            ExternalCurve = externalCurve;
            SubObjectsIds = new List<Guid>(subobjects);
            Parameters = new RhinoNestObjectParameters();

            _allPolylines = polylines ?? new Dictionary<Guid, List<Polyline>>();
        }
        /// <summary>
        /// Shares the same Curve instance and polylines dictionary with other, and builds a
        /// separate parameters object from other's. The shared curve is already clockwise, so the
        /// setter leaves it unchanged.
        /// </summary>
        public RhinoNestObject(RhinoNestObject other)
            : this(other.ExternalCurve, other.SubObjectsIds, other._allPolylines)
        {
            Parameters = new RhinoNestObjectParameters(other.Parameters);
            IsGroup = other.IsGroup;
        }

        private bool _isGroup;
        private List<Guid> _subObjectsIds;
        private RhinoNestObjectParameters _parameters;

        public bool IsGroup
        {
            get { return _isGroup; }
            set { _isGroup = value; }
        }

        public List<Guid> SubObjectsIds
        {
            get { return _subObjectsIds; }
            set { _subObjectsIds = value; }
        }

        public RhinoNestObjectParameters Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        public Curve ExternalCurve
        {
            get { return _externalCurve; }
            set
            {
                _externalCurve = value;
                // Normalizes the outline to clockwise in the world XY plane by reversing the
                // caller's curve object itself. value must be non-null, because its orientation is
                // read before any check.
                if (_externalCurve.ClosedCurveOrientation(Plane.WorldXY) == CurveOrientation.CounterClockwise)
                {
                    _externalCurve.Reverse();
                }
            }
        }
        public Polyline ExternalPolyline
        {
            get
            {
                if (_externalPolyline == null)
                {
                    // Discretizes the outline with a one-degree angle limit. TryGetPolyline then
                    // fills the cache field directly from the resulting polyline curve.
                    PolylineCurve polyCurve = _externalCurve.ToPolyline(10, 10, RhinoMath.ToRadians(1), 0.1, 0.1, 0, 0.1, 0, true);
                    polyCurve.TryGetPolyline(out _externalPolyline);

                    // The closed curve's polyline may come back open, so its first point is
                    // appended to close it. For example, the four corners of a square become five
                    // points.
                    if (polyCurve.IsClosed && !_externalPolyline.IsClosed)
                        _externalPolyline.Add(_externalPolyline[0]);
                    // Merges segments within 0.1 so that nearly collinear vertices do not inflate
                    // the point array or the preview mesh.
                    _externalPolyline.ReduceSegments(0.1);
                }
                return _externalPolyline;
            }
        }
        public PointF[] ExternalPolylinePointFArray
        {
            get
            {
                if (_externalPolylinePointFArray == null)
                {
                    // Projects the outline to 2D by dropping Z and narrowing each coordinate to
                    // float.
                    List<PointF> points = new List<PointF>();
                    foreach (var pt in ExternalPolyline)
                    {
                        points.Add(new PointF((float)pt.X, (float)pt.Y));
                    }

                    if (points.Count < 3)
                        _externalPolylinePointFArray = null;

                    // Drops the closing point so that each vertex appears once; the five-point
                    // closed square becomes four PointF values. The ends are compared with exact
                    // float equality.
                    if (points.First() == points.Last())
                        points.Remove(points.Last());

                    _externalPolylinePointFArray = points.ToArray();
                }
                return _externalPolylinePointFArray;
            }
        }

        public Mesh MeshToPreview
        {
            get
            {
                if (_meshToPreview == null)
                {
                    // Triangulates the closed outline polyline into a filled mesh used for
                    // preview.
                    _meshToPreview = Mesh.CreateFromClosedPolyline(ExternalPolyline);
                }
                return _meshToPreview;
            }
        }


        public static int TotalCopies(RhinoNestObject[] objects)
        {
            return objects.Sum(x => x.Parameters.Copies);
        }
        public static int TotalRemainingCopies(RhinoNestObject[] objects)
        {
            return objects.Sum(x => x.Parameters.RemainingCopies);
        }
        /// <summary>
        /// Numbers objects from 1 in list order, overwriting any earlier Id. A list of three
        /// objects gets the ids 1, 2 and 3.
        /// </summary>
        public static void ApplyIds(List<RhinoNestObject> objects)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].Parameters.Id = i + 1;
            }
        }
        /// <summary>
        /// Transforms each sub-object in the active document with deleteOriginal set to false, so
        /// the originals stay and transformed copies are added. The returned list holds the new ids
        /// in SubObjectsIds order. For a group, each call creates one new group and adds every copy
        /// to it.
        /// </summary>
        public static List<Guid> Transform(RhinoNestObject rhinoNestObject, Transform xform)
        {
            List<Guid> outputList = new List<Guid>();

            int groupIndex = rhinoNestObject.IsGroup ? RhinoDoc.ActiveDoc.Groups.Add() : -1;
            foreach (var subObjId in rhinoNestObject.SubObjectsIds)
            {
                Guid outId = RhinoDoc.ActiveDoc.Objects.Transform(subObjId, xform, false);
                outputList.Add(outId);
                if (groupIndex >= 0)
                {
                    RhinoDoc.ActiveDoc.Groups.AddToGroup(groupIndex, outId);
                }
            }
            return outputList;
        }

        /// <summary>
        /// Each factory follows the same path. It rejects null or invalid geometry, reduces the
        /// geometry to one outline curve, and converts that curve to polylines stored under the
        /// given id. It then wraps the curve with that id as the only sub-object and returns
        /// IsValid. If an early check fails, the out value stays null; if only IsValid fails, the
        /// object is still handed back.
        /// </summary>
        public static bool RhinoNestObjectFromSurface(Guid id, Surface surface, out RhinoNestObject rhinoNestObject)
        {
            rhinoNestObject = null;

            if (surface == null) return false;
            if (!surface.IsValid) return false;
            if (!CurveUtilities.SurfaceToSingleCurve(surface, out var curve)) return false;

            List<Polyline> polylines = CurveUtilities.CurvesToPolylines(new List<Curve> { curve });

            Dictionary<Guid, List<Polyline>> polylinesById = new Dictionary<Guid, List<Polyline>>();
            polylinesById.Add(id, polylines);
            rhinoNestObject = new RhinoNestObject(curve, new List<Guid> { id }, polylinesById);

            return rhinoNestObject.IsValid();
        }
        public static bool RhinoNestObjectFromMesh(Guid id, Mesh mesh, out RhinoNestObject rhinoNestObject)
        {
            rhinoNestObject = null;

            if (mesh == null) return false;
            if (!mesh.IsValid) return false;
            if (!CurveUtilities.MeshToSingleCurve(mesh, out var curve)) return false;

            List<Polyline> polylines =
            CurveUtilities.CurvesToPolylines(new List<Curve> { curve });

            Dictionary<Guid, List<Polyline>> polylinesById = new Dictionary<Guid, List<Polyline>>();
            polylinesById.Add(id, polylines);
            rhinoNestObject = new RhinoNestObject(curve, new List<Guid> { id }, polylinesById);

            return rhinoNestObject.IsValid();
        }
        public static bool RhinoNestObjectFromBrep(Guid id, Brep brep, out RhinoNestObject rhinoNestObject)
        {
            rhinoNestObject = null;

            if (brep == null) return false;
            if (!brep.IsValid) return false;
            if (!CurveUtilities.BrepToSingleCurve(brep, out var curve)) return false;

            List<Polyline> polylines =
            CurveUtilities.CurvesToPolylines(new List<Curve> { curve });

            Dictionary<Guid, List<Polyline>> polylinesById = new Dictionary<Guid, List<Polyline>>();
            polylinesById.Add(id, polylines);
            rhinoNestObject = new RhinoNestObject(curve, new List<Guid> { id }, polylinesById);

            return rhinoNestObject.IsValid();
        }
        public static bool RhinoNestObjectFromExtrusion(Guid id, Extrusion extrusion, out RhinoNestObject rhinoNestObject)
        {
            rhinoNestObject = null;

            if (extrusion == null) return false;
            if (!extrusion.IsValid) return false;
            // Unlike the other factories, this one ignores the helper's return value; a null curve
            // is what signals failure here.
            CurveUtilities.ExtrusionToSingleCurve(extrusion, out Curve curve);
            if (curve == null) return false;

            List<Polyline> polylines =
            CurveUtilities.CurvesToPolylines(new List<Curve> { curve });

            Dictionary<Guid, List<Polyline>> polylinesById = new Dictionary<Guid, List<Polyline>>();
            polylinesById.Add(id, polylines);
            rhinoNestObject = new RhinoNestObject(curve, new List<Guid> { id }, polylinesById);

            return rhinoNestObject.IsValid();
        }


        /// <summary>
        /// Returns the Copies value only when every object shares it; otherwise, and for null or
        /// empty input, it returns -1. For copies of 5, 5 and 3, the loop stops at the third object
        /// and returns -1.
        /// </summary>
        public static int GetCommonCopies(RhinoNestObject[] objects)
        {
            int output = -1;

            if (objects == null) return output;
            if (objects.Length == 0) return output;

            output = objects[0].Parameters.Copies;
            if (objects.Length == 1) return output;

            for (int i = 1; i < objects.Length; i++)
            {
                if (objects[i].Parameters.Copies != output)
                    return -1;
            }
            return output;
        }
        /// <summary>
        /// Same rule applied to Priority: the shared value, or -1 for mixed, null or empty input.
        /// </summary>
        public static int GetCommonPriorities(RhinoNestObject[] objects)
        {
            int output = -1;

            if (objects == null) return output;
            if (objects.Length == 0) return output;

            output = objects[0].Parameters.Priority;
            if (objects.Length == 1) return output;

            for (int i = 1; i < objects.Length; i++)
            {
                if (objects[i].Parameters.Priority != output)
                    return -1;
            }
            return output;
        }
        /// <summary>
        /// Same rule applied to Orientation, with Unset standing for no objects or mixed values.
        /// </summary>
        public static ObjectOrientation GetCommonOrientation(RhinoNestObject[] objects)
        {
            ObjectOrientation output = ObjectOrientation.Unset;

            if (objects == null) return output;
            if (objects.Length == 0) return output;

            output = objects[0].Parameters.Orientation;
            if (objects.Length == 1) return output;

            for (int i = 1; i < objects.Length; i++)
            {
                if (objects[i].Parameters.Orientation != output)
                    return ObjectOrientation.Unset;
            }
            return output;
        }
        /// <summary>
        /// Same rule applied to Criterion, with Unset standing for no objects or mixed values.
        /// </summary>
        public static ObjectCriterion GetCommonCriterion(RhinoNestObject[] objects)
        {
            ObjectCriterion output = ObjectCriterion.Unset;

            if (objects == null) return output;
            if (objects.Length == 0) return output;

            output = objects[0].Parameters.Criterion;
            if (objects.Length == 1) return output;

            for (int i = 1; i < objects.Length; i++)
            {
                if (objects[i].Parameters.Criterion != output)
                    return ObjectCriterion.Unset;
            }
            return output;
        }
        /// <summary>
        /// Keeps the order and any repeats in indices, and skips indices past the end of the array.
        /// With five objects, the indices {4, 7, 1} give objects 4 and 1.
        /// </summary>
        public static RhinoNestObject[] GetRhinoNestObjectsByIndices(RhinoNestObject[] allRhinoNestObjects, int[] indices)
        {
            List<RhinoNestObject> selectedObjects = new List<RhinoNestObject>();
            foreach (var index in indices)
            {
                if (index < allRhinoNestObjects.Length)
                    selectedObjects.Add(allRhinoNestObjects[index]);
            }
            return selectedObjects.ToArray();
        }


        /// <summary>
        /// A part is usable only with a valid closed outline and at least one sub-object id.
        /// </summary>
        public bool IsValid()
        {
            if (_externalCurve == null) return false;
            if (!_externalCurve.IsValid) return false;
            if (!_externalCurve.IsClosed) return false;
            if (SubObjectsIds.Count == 0) return false;
            return true;
        }
        /// <summary>
        /// Built once and then cached. With no stored polylines, the outline curve alone is shown
        /// in the colour of the first sub-object. Otherwise, each sub-object's own polylines are
        /// shown in its object colour. Keys are List instances compared by reference, so
        /// sub-objects that share one list appear once, in the first one's colour.
        /// </summary>
        public Dictionary<List<Polyline>, Color> GetCurvesAndColorForPreview()
        {
            if (_curvesAndColorForPreview == null)
            {
                _curvesAndColorForPreview = new Dictionary<List<Polyline>, Color>();

                if (_allPolylines.Count == 0)
                {
                    // Requires at least one sub-object id that still resolves in the active
                    // document, since its attributes are read without a check.
                    var rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(SubObjectsIds[0]);
                    var polys = CurveUtilities.CurvesToPolylines(new Curve[] { _externalCurve });
                    _curvesAndColorForPreview.Add(polys, rhinoObject.Attributes.ObjectColor);
                }
                else
                {
                    foreach (var subObjId in SubObjectsIds)
                    {
                        var rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(subObjId);
                        // _allPolylines needs an entry for every sub-object id; the indexer throws
                        // KeyNotFoundException for a missing one.
                        if (!_curvesAndColorForPreview.ContainsKey(_allPolylines[subObjId]))
                        {
                            _curvesAndColorForPreview.Add(_allPolylines[subObjId], rhinoObject.Attributes.ObjectColor);
                        }
                    }
                }
            }
            return _curvesAndColorForPreview;
        }
    }

    #endregion
}
