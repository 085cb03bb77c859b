using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Rhino.Geometry;

namespace CurveHelpers
{
    /// <summary>
    /// Draws curves in black on a white image of the given size. The curves' common bounding box
    /// is scaled into the image, aspect ratio kept and centred, with a small margin; Y points up.
    /// </summary>
    internal static class CurveRasterizer
    {
        /// <summary>
        /// Share of the image's shorter side left free around the drawing.
        /// </summary>
        private const float MarginRatio = 0.02f;

        /// <summary>
        /// Upper bound of the points taken along one curve.
        /// </summary>
        private const int MaxSamples = 20000;

        internal static Image Rasterize(List<NurbsCurve> curves, int width, int height, float lineWidth)
        {
            Bitmap image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(image))
            using (Pen pen = new Pen(Color.Black, lineWidth) { LineJoin = LineJoin.Round })
            {
                graphics.Clear(Color.White);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;

                BoundingBox box = BoundingBox.Empty;
                foreach (NurbsCurve curve in curves)
                {
                    if (curve != null)
                        box.Union(curve.GetBoundingBox(true));
                }
                if (!box.IsValid)
                    return image;

                float margin = Math.Min(width, height) * MarginRatio + lineWidth;
                double sizeX = box.Max.X - box.Min.X;
                double sizeY = box.Max.Y - box.Min.Y;
                double scaleX = sizeX > 0 ? (width - 2 * margin) / sizeX : double.MaxValue;
                double scaleY = sizeY > 0 ? (height - 2 * margin) / sizeY : double.MaxValue;
                double scale = Math.Min(scaleX, scaleY);
                if (scale == double.MaxValue)
                    scale = 1;
                double offsetX = (width - sizeX * scale) / 2;
                double offsetY = (height - sizeY * scale) / 2;

                foreach (NurbsCurve curve in curves)
                {
                    if (curve == null)
                        continue;
                    // About one point per pixel along the curve, so straight runs and bends alike
                    // stay within a pixel of the curve.
                    int count = (int)Math.Min(MaxSamples, Math.Ceiling(curve.GetLength() * scale)) + 1;
                    PointF[] points = new PointF[Math.Max(count, 2)];
                    Interval domain = curve.Domain;
                    for (int i = 0; i < points.Length; i++)
                    {
                        Point3d point = curve.PointAt(domain.ParameterAt((double)i / (points.Length - 1)));
                        points[i] = new PointF(
                            (float)(offsetX + (point.X - box.Min.X) * scale),
                            (float)(height - offsetY - (point.Y - box.Min.Y) * scale));
                    }
                    graphics.DrawLines(pen, points);
                }
            }
            return image;
        }
    }
}
