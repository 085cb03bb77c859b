/*
 * Holds a list of polylines together with a drawing colour and a line thickness, and builds a
 * preview image for a nesting sheet. RenderSheetImage scales the sheet's longer side to 3840
 * pixels and rasterizes the given curves at that size. It then passes the resulting bitmap to a
 * SheetImageWriter created from the preview item.
 */
using Rhino.Geometry;
using RhinoNestKernel;
using RhinoNestKernel.Nesting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
namespace CurveHelpers
{
    internal class SheetDrawing
    {
        private List<Rhino.Geometry.Polyline> polylines;
        private System.Drawing.Color color;
        private float thickness;
        /// <summary>
        /// Pixel length of the sheet's longer side in rendered previews; the shorter side is scaled
        /// by the same factor.
        /// </summary>
        private const int MaxImageSize = 3840;
        /// <summary>
        /// The parameterless constructor gives an empty polyline list drawn in black; the
        /// two-argument constructor adds a thickness of 1.
        /// </summary>
        internal SheetDrawing()
            : this(new List<Polyline>(), System.Drawing.Color.Black)
        {
        }
        internal SheetDrawing(List<Polyline> polylines, System.Drawing.Color color)
            : this(polylines, color, 1f)
        {
        }
        internal SheetDrawing(List<Polyline> polylines, System.Drawing.Color color, float thickness)
        {
            this.Polylines = polylines;
            this.Color = color;
            this.Thickness = thickness;
        }
        internal List<Polyline> Polylines
        {
            get
            {
                return this.polylines;
            }
            set
            {
                this.polylines = value;
            }
        }
        internal System.Drawing.Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }
        internal float Thickness
        {
            get
            {
                return this.thickness;
            }
            set
            {
                this.thickness = value;
            }
        }
        /// <summary>
        /// A sheet whose X to Y ratio exceeds 1 is scaled so its X length maps to 3840 pixels; a
        /// square sheet takes the else branch.
        /// </summary>
        internal static System.Drawing.Image RenderSheetImage(RhinoNestSheetResult sheetResult, List<NurbsCurve> curves, string fileName, PreviewItem previewItem)
        {
            double lengthX = sheetResult.SheetInfo._sheet.LenX();
            double lengthY = sheetResult.SheetInfo._sheet.LenY();
            int width = 256;
            int height = 256;
            if (lengthX / lengthY > 1.0)
            {
                // In this branch, the pixel sizes are truncated by the int cast rather than
                // rounded.
                double scale = MaxImageSize / lengthX;
                width = (int)(lengthX * scale);
                height = (int)(lengthY * scale);
            }
            else
            {
                // For a 1220 by 2440 sheet the scale is 3840 / 2440, giving a width of 1920 and a
                // height of 3840, both rounded to even.
                double scale = MaxImageSize / lengthY;
                width = (int)Math.Round(lengthX * scale, MidpointRounding.ToEven);
                height = (int)Math.Round(lengthY * scale, MidpointRounding.ToEven);
            }
            SheetImageWriter imageWriter = new SheetImageWriter(previewItem);
            Image image = CurveRasterizer.Rasterize(curves, width, height, 1f);
            return imageWriter.Compose(image);
        }
    }
}
