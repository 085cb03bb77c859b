// Stand-in for the CAD host's API: hatches, text dots and annotations (text and linear
// dimensions, whose text is the measured distance). Text is drawn with the system's sans-serif
// family through GraphicsPath; its TextHeight is the font's em size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using Rhino.DocObjects;

namespace Rhino.Geometry
{
    public class Hatch : GeometryBase
    {
        private Curve outerLoop;
        private List<Curve> innerLoops;

        private Hatch(Curve outerLoop, IEnumerable<Curve> innerLoops)
        {
            this.outerLoop = outerLoop.DuplicateCurve();
            this.innerLoops = innerLoops.Select(c => c.DuplicateCurve()).ToList();
        }

        public override ObjectType ObjectType { get { return ObjectType.Hatch; } }

        public override bool IsValid { get { return outerLoop.IsValid && outerLoop.IsClosed; } }

        /// <summary>
        /// One hatch per closed curve that lies inside an even number of the others, holding as
        /// holes the curves one level deeper inside it. Open curves are left out.
        /// </summary>
        public static Hatch[] Create(IEnumerable<Curve> curves, int hatchPatternIndex, double rotationRadians, double scale, double tolerance)
        {
            var loops = curves.Where(c => c != null && c.IsClosed).ToList();
            Plane plane;
            if (loops.Count == 0 || !loops[0].TryGetPlane(out plane))
                return new Hatch[0];
            Func<Curve, Curve, bool> inside = (a, b) => a != b && Curve.PlanarClosedCurveRelationship(a, b, plane, tolerance) == RegionContainment.AInsideB;
            var depth = loops.ToDictionary(a => a, a => loops.Count(b => inside(a, b)));
            return loops.Where(a => depth[a] % 2 == 0)
                .Select(a => new Hatch(a, loops.Where(b => depth[b] == depth[a] + 1 && inside(b, a))))
                .ToArray();
        }

        /// <summary>Copies of the outer loop, or of the inner loops (holes).</summary>
        public Curve[] Get3dCurves(bool outer)
        {
            return (outer ? new List<Curve> { outerLoop } : innerLoops).Select(c => c.DuplicateCurve()).ToArray();
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return outerLoop.GetBoundingBox(accurate);
        }

        public override bool Transform(Transform xform)
        {
            outerLoop.Transform(xform);
            innerLoops.ForEach(c => c.Transform(xform));
            return true;
        }

        public override GeometryBase Duplicate()
        {
            return new Hatch(outerLoop, innerLoops);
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

        public override bool IsValid
        {
            get { return Plane.IsValid && TextHeight > 0 && !string.IsNullOrEmpty(Text); }
        }

        /// <summary>The box of the glyph outlines; a text that draws nothing gives the plane's origin.</summary>
        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var box = new BoundingBox(Explode().SelectMany(c => c.points));
            return box.IsValid ? box : new BoundingBox(Plane.Origin, Plane.Origin);
        }

        /// <summary>
        /// The closed outlines of the glyphs, laid on the plane with the first line's baseline on
        /// the plane's x axis and the text starting at its origin. No text gives no curves.
        /// </summary>
        public Curve[] Explode()
        {
            if (string.IsNullOrEmpty(Text))
                return new Curve[0];
            // Drawn at an em of 100 and flattened to a hundredth of it, then scaled to TextHeight.
            const float em = 100f;
            var family = FontFamily.GenericSansSerif;
            double scale = TextHeight / em;
            double baseline = em * family.GetCellAscent(FontStyle.Regular) / family.GetEmHeight(FontStyle.Regular);
            var curves = new List<Curve>();
            using (var path = new GraphicsPath())
            {
                path.AddString(Text, family, (int)FontStyle.Regular, em, new PointF(0, 0), StringFormat.GenericTypographic);
                path.Flatten(new Matrix(), em / 100f);
                PointF[] points = path.PathPoints;
                byte[] types = path.PathTypes;
                var figure = new List<Point3d>();
                for (int i = 0; i < points.Length; i++)
                {
                    if ((types[i] & 0x07) == 0)
                        figure.Clear();
                    figure.Add(Plane.PointAt(points[i].X * scale, (baseline - points[i].Y) * scale));
                    bool last = i + 1 == points.Length || (types[i + 1] & 0x07) == 0;
                    if (last && figure.Count >= 3)
                        curves.Add(new PolylineCurve(figure.Concat(new[] { figure[0] })));
                }
            }
            return curves.ToArray();
        }
    }

    public class LinearDimension : AnnotationBase
    {
        /// <summary>A dimension between two points, its plane running from the first to the second and towards the dimension line.</summary>
        public static LinearDimension FromPoints(Point3d extensionLine1End, Point3d extensionLine2End, Point3d pointOnDimensionLine)
        {
            return new LinearDimension
            {
                ExtensionLine1End = extensionLine1End,
                ExtensionLine2End = extensionLine2End,
                DimensionLinePoint = pointOnDimensionLine,
                Plane = new Plane(extensionLine1End, extensionLine2End, pointOnDimensionLine),
            };
        }

        public Point3d ExtensionLine1End { get; private set; }

        public Point3d ExtensionLine2End { get; private set; }

        public Point3d DimensionLinePoint { get; private set; }

        /// <summary>The displayed text: the measured distance to two decimals.</summary>
        public string PlainText
        {
            get { return ExtensionLine1End.DistanceTo(ExtensionLine2End).ToString("F2", CultureInfo.InvariantCulture); }
        }

        public override bool IsValid
        {
            get { return Plane.IsValid && ExtensionLine1End.DistanceTo(ExtensionLine2End) > 0; }
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            return new BoundingBox(new[] { ExtensionLine1End, ExtensionLine2End, DimensionLinePoint });
        }

        public override bool Transform(Transform xform)
        {
            ExtensionLine1End = xform * ExtensionLine1End;
            ExtensionLine2End = xform * ExtensionLine2End;
            DimensionLinePoint = xform * DimensionLinePoint;
            return base.Transform(xform);
        }
    }
}
