using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace CurveHelpers
{
    /// <summary>
    /// Writes a preview item's texts around a sheet image: the title and subtitle above it, the
    /// caption below it and the footer at the bottom right. The result keeps the sheet image's
    /// size; the drawing is scaled down into the space the texts leave. Empty texts take no space.
    /// </summary>
    internal class SheetImageWriter
    {
        private readonly PreviewItem previewItem;

        internal SheetImageWriter(PreviewItem previewItem)
        {
            this.previewItem = previewItem;
        }

        internal Image Compose(Image sheetImage)
        {
            int width = sheetImage.Width;
            int height = sheetImage.Height;
            // Text sizes follow the longer side, but all four lines together stay within a third
            // of the height.
            float titleSize = Math.Max(1f, Math.Min(Math.Max(width, height) / 60f, height / 12f));
            float margin = titleSize / 2;

            Bitmap image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(image))
            using (Font titleFont = new Font(FontFamily.GenericSansSerif, titleSize, FontStyle.Bold, GraphicsUnit.Pixel))
            using (Font textFont = new Font(FontFamily.GenericSansSerif, titleSize * 0.7f, FontStyle.Regular, GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(Color.Black))
            {
                graphics.Clear(Color.White);
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                float top = margin;
                top = WriteLine(graphics, previewItem.Title, titleFont, brush, margin, top, width, StringAlignment.Near);
                top = WriteLine(graphics, previewItem.Subtitle, textFont, brush, margin, top, width, StringAlignment.Near);

                float bottom = height - margin;
                bottom = WriteLineAbove(graphics, previewItem.Footer, textFont, brush, margin, bottom, width, StringAlignment.Far);
                bottom = WriteLineAbove(graphics, previewItem.Caption, textFont, brush, margin, bottom, width, StringAlignment.Center);

                RectangleF space = new RectangleF(margin, top, width - 2 * margin, bottom - top);
                if (space.Width > 0 && space.Height > 0)
                {
                    float scale = Math.Min(space.Width / width, space.Height / height);
                    float drawnWidth = width * scale;
                    float drawnHeight = height * scale;
                    graphics.DrawImage(sheetImage,
                        space.X + (space.Width - drawnWidth) / 2,
                        space.Y + (space.Height - drawnHeight) / 2,
                        drawnWidth,
                        drawnHeight);
                }
            }
            return image;
        }

        /// <summary>
        /// Writes the text on one line whose top is at y and returns the y under it; empty text
        /// writes nothing and returns y.
        /// </summary>
        private static float WriteLine(Graphics graphics, string text, Font font, Brush brush, float margin, float y, int width, StringAlignment alignment)
        {
            if (string.IsNullOrEmpty(text))
                return y;
            float lineHeight = font.GetHeight(graphics);
            using (StringFormat format = new StringFormat { Alignment = alignment, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            {
                graphics.DrawString(text, font, brush, new RectangleF(margin, y, width - 2 * margin, lineHeight), format);
            }
            return y + lineHeight;
        }

        /// <summary>
        /// Writes the text on one line whose bottom is at y and returns the y above it.
        /// </summary>
        private static float WriteLineAbove(Graphics graphics, string text, Font font, Brush brush, float margin, float y, int width, StringAlignment alignment)
        {
            if (string.IsNullOrEmpty(text))
                return y;
            float lineHeight = font.GetHeight(graphics);
            WriteLine(graphics, text, font, brush, margin, y - lineHeight, width, alignment);
            return y - lineHeight;
        }
    }
}
