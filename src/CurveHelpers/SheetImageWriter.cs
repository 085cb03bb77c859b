using System;
using System.Drawing;

namespace CurveHelpers
{
    internal class SheetImageWriter
    {
        private readonly PreviewItem previewItem;

        internal SheetImageWriter(PreviewItem previewItem)
        {
            this.previewItem = previewItem;
        }

        internal Image Compose(Image sheetImage)
        {
            throw new NotImplementedException();
        }
    }
}
