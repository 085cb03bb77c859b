/*
 * Turns Rhino geometry of many kinds into curves, reduces a set of curves to one outer boundary,
 * and builds curve outlines from text through System.Drawing glyph paths. ExplodeToCurves picks a
 * converter by ObjectType: surfaces, breps and extrusions are meshed and their top-view mesh
 * outlines taken, and the *ToSingleCurve wrappers pass the resulting list to SingleOuterCurve.
 * Other helpers group selected document objects by containment, count nesting depth, cut gaps into
 * curves and bridge them, offset and validate curves. Many methods read RhinoDoc.ActiveDoc for its
 * model tolerance or objects, so an active document must exist. The two fonts are set once by the
 * static constructor and shared by the text-outline methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace CurveHelpers
{
    /// <summary>
    /// Stateless apart from the two fonts, so every method can be called in any order once the
    /// static constructor has run.
    /// </summary>
    internal static class CurveUtilities
    {
        /// <summary>
        /// Only the FontFamily and Style of these fonts are read when glyphs are built
        /// (CharacterToCurves passes the requested height as the em size), so the point sizes given
        /// here do not affect curve size.
        /// </summary>
        private static readonly Font singleStrokeFont;
        private static readonly Font regularFont;

        /// <summary>
        /// Runs once before first use of the class. If the created single-stroke font does not
        /// report a name containing the expected text (compared in lower case), a message goes to
        /// the command line and the field is replaced with a font of the regular family, so
        /// single-stroke requests then give ordinary filled outlines.
        /// </summary>
        static CurveUtilities()
        {
            // Single stroke font
            singleStrokeFont = new Font(StringResources.ReadString(52), 15f);
            regularFont = new Font(StringResources.ReadString(73), 1f);

            if (!singleStrokeFont.Name.ToLower().Contains(StringResources.ReadString(84)))
            {
                RhinoApp.WriteLine(RNLocalization.Localize.sThere_is_no_single_stroke_font_registered_please_install_SSUnishape_ttf);
                singleStrokeFont = new Font(StringResources.ReadString(73), 1f);
            }
        }

        /// <summary>
        /// A closed, non-null curve counts as outer when no other curve contains it, tested in
        /// WorldXY at the document's absolute tolerance. Success needs exactly one outer curve.
        /// Example: a rectangle with two holes gives one outer curve and returns true; two separate
        /// rectangles give two and return false. Open curves are never outer, though they are still
        /// tested as possible containers. The check is pairwise, so cost grows with the square of
        /// the count.
        /// </summary>
        internal static bool SingleOuterCurve(IEnumerable<Curve> curves, out Curve outerCurve)
        {
            outerCurve = null;
            if (curves == null)
            {
                return false;
            }
            // Materialises the sequence once so the index-based loops below do not enumerate it
            // again.
            Curve[] curveArray = curves as Curve[] ?? curves.ToArray<Curve>();
            if (!curveArray.Any<Curve>())
            {
                return false;
            }
            List<Curve> outerCurves = new List<Curve>();
            for (int i = 0; i <= curveArray.Count<Curve>() - 1; i++)
            {
                Curve curve = curveArray[i];
                if (curve != null && curve.IsClosed)
                {
                    bool isOuter = true;
                    for (int j = 0; j <= curveArray.Length - 1; j++)
                    {
                        if (j != i)
                        {
                            Curve other = curveArray[j];
                            if (other != null &&
                                Curve.PlanarClosedCurveRelationship(curve, other, Plane.WorldXY, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) == RegionContainment.AInsideB)
                            {
                                isOuter = false;
                                break;
                            }
                        }
                    }
                    if (isOuter)
                    {
                        outerCurves.Add(curve);
                    }
                }
            }
            // A duplicate is returned so the caller owns a curve that does not alias the input
            // list.
            if (outerCurves.Count == 1)
            {
                outerCurve = outerCurves[0].DuplicateCurve();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chooses a converter by ObjectType. Points give a fixed square, curves a single
        /// duplicate, and the other handled kinds go through their own converters. The result is
        /// true only when a non-empty list comes back; on failure curves may be null or empty.
        /// </summary>
        internal static bool ExplodeToCurves(GeometryBase geometry, out List<Curve> curves)
        {
            curves = null;
            if (geometry == null)
            {
                return false;
            }
            switch (geometry.ObjectType)
            {
                // These kinds have no outline here: break leaves curves null, so the final check
                // returns false.
                case ObjectType.None:
                case ObjectType.PointSet:
                case ObjectType.Light:
                case ObjectType.InstanceDefinition:
                case ObjectType.InstanceReference:
                    break;
                case ObjectType.Point:
                    Rhino.Geometry.Point point = geometry as Rhino.Geometry.Point;
                    if (point == null)
                    {
                        break;
                    }
                    PointToSquareCurves(point.Location, out curves);
                    break;
                case ObjectType.Curve:
                    Curve curve = geometry as Curve;
                    if (curve == null)
                    {
                        break;
                    }
                    curves = new List<Curve> { curve.DuplicateCurve() };
                    break;
                case ObjectType.Surface:
                    SurfaceToCurves(geometry as Surface, out curves);
                    break;
                case ObjectType.Brep:
                    BrepToCurves(geometry as Brep, out curves);
                    break;
                case ObjectType.Mesh:
                    MeshOutlineCurves(geometry as Mesh, out curves);
                    break;
                case ObjectType.Annotation:
                    AnnotationToCurves(geometry as AnnotationBase, out curves);
                    break;
                case ObjectType.TextDot:
                    TextDotToCurves(geometry as TextDot, out curves);
                    break;
                case ObjectType.Hatch:
                    HatchToCurves(geometry as Hatch, out curves);
                    break;
                case ObjectType.Extrusion:
                    ExtrusionToCurves(geometry as Extrusion, out curves);
                    break;
                // Kinds not listed at all return false at once, with curves still null.
                default:
                    return false;
            }
            return curves != null && curves.Any<Curve>();
        }

        /// <summary>
        /// Gives one closed planar curve per input, at the same index, or null where the input
        /// cannot be converted. The result is true when at least one entry is non-null. An empty
        /// list gives an empty array and false.
        /// </summary>
        internal static bool ConvertToCurves(IList<GeometryBase> geometries, out Curve[] curves)
        {
            curves = new Curve[geometries.Count];
            if (!geometries.Any<GeometryBase>())
            {
                return false;
            }
            for (int i = 0; i < geometries.Count; i++)
            {
                GeometryBase geometryBase = geometries[i];
                curves[i] = null;
                if (geometryBase != null)
                {
                    switch (geometryBase.ObjectType)
                    {
                        case ObjectType.Curve:
                            {
                                Curve curve = geometryBase as Curve;
                                if (curve != null)
                                {
                                    // The input curve is duplicated before being closed or
                                    // projected, so the caller's geometry is never changed.
                                    Curve closedCurve = curve.DuplicateCurve();
                                    if (!closedCurve.IsClosed)
                                    {
                                        // An open curve is closed by a straight line from its end
                                        // back to its start; if joining does not give exactly one
                                        // curve, the break leaves this slot null.
                                        LineCurve closingLine = new LineCurve(closedCurve.PointAtStart, closedCurve.PointAtEnd);
                                        Curve[] joined = Curve.JoinCurves(new Curve[]
                                        {
                                            closedCurve,
                                            closingLine
                                        });
                                        if (joined == null || joined.Count<Curve>() != 1)
                                        {
                                            break;
                                        }
                                        closedCurve = joined[0];
                                    }
                                    if (!closedCurve.IsPlanar())
                                    {
                                        // Three points at the domain minimum, quarter and midpoint
                                        // define the projection plane. Example: domain [0,4]
                                        // samples parameters 0, 1 and 2.
                                        Point3d start = closedCurve.PointAt(closedCurve.Domain.Min);
                                        Point3d threePointsMid = closedCurve.PointAt((closedCurve.Domain.Min + closedCurve.Domain.Mid) / 2.0);
                                        Point3d end = closedCurve.PointAt(closedCurve.Domain.Mid);
                                        Plane plane = new Plane(start, threePointsMid, end);
                                        closedCurve.Transform(Transform.PlanarProjection(plane));
                                    }
                                    curves[i] = closedCurve;
                                }
                                break;
                            }
                        case ObjectType.Brep:
                            {
                                Brep brep = geometryBase as Brep;
                                // Breps and extrusions are reduced to the boundary of their
                                // largest planar face, which may be null.
                                curves[i] = LargestPlanarFaceBoundary(brep);
                                break;
                            }
                        case ObjectType.Extrusion:
                            {
                                Extrusion extrusion = geometryBase as Extrusion;
                                if (extrusion != null)
                                {
                                    curves[i] = LargestPlanarFaceBoundary(extrusion.ToBrep());
                                }
                                break;
                            }
                        case ObjectType.Mesh:
                            {
                                Mesh mesh = geometryBase as Mesh;
                                Curve outline;
                                // Meshes and hatches count only when SingleOuterCurve finds
                                // exactly one outer loop.
                                if (mesh != null && MeshToSingleCurve(mesh, out outline))
                                {
                                    curves[i] = outline.DuplicateCurve();
                                }
                                break;
                            }
                        case ObjectType.Hatch:
                            {
                                Hatch hatch = geometryBase as Hatch;
                                Curve outline;
                                if (hatch != null && HatchToSingleCurve(hatch, out outline))
                                {
                                    curves[i] = outline.DuplicateCurve();
                                }
                                break;
                            }
                        case ObjectType.Annotation:
                            {
                                // Only plain text entities are handled; other annotations, such as
                                // dimensions, leave the slot null.
                                TextEntity textEntity = geometryBase as TextEntity;
                                if (textEntity != null)
                                {
                                    // The world-aligned bounding box corners are passed with the
                                    // text plane, so the rectangle is built in the text's own
                                    // plane.
                                    BoundingBox boundingBox = textEntity.GetBoundingBox(true);
                                    Rectangle3d rectangle3d = new Rectangle3d(textEntity.Plane, boundingBox.Min, boundingBox.Max);
                                    curves[i] = rectangle3d.ToNurbsCurve();
                                }
                                break;
                            }
                    }
                }
            }
            return curves.Any<Curve>(c => c != null);
        }

        /// <summary>
        /// LinearDimension is tested before TextEntity; any other annotation type returns false
        /// with curves null.
        /// </summary>
        internal static bool AnnotationToCurves(AnnotationBase annotation, out List<Curve> curves)
        {
            curves = null;
            if (annotation == null)
            {
                return false;
            }
            if (annotation is LinearDimension)
            {
                return DimensionToCurves(annotation as LinearDimension, out curves);
            }
            if (annotation is TextEntity)
            {
                return TextToCurves(annotation as TextEntity, out curves);
            }
            return false;
        }

        /// <summary>
        /// A dimension becomes the curves of its displayed text set on the dimension's plane,
        /// plus a line between the two extension-line ends. If the text explodes to nothing, the
        /// line is not added either.
        /// </summary>
        internal static bool DimensionToCurves(LinearDimension dimension, out List<Curve> curves)
        {
            curves = null;
            if (dimension == null || !dimension.IsValid)
            {
                return false;
            }
            // A temporary text entity carries the dimension's plain text, plane and height so the
            // same explode path as ordinary text can be used.
            TextEntity textEntity = new TextEntity();
            textEntity.Text = dimension.PlainText;
            textEntity.Plane = new Plane(dimension.Plane);
            textEntity.TextHeight = dimension.TextHeight;
            if (TextToCurves(textEntity, out curves))
            {
                curves.Add(new LineCurve(dimension.ExtensionLine1End, dimension.ExtensionLine2End));
            }
            return curves != null && curves.Any<Curve>();
        }

        /// <summary>
        /// Expects a non-null entity; each exploded glyph outline becomes one entry, and the result
        /// is true when at least one exists.
        /// </summary>
        internal static bool TextToCurves(TextEntity text, out List<Curve> curves)
        {
            curves = text.Explode().ToList<Curve>();
            return curves.Any<Curve>();
        }

        /// <summary>
        /// Outlines are the mesh silhouette seen along WorldXY, so a tilted or vertical mesh gives
        /// its top-view footprint rather than its true edges. Each outline polyline becomes a NURBS
        /// curve.
        /// </summary>
        internal static bool MeshOutlineCurves(Mesh mesh, out List<Curve> curves)
        {
            curves = null;
            if (mesh == null)
            {
                return false;
            }
            if (!mesh.IsValid)
            {
                return false;
            }
            Polyline[] outlines = mesh.GetOutlines(Plane.WorldXY);
            if (outlines == null || !outlines.Any<Polyline>())
            {
                return false;
            }
            curves = (from outline in outlines
                      select outline.ToNurbsCurve()).Cast<Curve>().ToList<Curve>();
            return true;
        }

        /// <summary>
        /// A point has no size, so it is given a fixed 2 by 2 square in model units. Example: point
        /// (5,3,1) gives corners (4,2,1) and (6,4,1).
        /// </summary>
        internal static bool PointToSquareCurves(Point3d point, out List<Curve> curves)
        {
            curves = null;
            if (Point3d.Unset == point)
            {
                return false;
            }
            if (!point.IsValid)
            {
                return false;
            }
            // This builds a square of side 2 centred on the point, lying in a plane parallel to
            // WorldXY, with [-1,1] along both axes.
            Interval interval = new Interval(-1.0, 1.0);
            Plane p = new Plane(point, Vector3d.XAxis, Vector3d.YAxis);
            Rectangle3d rectangle3d = new Rectangle3d(p, interval, interval);
            curves = new List<Curve>
            {
                rectangle3d.ToNurbsCurve()
            };
            return true;
        }

        /// <summary>
        /// Explodes the dot text at the dot's location and wraps it in a rounded outline: two half
        /// circles of radius half the text height on the left and right edges of the text box, and
        /// two lines joining their matching ends. Example: a text box spanning X 0..10 and Y 0..2
        /// gives radius 1 and arc centres (0,1,0) and (10,1,0). The arc centres use Z 0, whatever
        /// the dot's height.
        /// </summary>
        internal static bool TextDotToCurves(TextDot textDot, out List<Curve> curves)
        {
            curves = null;
            if (textDot == null)
            {
                return false;
            }
            if (!textDot.IsValid)
            {
                return false;
            }
            TextEntity textEntity = new TextEntity();
            textEntity.Plane = new Plane(textDot.Point, Vector3d.XAxis, Vector3d.YAxis);
            textEntity.Text = textDot.Text;
            curves = textEntity.Explode().ToList<Curve>();
            // Starting from an empty box lets the first union take that curve's box unchanged.
            BoundingBox boundingBox = BoundingBox.Empty;
            foreach (Curve curve in curves)
            {
                boundingBox.Union(curve.GetBoundingBox(true));
            }
            Point3d leftCenter = new Point3d(boundingBox.Min.X, (boundingBox.Min.Y + boundingBox.Max.Y) / 2.0, 0.0);
            Point3d rightCenter = new Point3d(boundingBox.Max.X, (boundingBox.Min.Y + boundingBox.Max.Y) / 2.0, 0.0);
            Arc leftArc = new Arc(new Plane(Point3d.Origin, -Vector3d.YAxis, -Vector3d.XAxis), leftCenter, boundingBox.Center.Y - boundingBox.Min.Y, Math.PI);
            Arc rightArc = new Arc(new Plane(Point3d.Origin, Vector3d.YAxis, Vector3d.XAxis), rightCenter, boundingBox.Center.Y - boundingBox.Min.Y, Math.PI);
            LineCurve topLine = new LineCurve(leftArc.StartPoint, rightArc.EndPoint);
            LineCurve bottomLine = new LineCurve(leftArc.EndPoint, rightArc.StartPoint);
            curves.Add(leftArc.ToNurbsCurve());
            curves.Add(rightArc.ToNurbsCurve());
            curves.Add(topLine);
            curves.Add(bottomLine);
            return true;
        }

        /// <summary>
        /// Unlike most converters, curves starts as an empty list rather than null, so callers get
        /// an empty list on failure.
        /// </summary>
        internal static bool ExtrusionToCurves(Extrusion extrusion, out List<Curve> curves)
        {
            curves = new List<Curve>();
            if (extrusion == null || !extrusion.IsValid)
            {
                return false;
            }
            Brep brep = extrusion.ToBrep();
            if (brep == null || !brep.IsValid)
            {
                return false;
            }
            BrepToCurves(brep, out curves);
            return curves != null && curves.Any<Curve>();
        }

        /// <summary>
        /// Outer boundary loops are added before inner ones, so the outer boundaries come first in
        /// the list.
        /// </summary>
        internal static bool HatchToCurves(Hatch hatch, out List<Curve> curves)
        {
            curves = new List<Curve>();
            if (hatch == null)
            {
                return false;
            }
            curves.AddRange(hatch.Get3dCurves(true));
            curves.AddRange(hatch.Get3dCurves(false));
            return curves.Any<Curve>();
        }

        /// <summary>
        /// Meshes the surface with smooth settings and merges all parts into one mesh so a single
        /// outline pass covers them. A meshing failure returns false; there is no second method as
        /// BrepToCurves has.
        /// </summary>
        internal static bool SurfaceToCurves(Surface surface, out List<Curve> curves)
        {
            curves = null;
            if (surface == null)
            {
                return false;
            }
            Mesh[] meshes = Mesh.CreateFromBrep(surface.ToBrep(), MeshingParameters.Smooth);
            if (meshes == null)
            {
                return false;
            }
            Mesh mesh = new Mesh();
            foreach (Mesh value in meshes)
            {
                mesh.Append(value);
            }
            return MeshOutlineCurves(mesh, out curves);
        }

        /// <summary>
        /// Same meshing path as SurfaceToCurves; when the mesh gives no outline, the brep's outline
        /// curves from an extension method are used instead.
        /// </summary>
        internal static bool BrepToCurves(Brep brep, out List<Curve> curves)
        {
            curves = null;
            if (brep == null)
            {
                return false;
            }
            Mesh[] meshes = Mesh.CreateFromBrep(brep, MeshingParameters.Smooth);
            if (meshes == null)
            {
                return false;
            }
            Mesh mesh = new Mesh();
            foreach (Mesh value in meshes)
            {
                mesh.Append(value);
            }
            if (!MeshOutlineCurves(mesh, out curves) || curves == null || !curves.Any<Curve>())
            {
                curves = RhinoNestKernel.Tools.ExtensionMethods.GetOutlineCurves(brep).ToList<Curve>();
            }
            return curves.Any<Curve>();
        }

        /// <summary>
        /// Walks the faces that are planar within twice the document tolerance and keeps the face
        /// with the largest area. Its adjacent edges are joined; when they form several loops (an
        /// outer edge plus holes), the loop enclosing the largest area is returned. Example: a 10
        /// by 20 by 5 box has two 200-unit faces, and the first one found wins because only a
        /// strictly larger area replaces it. The area is recorded before the join, so a face whose
        /// edges fail to join still keeps smaller faces from being chosen.
        /// </summary>
        internal static Curve LargestPlanarFaceBoundary(Brep brep)
        {
            if (brep == null || !brep.Faces.Any<BrepFace>())
            {
                return null;
            }
            double largestFaceArea = double.MinValue;
            Curve result = null;
            for (int i = 0; i < brep.Faces.Count; i++)
            {
                BrepFace brepFace = brep.Faces[i];
                if (brepFace.IsPlanar(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * 2.0))
                {
                    AreaMassProperties faceProperties = AreaMassProperties.Compute(brepFace);
                    if (faceProperties != null)
                    {
                        double area = faceProperties.Area;
                        if (area > largestFaceArea)
                        {
                            largestFaceArea = area;
                            List<Curve> edges = new List<Curve>();
                            foreach (int edgeIndex in brepFace.AdjacentEdges())
                            {
                                edges.Add(brep.Edges[edgeIndex]);
                            }
                            Curve[] joined = Curve.JoinCurves(edges);
                            if (joined != null && joined.Any<Curve>())
                            {
                                double largestCurveArea = double.MinValue;
                                Curve boundary = null;
                                // With a single loop there is nothing to compare, so no area is
                                // computed.
                                if (joined.Count<Curve>() > 1)
                                {
                                    foreach (Curve candidate in joined)
                                    {
                                        AreaMassProperties curveProperties = AreaMassProperties.Compute(candidate);
                                        if (curveProperties != null)
                                        {
                                            double curveArea = curveProperties.Area;
                                            if (curveArea > largestCurveArea)
                                            {
                                                largestCurveArea = curveArea;
                                                boundary = candidate;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    boundary = joined[0];
                                }
                                result = boundary;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// One exploded curve is returned as it is, even if open; with several, SingleOuterCurve
        /// must find exactly one closed outer curve. The full list is returned through curves
        /// either way.
        /// </summary>
        internal static bool GeometryToSingleCurve(GeometryBase geometry, out Curve curve, out List<Curve> curves)
        {
            ExplodeToCurves(geometry, out curves);
            if (curves == null || !curves.Any<Curve>())
            {
                curve = null;
                return false;
            }
            if (curves.Count == 1)
            {
                curve = curves[0];
                return true;
            }
            return SingleOuterCurve(curves, out curve);
        }

        /// <summary>
        /// The wrappers below explode the input with the matching converter and pass the list on; a
        /// null or empty list makes SingleOuterCurve return false.
        /// </summary>
        internal static bool AnnotationToSingleCurve(AnnotationBase annotation, out Curve curve)
        {
            AnnotationToCurves(annotation, out var list);
            return SingleOuterCurve(list, out curve);
        }

        internal static bool DimensionToSingleCurve(LinearDimension dimension, out Curve curve)
        {
            DimensionToCurves(dimension, out var list);
            return SingleOuterCurve(list, out curve);
        }

        internal static bool TextToSingleCurve(TextEntity text, out Curve curve)
        {
            TextToCurves(text, out var list);
            return SingleOuterCurve(list, out curve);
        }

        internal static bool MeshToSingleCurve(Mesh mesh, out Curve curve)
        {
            MeshOutlineCurves(mesh, out var list);
            return SingleOuterCurve(list, out curve);
        }

        /// <summary>
        /// Returns nothing; callers learn of failure only by curve being null.
        /// </summary>
        internal static void ExtrusionToSingleCurve(Extrusion extrusion, out Curve curve)
        {
            ExtrusionToCurves(extrusion, out var list);
            SingleOuterCurve(list, out curve);
        }

        internal static bool HatchToSingleCurve(Hatch hatch, out Curve curve)
        {
            HatchToCurves(hatch, out var list);
            return SingleOuterCurve(list, out curve);
        }

        /// <summary>
        /// Stops early when the surface yields no outline, so SingleOuterCurve never sees a null
        /// list here.
        /// </summary>
        internal static bool SurfaceToSingleCurve(Surface surface, out Curve curve)
        {
            curve = null;
            if (!SurfaceToCurves(surface, out var curves))
                return false;
            return SingleOuterCurve(curves.ToArray(), out curve);
        }

        internal static bool BrepToSingleCurve(Brep brep, out Curve curve)
        {
            BrepToCurves(brep, out var list);
            return SingleOuterCurve(list, out curve);
        }

        /// <summary>
        /// Returns one polyline per input curve, in the same order, or null for a null or empty
        /// input. Each curve is divided with an angle limit of one degree, a minimum edge length of
        /// 0.1 and its start point kept, then segments are merged with a 0.1 tolerance.
        /// </summary>
        internal static List<Polyline> CurvesToPolylines(IEnumerable<Curve> curves)
        {
            if (curves == null)
            {
                return null;
            }
            Curve[] curveArray = curves as Curve[] ?? curves.ToArray<Curve>();
            if (!curveArray.Any<Curve>())
            {
                return null;
            }
            List<Polyline> polylines = new List<Polyline>();
            for (int i = 0; i < curveArray.Length; i++)
            {
                Curve curve = curveArray[i];
                // If the curve gives no PolylineCurve, or it cannot be read as one polyline, an
                // empty polyline is added, so the indices stay aligned with the input.
                Polyline polyline = null;
                curve.ToPolyline(10, 10, RhinoMath.ToRadians(1.0), 0.1, 0.1, 0.0, 0.1, 0.0, true)?.TryGetPolyline(out polyline);
                polyline = polyline ?? new Polyline();
                polyline.ReduceSegments(0.1);
                polylines.Add(polyline);
            }
            return polylines;
        }

        /// <summary>
        /// Every closed curve not inside another selected curve is treated as a part outline. Every
        /// other selected object that lies inside that outline is added to the outline's first
        /// group, or to a new group made for an outline that has none. Nothing is moved or copied;
        /// only group membership changes.
        /// </summary>
        internal static bool GroupEnclosedObjects(ObjRef[] objRefs)
        {
            if (objRefs == null)
            {
                return false;
            }
            List<ObjRef> outerObjects = new List<ObjRef>();
            List<ObjRef> otherObjects = new List<ObjRef>();
            // Every object starts as a candidate member; outer outlines are removed below so they
            // are never grouped into one another.
            otherObjects.AddRange(objRefs);
            for (int i = 0; i <= objRefs.Length - 1; i++)
            {
                // Curve() returns null for non-curve objects, which are then never outlines but
                // remain candidate members.
                Curve curve = objRefs[i].Curve();
                if (curve != null)
                {
                    if (curve.IsClosed)
                    {
                        bool isOuter = true;
                        for (int j = 0; j <= objRefs.Length - 1; j++)
                        {
                            if (j != i)
                            {
                                Curve other = objRefs[j].Curve();
                                if (other != null)
                                {
                                    // The same pairwise containment rule as SingleOuterCurve
                                    // decides which closed curves are outlines.
                                    if (Curve.PlanarClosedCurveRelationship(curve, other, Plane.WorldXY, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) == RegionContainment.AInsideB)
                                    {
                                        isOuter = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (isOuter)
                        {
                            outerObjects.Add(objRefs[i]);
                            otherObjects.Remove(objRefs[i]);
                        }
                    }
                }
            }
            foreach (ObjRef objRef in outerObjects)
            {
                Curve outerCurve = objRef.Curve();
                int[] groupList = objRef.Object().Attributes.GetGroupList();
                // When the outline has no group, a new group is made for it.
                int groupIndex = -1;
                if (groupList.Count<int>() > 0)
                {
                    groupIndex = groupList[0];
                }
                else
                {
                    groupIndex = RhinoDoc.ActiveDoc.Groups.Add();
                    RhinoDoc.ActiveDoc.Groups.AddToGroup(groupIndex, objRef.ObjectId);
                }
                // Each remaining object is tested against this outline; an object inside several
                // outlines is added to each of their groups.
                for (int k = 0; k <= otherObjects.Count - 1; k++)
                {
                    bool checkBoundingBox = true;
                    if (otherObjects[k].Object().Geometry is Curve)
                    {
                        Curve innerCurve = otherObjects[k].Curve();
                        if (innerCurve == null)
                        {
                            break;
                        }
                        if (!innerCurve.IsClosed)
                        {
                            // An open curve is sampled at 51 points (50 segments including both
                            // ends); it joins the group only if no sample lies outside the
                            // outline, so points on the outline still count.
                            double[] parameters = innerCurve.DivideByCount(50, true);
                            bool isInside = true;
                            outerCurve.TryGetPlane(out Plane plane);
                            for (int l = 0; l <= 50; l++)
                            {
                                if (outerCurve.Contains(innerCurve.PointAt(parameters[l])) == PointContainment.Outside)
                                {
                                    isInside = false;
                                    break;
                                }
                            }
                            if (isInside)
                            {
                                ObjectAttributes attributes = otherObjects[k].Object().Attributes;
                                attributes.AddToGroup(groupIndex);
                                RhinoDoc.ActiveDoc.Objects.ModifyAttributes(otherObjects[k], attributes, true);
                            }
                        }
                        else
                        {
                            // A closed curve wholly inside joins the group and skips the box test;
                            // otherwise it still falls through to the bounding box test below.
                            if (Curve.PlanarClosedCurveRelationship(outerCurve, innerCurve, Plane.WorldXY, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) == RegionContainment.BInsideA)
                            {
                                ObjectAttributes attributes = otherObjects[k].Object().Attributes;
                                attributes.AddToGroup(groupIndex);
                                RhinoDoc.ActiveDoc.Objects.ModifyAttributes(otherObjects[k], attributes, true);
                                checkBoundingBox = false;
                            }
                        }
                    }
                    if (checkBoundingBox)
                    {
                        // Non-curve objects, and closed curves that failed the test above, are
                        // judged only by their box's minimum and maximum corners, both of which
                        // must lie strictly inside the outline.
                        BoundingBox boundingBox = otherObjects[k].Object().Geometry.GetBoundingBox(true);
                        if (outerCurve.Contains(boundingBox.Min) == PointContainment.Inside && outerCurve.Contains(boundingBox.Max) == PointContainment.Inside)
                        {
                            ObjectAttributes attributes = otherObjects[k].Object().Attributes;
                            attributes.AddToGroup(groupIndex);
                            RhinoDoc.ActiveDoc.Objects.ModifyAttributes(otherObjects[k], attributes, true);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Maps each non-null curve to the number of other curves that contain it, tested in
        /// WorldXY with a fixed 0.001 tolerance rather than the document tolerance. Example: a
        /// square inside a circle inside a rectangle gives 2, 1 and 0. Curves are compared by
        /// reference, and the same instance listed twice makes Dictionary.Add throw. A null
        /// collection gives an empty map.
        /// </summary>
        internal static Dictionary<Curve, int> CountEnclosingCurves(ICollection<Curve> curves)
        {
            Dictionary<Curve, int> dictionary = new Dictionary<Curve, int>();
            if (curves == null)
            {
                return dictionary;
            }
            foreach (Curve curve in curves)
            {
                if (curve != null)
                {
                    dictionary.Add(curve, 0);
                    foreach (Curve other in curves)
                    {
                        if (other != null && curve != other &&
                            Curve.PlanarClosedCurveRelationship(curve, other, Plane.WorldXY, 0.001) == RegionContainment.AInsideB)
                        {
                            dictionary[curve]++;
                        }
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Inverts the containment counts into lists keyed by depth, with 0 for curves inside
        /// nothing. Example: the square, circle and rectangle above give {0: rectangle, 1: circle,
        /// 2: square}.
        /// </summary>
        internal static Dictionary<int, List<Curve>> GroupCurvesByNestingDepth(ICollection<Curve> curves)
        {
            Dictionary<int, List<Curve>> dictionary = new Dictionary<int, List<Curve>>();
            foreach (KeyValuePair<Curve, int> keyValuePair in CountEnclosingCurves(curves))
            {
                if (dictionary.ContainsKey(keyValuePair.Value))
                {
                    dictionary[keyValuePair.Value].Add(keyValuePair.Key);
                }
                else
                {
                    dictionary.Add(keyValuePair.Value, new List<Curve>
                    {
                        keyValuePair.Key
                    });
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Returns null when the id is not found or the object is not a curve. A planar curve is
        /// returned in whatever plane it lies in; only a non-planar one is projected flat onto
        /// WorldXY.
        /// </summary>
        internal static Curve GetPlanarCurveById(Guid id)
        {
            RhinoObject rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(id);
            if (rhinoObject == null)
            {
                return null;
            }
            Curve curve = rhinoObject.Geometry as Curve;
            if (curve != null && !curve.IsPlanar())
            {
                curve.Transform(Transform.PlanarProjection(Plane.WorldXY));
            }
            return curve;
        }

        /// <summary>
        /// Only text entities have an origin here; every other annotation gives Point3d.Unset.
        /// </summary>
        internal static Point3d GetTextOrigin(AnnotationBase annotation)
        {
            if (annotation is TextEntity)
            {
                return (annotation as TextEntity).Plane.Origin;
            }
            return Point3d.Unset;
        }

        /// <summary>
        /// Gives one reference point per object: a point's location, a point cloud's box centre, a
        /// text origin, a dot's point, or a hatch's box minimum corner. Curves, breps, meshes and
        /// missing ids give Point3d.Unset.
        /// </summary>
        internal static Point3d GetObjectAnchorPoint(Guid id)
        {
            RhinoObject rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(id);
            if (rhinoObject == null)
            {
                return Point3d.Unset;
            }
            switch (rhinoObject.ObjectType)
            {
                case ObjectType.Point:
                    {
                        PointObject pointObject = rhinoObject as PointObject;
                        if (pointObject != null)
                        {
                            return pointObject.PointGeometry.Location;
                        }
                        break;
                    }
                case ObjectType.PointSet:
                    {
                        PointCloud pointCloud = rhinoObject.Geometry as PointCloud;
                        if (pointCloud != null && pointCloud.Any<PointCloudItem>())
                        {
                            return pointCloud.GetBoundingBox(true).Center;
                        }
                        break;
                    }
                case ObjectType.Annotation:
                    {
                        AnnotationBase annotationBase = rhinoObject.Geometry as AnnotationBase;
                        if (annotationBase != null)
                        {
                            return GetTextOrigin(annotationBase);
                        }
                        break;
                    }
                case ObjectType.TextDot:
                    {
                        TextDot textDot = rhinoObject.Geometry as TextDot;
                        if (textDot != null)
                        {
                            return textDot.Point;
                        }
                        break;
                    }
                case ObjectType.Hatch:
                    {
                        Hatch hatch = rhinoObject.Geometry as Hatch;
                        if (hatch != null)
                        {
                            return hatch.GetBoundingBox(true).Min;
                        }
                        break;
                    }
            }
            return Point3d.Unset;
        }

        internal static bool BuildGapBridgeCurves(Curve curveA, Curve curveB, Point3d point, double gapWidth, out Curve[] bridgeCurves)
        {
            bridgeCurves = new Curve[3];
            curveA.ClosestPoint(point, out double parameter);
            Point3d pt = curveA.PointAt(parameter);
            LineCurve centerLine = new LineCurve(pt, point);
            Point3d center = (pt + point) / 2.0;
            if (!curveA.TryGetPlane(out Plane plane))
            {
                return false;
            }
            plane = new Plane(center, pt - point, Vector3d.CrossProduct(pt - point, plane.Normal));
            Transform shiftUp = Transform.Translation(plane.YAxis * gapWidth / 2.0);
            Transform shiftDown = Transform.Translation(plane.YAxis * -gapWidth / 2.0);
            // Scaling only along the plane X axis leaves the Y offset unchanged, so the order of
            // stretch and shift does not matter.
            Transform stretch = Transform.Scale(plane, 20.0, 1.0, 1.0);
            LineCurve upperLine = new LineCurve(centerLine);
            LineCurve lowerLine = new LineCurve(centerLine);
            upperLine.Transform(stretch * shiftUp);
            lowerLine.Transform(stretch * shiftDown);
            if (!FitLineBetweenCurves(curveA, curveB, ref upperLine))
            {
                return false;
            }
            if (!FitLineBetweenCurves(curveA, curveB, ref lowerLine))
            {
                return false;
            }
            bridgeCurves[0] = upperLine;
            bridgeCurves[1] = centerLine;
            bridgeCurves[2] = lowerLine;
            return true;
        }

        /// <summary>
        /// Cuts a gap of gapLength centred on the point nearest the given point. pieces[0] is the
        /// removed gap segment; the kept parts follow. Example: an open line of length 10, point at
        /// length 5, gap 2 gives pieces 4..6, 0..4 and 6..10. A gap below 0.001 fails; a gap at
        /// least as long as the curve returns the original curve alone in a three-slot array with
        /// two nulls.
        /// </summary>
        internal static bool SplitCurveAroundPoint(Curve curve, Point3d point, double gapLength, out Curve[] curves)
        {
            List<Curve> pieces = new List<Curve>();
            curves = new Curve[3];
            if (curve == null)
            {
                return false;
            }
            if (Math.Abs(gapLength) < 0.001)
            {
                return false;
            }
            if (gapLength >= curve.GetLength())
            {
                curves[0] = curve;
                return true;
            }
            double halfGap = gapLength / 2.0;
            Curve duplicate = curve.DuplicateCurve();
            if (!curve.ClosestPoint(point, out double t))
            {
                return false;
            }
            double t2;
            double t3;
            Point3d pt = default(Point3d);
            Point3d pt2 = default(Point3d);
            // The length from the start to the nearest point decides whether the gap reaches past
            // either end of an open curve.
            double lengthToPoint = duplicate.GetLength(new Interval(duplicate.Domain.Min, t));
            if (duplicate.IsClosed)
            {
                // Moving the seam of the duplicate to the nearest point lets the gap ends be
                // measured as halfGap before and after it, even across the original seam.
                if (duplicate.ChangeClosedCurveSeam(t))
                {
                    pt = duplicate.PointAtLength(duplicate.GetLength() - halfGap);
                    pt2 = duplicate.PointAtLength(halfGap);
                }
            }
            else if (lengthToPoint < halfGap)
            {
                // Near the start the gap is clamped to begin at the start point: it ends halfGap
                // past the nearest point, or a full gapLength from the start when the point is the
                // start itself. The end is handled the same way below.
                if (t == duplicate.Domain.Min)
                {
                    pt2 = duplicate.PointAtLength(halfGap * 2.0);
                }
                else
                {
                    pt2 = duplicate.Split(t)[1].PointAtLength(halfGap);
                }
                pt = duplicate.PointAtStart;
            }
            else if (lengthToPoint + halfGap > duplicate.GetLength())
            {
                if (t == duplicate.Domain.Max)
                {
                    pt = duplicate.PointAtLength(duplicate.GetLength() - halfGap * 2.0);
                }
                else
                {
                    Curve[] split = duplicate.Split(t);
                    split[0].Reverse();
                    pt = split[0].PointAtLength(halfGap);
                }
                pt2 = duplicate.PointAtEnd;
            }
            else
            {
                // Reversing the first half lets PointAtLength measure halfGap backwards from the
                // nearest point.
                Curve[] split = duplicate.Split(t);
                split[0].Reverse();
                pt = split[0].PointAtLength(halfGap);
                pt2 = split[1].PointAtLength(halfGap);
            }
            // The gap ends are found on the duplicate, so their parameters are looked up again on
            // the original curve before trimming it.
            curve.ClosestPoint(pt, out t2);
            curve.ClosestPoint(pt2, out t3);
            pieces.Add(curve.Trim(t2, t3));
            if (duplicate.IsClosed)
            {
                // On a closed curve the trim from t3 back to t2 runs across the seam and gives the
                // single kept piece.
                pieces.Add(curve.Trim(t3, t2));
            }
            else
            {
                if (curve.Domain.Min < t2)
                {
                    pieces.Add(curve.Trim(curve.Domain.Min, t2));
                }
                if (t3 < curve.Domain.Max)
                {
                    pieces.Add(curve.Trim(t3, curve.Domain.Max));
                }
            }
            curves = pieces.ToArray();
            return true;
        }

        /// <summary>
        /// Removes the part of each curve between the bridge ends and joins the rest with both
        /// bridges into one loop. Bridges must start on curveA and end on curveB, which
        /// FitLineBetweenCurves ensures. Success needs exactly one joined curve; otherwise null.
        /// </summary>
        internal static Curve JoinFourCurveEnds(Curve curveA, Curve curveB, Curve firstBridge, Curve secondBridge)
        {
            if (curveA == null || curveB == null || firstBridge == null || secondBridge == null)
            {
                return null;
            }
            if (!TrimCurveBetweenPoints(curveA, firstBridge.PointAtStart, secondBridge.PointAtStart, out var trimmedA))
            {
                return null;
            }
            if (!TrimCurveBetweenPoints(curveB, firstBridge.PointAtEnd, secondBridge.PointAtEnd, out var trimmedB))
            {
                return null;
            }
            if (trimmedA == null || trimmedB == null)
            {
                return null;
            }
            Curve[] joined = Curve.JoinCurves(new Curve[]
            {
                trimmedA,
                trimmedB,
                firstBridge.ToNurbsCurve(),
                secondBridge.ToNurbsCurve()
            });
            if (joined != null && joined.Length == 1)
            {
                return joined[0];
            }
            return null;
        }

        /// <summary>
        /// Replaces the line with a segment from the intersection on curveA nearest the line's
        /// midpoint to the nearest intersection on curveB. PointA of each event is the point on the
        /// curve passed first. Fails when the line misses either curve.
        /// </summary>
        private static bool FitLineBetweenCurves(Curve curveA, Curve curveB, ref LineCurve line)
        {
            List<Point3d> pointsA = (from intersectionEvent in Intersection.CurveCurve(curveA, line, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, 0.0)
                                     select intersectionEvent.PointA).ToList<Point3d>();
            List<Point3d> pointsB = (from intersectionEvent in Intersection.CurveCurve(curveB, line, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, 0.0)
                                     select intersectionEvent.PointA).ToList<Point3d>();
            if (!pointsA.Any<Point3d>() || !pointsB.Any<Point3d>())
            {
                return false;
            }
            Point3d center = (line.Line.From + line.Line.To) / 2.0;
            line = new LineCurve(NearestPointTo(pointsA, center), NearestPointTo(pointsB, center));
            return true;
        }

        /// <summary>
        /// Returns Point3d.Unset for an empty sequence; on a tie the first point found is kept,
        /// because only a strictly smaller distance replaces it.
        /// </summary>
        internal static Point3d NearestPointTo(IEnumerable<Point3d> points, Point3d target)
        {
            double minDistance = double.MaxValue;
            Point3d result = Point3d.Unset;
            foreach (Point3d point3d in points)
            {
                double distance = point3d.DistanceTo(target);
                if (distance < minDistance)
                {
                    result = point3d;
                    minDistance = distance;
                }
            }
            return result;
        }

        /// <summary>
        /// Trims the curve at the two points and keeps the longer part. The nearest point to their
        /// midpoint is only used to confirm that ClosestPoint succeeds. On a closed curve, trimming
        /// from the larger to the smaller parameter takes the part across the seam, so the two
        /// trims are complementary. Example: cutting 10% off a circle keeps the 90% part. Fails
        /// when either trim gives null.
        /// </summary>
        internal static bool TrimCurveBetweenPoints(Curve curve, Point3d pointA, Point3d pointB, out Curve trimmed)
        {
            trimmed = curve.DuplicateCurve();
            if (!trimmed.ClosestPoint((pointA + pointB) / 2.0, out double t))
            {
                return false;
            }
            trimmed.ClosestPoint(pointA, out var t2);
            trimmed.ClosestPoint(pointB, out var t3);
            trimmed = curve.Trim(Math.Max(t2, t3), Math.Min(t2, t3));
            Curve other = curve.Trim(Math.Min(t2, t3), Math.Max(t2, t3));
            if (trimmed == null || other == null)
            {
                return false;
            }
            if (trimmed.GetLength() < other.GetLength())
            {
                trimmed = curve.Trim(Math.Min(t2, t3), Math.Max(t2, t3));
            }
            return true;
        }

        /// <summary>
        /// Checks run in order and the first failure sets the reported code: null, invalid, open
        /// (unless allowOpen), then not lying in WorldXY within the document tolerance. A flat
        /// curve at Z 5 therefore fails as NotInPlane.
        /// </summary>
        internal static bool ValidateCurveForOffset(Curve curve, out CurveUtilities.CurveValidation validation, bool allowOpen)
        {
            validation = CurveUtilities.CurveValidation.Ok;
            if (curve == null)
            {
                validation = CurveUtilities.CurveValidation.Null;
                return false;
            }
            if (!curve.IsValid)
            {
                validation = CurveUtilities.CurveValidation.Invalid;
                return false;
            }
            if (!curve.IsClosed && !allowOpen)
            {
                validation = CurveUtilities.CurveValidation.NotClosed;
                return false;
            }
            if (!curve.IsInPlane(Plane.WorldXY, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance))
            {
                validation = CurveUtilities.CurveValidation.NotInPlane;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Offsets the planar curve in its own plane by outsideDistance and by the negated
        /// insideDistance; which geometric side each lands on follows Curve.Offset for the curve's
        /// direction and plane. A side is kept only when its distance exceeds tolerance, so a zero
        /// distance turns that side off. Fails when neither side yields curves, and any exception
        /// is swallowed and reported as false.
        /// </summary>
        internal static bool OffsetCurveBothSides(Curve curve, double outsideDistance, double insideDistance, double tolerance, CurveOffsetCornerStyle cornerStyle, out Curve[] outsideCurves, out Curve[] insideCurves)
        {
            outsideCurves = null;
            insideCurves = null;
            try
            {
                if (curve == null)
                {
                    return false;
                }
                if (!curve.IsPlanar())
                {
                    return false;
                }
                if (!curve.TryGetPlane(out Plane plane))
                {
                    return false;
                }
                List<Curve> outsideList = new List<Curve>();
                List<Curve> insideList = new List<Curve>();
                Curve[] outsideOffset = curve.Offset(plane, outsideDistance, tolerance, cornerStyle);
                Curve[] insideOffset = curve.Offset(plane, -insideDistance, tolerance, cornerStyle);
                if (outsideDistance > tolerance && outsideOffset != null)
                {
                    outsideList.AddRange(outsideOffset);
                }
                if (insideDistance > tolerance && insideOffset != null)
                {
                    insideList.AddRange(insideOffset);
                }
                if (insideList.Count < 1 && outsideList.Count < 1)
                {
                    return false;
                }
                // Each side is joined separately, so an offset that broke into pieces comes back
                // as few curves as possible.
                outsideCurves = Curve.JoinCurves(outsideList);
                insideCurves = Curve.JoinCurves(insideList);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// The text is laid out in WorldXY first so its exploded glyph box can be measured, then
        /// moved so the box centre sits at the origin, then mapped onto the target plane. The
        /// visible text is therefore centred on the plane's origin. Empty or null text returns
        /// false with a null entity.
        /// </summary>
        internal static bool CreateTextEntity(string text, Plane plane, double height, out TextEntity textEntity)
        {
            textEntity = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            textEntity = new TextEntity();
            textEntity.Text = text;
            textEntity.TextHeight = height;
            textEntity.Plane = Plane.WorldXY;
            Curve[] exploded = textEntity.Explode();
            BoundingBox boundingBox = BoundingBox.Empty;
            if (exploded != null && exploded.Any<Curve>())
            {
                for (int i = 0; i < exploded.Length; i++)
                {
                    Curve curve = exploded[i];
                    if (curve != null)
                    {
                        boundingBox.Union(curve.GetBoundingBox(false));
                    }
                }
            }
            textEntity.Translate(new Vector3d(-boundingBox.Center));
            textEntity.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            return true;
        }

        /// <summary>
        /// Single-stroke output uses the font checked in the static constructor. Letter spacing is
        /// a quarter of the height, so height 8 gives spacing 2. The curves are only moved so their
        /// box centre lands on the plane origin; they stay parallel to WorldXY and the plane's axes
        /// are not used.
        /// </summary>
        internal static bool TextToOutlineCurves(string text, Plane plane, double height, out List<Curve> curves, bool singleStroke)
        {
            Font font = singleStroke ? singleStrokeFont : regularFont;
            double spacing = height / 4.0;
            BuildTextCurves(text, font, height, spacing, false, false, out curves);
            UnionCurveBoundingBox(curves.ToArray<Curve>(), false, out BoundingBox boundingBox);
            Transform xform = Transform.Translation(plane.Origin - boundingBox.Center);
            for (int i = 0; i < curves.Count; i++)
            {
                curves[i].Transform(xform);
            }
            return curves.Any<Curve>();
        }

        /// <summary>
        /// Returns false for a null or empty array, or when any box query throws, such as on a null
        /// element; the accurate flag goes straight to GetBoundingBox.
        /// </summary>
        internal static bool UnionCurveBoundingBox(Curve[] curves, bool accurate, out BoundingBox boundingBox)
        {
            boundingBox = BoundingBox.Unset;
            try
            {
                if (curves == null || !curves.Any<Curve>())
                {
                    return false;
                }
                foreach (Curve curve in curves)
                {
                    boundingBox.Union(curve.GetBoundingBox(accurate));
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Ids not found in the active document are skipped, so no matches give BoundingBox.Empty.
        /// </summary>
        internal static BoundingBox UnionObjectBoundingBoxes(IEnumerable<Guid> ids)
        {
            BoundingBox result = BoundingBox.Empty;
            foreach (Guid id in ids)
            {
                RhinoObject rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(id);
                if (rhinoObject != null)
                {
                    result.Union(rhinoObject.Geometry.GetBoundingBox(true));
                }
            }
            return result;
        }

        /// <summary>
        /// Places glyphs left to right: each glyph is shifted so its left edge sits at the running
        /// offset, which then advances by the glyph width plus spacing. Example: widths 5 and 4
        /// with spacing 2 put glyphs at 0..5 and 7..11. A character with no outline, such as a
        /// space, adds neither curves nor advance. Optional mirrors use the box centre measured
        /// before mirroring, which keeps the box in place, and the result is moved so the box
        /// minimum is at the origin. Exceptions return false.
        /// </summary>
        private static bool BuildTextCurves(string text, Font font, double height, double spacing, bool mirrorHorizontal, bool mirrorVertical, out List<Curve> curves)
        {
            curves = new List<Curve>();
            try
            {
                char[] characters = text.ToCharArray();
                if (characters.Length < 1)
                {
                    return false;
                }
                curves = new List<Curve>();
                double offsetX = 0.0;
                foreach (char character in characters)
                {
                    CharacterToCurves(character, font, height, out List<Curve> characterCurves);
                    if (characterCurves != null && characterCurves.Any<Curve>())
                    {
                        UnionCurveBoundingBox(characterCurves.ToArray<Curve>(), true, out BoundingBox characterBox);
                        Vector3d shift = new Vector3d(offsetX - characterBox.Min.X, 0.0, 0.0);
                        Transform xform = Transform.Translation(shift);
                        foreach (Curve curve in characterCurves)
                        {
                            curve.Transform(xform);
                            curves.Add(curve);
                        }
                        offsetX = offsetX + spacing + (characterBox.Max.X - characterBox.Min.X);
                    }
                }
                UnionCurveBoundingBox(curves.ToArray<Curve>(), true, out BoundingBox boundingBox);
                if (mirrorHorizontal)
                {
                    for (int j = 0; j < curves.Count; j++)
                    {
                        Curve mirrored = curves[j].DuplicateCurve();
                        mirrored.Transform(Transform.Mirror(boundingBox.Center, Vector3d.XAxis));
                        curves[j] = mirrored;
                    }
                }
                if (mirrorVertical)
                {
                    for (int k = 0; k < curves.Count; k++)
                    {
                        Curve mirrored = curves[k].DuplicateCurve();
                        mirrored.Transform(Transform.Mirror(boundingBox.Center, Vector3d.YAxis));
                        curves[k] = mirrored;
                    }
                }
                Transform toOrigin = Transform.Translation(-new Vector3d(boundingBox.Min));
                for (int l = 0; l < curves.Count; l++)
                {
                    Curve moved = curves[l].DuplicateCurve();
                    moved.Transform(toOrigin);
                    curves[l] = moved;
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Asks GDI+ for the character's outline path at an em size equal to height, then converts
        /// it point by point. Type 0 starts a figure, 1 is a line point and 3 a Bezier point; other
        /// values carry flag bits, and 0x80 closes the figure. Points collect until two make a line
        /// or four make a cubic Bezier, and the last point starts the next segment. A height at or
        /// below the document tolerance gives an empty list; an exception gives null.
        /// </summary>
        private static void CharacterToCurves(char character, Font font, double height, out List<Curve> curves)
        {
            curves = new List<Curve>();
            try
            {
                if (height <= RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
                {
                    return;
                }
                using GraphicsPath graphicsPath = new GraphicsPath();
                using StringFormat format = new StringFormat();
                graphicsPath.AddString(character.ToString(CultureInfo.InvariantCulture), font.FontFamily, (int)font.Style, (float)height, new PointF(0f, 0f), format);
                List<Point3d> points = new List<Point3d>();
                Point3d startPoint = default(Point3d);
                List<Curve> segments = new List<Curve>();
                for (int i = 0; i <= graphicsPath.PathPoints.Length - 1; i++)
                {
                    PointF pointF = graphicsPath.PathPoints[i];
                    Point3d item = new Point3d(pointF.X, pointF.Y, 0.0);
                    byte pathType = graphicsPath.PathTypes[i];
                    if (pathType != 0)
                    {
                        if (pathType != 1)
                        {
                            if (pathType != 3)
                            {
                                points.Add(item);
                                if (points.Count == 4)
                                {
                                    Curve bezier = Curve.CreateControlPointCurve(points, 3);
                                    segments.Add(bezier);
                                    points.Clear();
                                    points.Add(item);
                                }
                                // A point with a flag is handled as a line if it arrives second,
                                // or as the end of a Bezier if it completes four. A close-figure
                                // flag adds the line back to the figure start.
                                if (points.Count == 2)
                                {
                                    LineCurve line = new LineCurve(points[0], points[1]);
                                    segments.Add(line);
                                    points.Clear();
                                    points.Add(item);
                                }
                                if ((pathType & 0x80) != 0 && item != startPoint)
                                {
                                    segments.Add(new LineCurve(item, startPoint));
                                }
                            }
                            else
                            {
                                points.Add(item);
                                if (points.Count == 4)
                                {
                                    Curve bezier = Curve.CreateControlPointCurve(points, 3);
                                    segments.Add(bezier);
                                    points.Clear();
                                    points.Add(item);
                                }
                            }
                        }
                        else
                        {
                            points.Add(item);
                            if (points.Count == 2)
                            {
                                LineCurve line = new LineCurve(points[0], points[1]);
                                segments.Add(line);
                                points.Clear();
                                points.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // A figure start resets the pending points and records where a close flag
                        // should return to.
                        points.Clear();
                        points.Add(item);
                        startPoint.X = pointF.X;
                        startPoint.Y = pointF.Y;
                    }
                }
                // Each segment is rebuilt as a 15-point cubic with its end tangents kept before
                // joining; rebuilds that fail are dropped.
                Curve[] joined = Curve.JoinCurves(segments
                    .Select(c => c.Rebuild(15, 3, true))
                    .Where(c => c != null)
                    .Select(c => c.DuplicateCurve())
                    .ToList<Curve>());
                segments.Clear();
                List<Curve> joinedCurves = new List<Curve>();
                if (joined != null)
                {
                    joinedCurves.AddRange(joined);
                }
                List<Curve> mirroredCurves = new List<Curve>();
                foreach (Curve curve in joinedCurves)
                {
                    // GDI+ places Y downward, so mirroring across the plane with normal Y turns
                    // the glyph upright in Rhino.
                    Transform xform = Transform.Mirror(Point3d.Origin, Vector3d.YAxis);
                    Curve mirrored = curve.DuplicateCurve();
                    mirrored.Transform(xform);
                    mirroredCurves.Add(mirrored);
                }
                curves = new List<Curve>(Curve.JoinCurves(mirroredCurves));
            }
            catch (Exception)
            {
                curves = null;
            }
        }

        /// <summary>
        /// Closes two open curves into one loop with two straight lines. The start-to-start and
        /// end-to-end pair is tried first: the lines must not cross each other and each may meet
        /// each curve only once, at its own end. Otherwise the crossed pairing is tried. Example:
        /// (0,0)-(10,0) and (0,5)-(10,5) give two vertical lines and a rectangle; with the second
        /// reversed, the first pair would cross, so the second pair is used. Closed input fails.
        /// </summary>
        public static bool JoinTwoOpenCurves(Curve curveA, Curve curveB, out Curve joinedCurve)
        {
            joinedCurve = null;
            LineCurve firstLine = null;
            LineCurve secondLine = null;
            if (curveA.IsClosed || curveB.IsClosed)
            {
                return false;
            }
            LineCurve startToStart = new LineCurve(new Line(curveA.PointAtStart, curveB.PointAtStart));
            LineCurve endToEnd = new LineCurve(new Line(curveA.PointAtEnd, curveB.PointAtEnd));
            LineCurve startToEnd = new LineCurve(new Line(curveA.PointAtStart, curveB.PointAtEnd));
            LineCurve endToStart = new LineCurve(new Line(curveA.PointAtEnd, curveB.PointAtStart));
            if (!IntersectsMoreThan(startToStart, new List<Curve>
            {
                endToEnd
            }, 0) && !IntersectsMoreThan(startToStart, new List<Curve>
            {
                curveA,
                curveB
            }, 1) && !IntersectsMoreThan(endToEnd, new List<Curve>
            {
                curveA,
                curveB
            }, 1))
            {
                firstLine = startToStart;
                secondLine = endToEnd;
            }
            else if (!IntersectsMoreThan(startToEnd, new List<Curve>
            {
                endToStart
            }, 0) && !IntersectsMoreThan(startToEnd, new List<Curve>
            {
                curveA,
                curveB
            }, 1) && !IntersectsMoreThan(endToStart, new List<Curve>
            {
                curveA,
                curveB
            }, 1))
            {
                firstLine = startToEnd;
                secondLine = endToStart;
            }
            if (firstLine != null && secondLine != null)
            {
                Curve[] joined = Curve.JoinCurves(new Curve[]
                {
                    curveA,
                    curveB,
                    firstLine,
                    secondLine
                });
                if (joined != null && joined.Length == 1)
                {
                    joinedCurve = joined[0];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the line meets any listed curve more than count times at the document
        /// tolerance; a null intersection result counts as none.
        /// </summary>
        private static bool IntersectsMoreThan(LineCurve line, List<Curve> curves, int count)
        {
            foreach (Curve curve in curves)
            {
                CurveIntersections curveIntersections = Intersection.CurveCurve(line, curve, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (curveIntersections != null)
                {
                    if (curveIntersections.Count > count)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Codes set by ValidateCurveForOffset, one for each of its checks in order.
        /// </summary>
        internal enum CurveValidation
        {
            Ok = 0,
            Null = 1,
            Invalid = 2,
            NotClosed = 3,
            NotInPlane = 4,
            Unknown = 5
        }
    }
}
