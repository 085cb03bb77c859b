/*
 * Hands out images and a title for the dialog. Every image getter builds a new blank 32 by 32
 * bitmap on each call, and PluginTitle reads Localize.sRhinoNest each time.
 */
using System.Drawing;

namespace CurveHelpers
{
    /// <summary>
    /// Blank placeholder images for the dialog's icons and buttons.
    /// </summary>
    internal static class Icons
    {
        internal static Image ICO_OK { get { return new Bitmap(32, 32); } }

        internal static Image ICO_KO { get { return new Bitmap(32, 32); } }

        internal static Image ICO_BUTTON_OK { get { return new Bitmap(32, 32); } }

        internal static Image ICO_BUTTON_CANCEL { get { return new Bitmap(32, 32); } }

        /// <summary>
        /// Wraps an icon handle taken from its own fresh bitmap.
        /// </summary>
        internal static Icon RhinoNest_32x32 { get { return Icon.FromHandle(new Bitmap(32, 32).GetHicon()); } }
    }

    internal static class ResourceStrings
    {
        internal static string PluginTitle { get { return RNLocalization.Localize.sRhinoNest; } }
    }
}
