// Stand-in for the commercial WinForms control suite (DevComponents.*). Each control is the plain
// WinForms control it extends; the suite's own styling properties are kept as plain values and
// change nothing on screen. ComboBoxEx draws its items' text itself (owner-drawn) and GroupPanel
// draws its Text as a caption at its top.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eButtonColor { Flat, BlueOrb }

    public enum eColorSchemePart { None, PanelBackground, PanelBackground2, PanelBorder, PanelText }

    public enum eCornerType { Inherit, Square, Rounded }

    public enum eDotNetBarStyle { Office2007, StyleManagerControlled }

    public enum eProgressItemType { Standard, Marquee }

    public enum eStyle { Office2010Silver }

    public enum eStyleBorderType { None, Solid }

    public enum eStyleTextAlignment { Near, Center, Far }

    public class ElementStyle
    {
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public eColorSchemePart TextColorSchemePart { get; set; }
        public eCornerType CornerType { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
        public int BackColorGradientAngle { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public int BorderTopWidth { get; set; }
        public int CornerDiameter { get; set; }
        public string Class { get; set; }
    }

    public class ButtonX : Button
    {
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
    }

    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public StringAlignment TextAlignment { get; set; }
        public bool WordWrap { get; set; }
    }

    public class StyleManager : Component
    {
        public StyleManager(IContainer container)
        {
            container.Add(this);
        }

        public eStyle ManagerStyle { get; set; }
        public Metro.ColorTables.MetroColorGeneratorParameters MetroColorParameters { get; set; }
    }
}

namespace DevComponents.DotNetBar.Metro.ColorTables
{
    public struct MetroColorGeneratorParameters
    {
        public MetroColorGeneratorParameters(Color canvasColor, Color baseColor)
        {
            CanvasColor = canvasColor;
            BaseColor = baseColor;
        }

        public Color CanvasColor { get; }
        public Color BaseColor { get; }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class GroupPanel : Panel
    {
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color CanvasColor { get; set; }
        public Color DisabledBackColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, Width, Font.Height), ForeColor, TextFormatFlags.HorizontalCenter);
        }
    }

    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
        public string WatermarkText { get; set; }
    }

    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                e.DrawBackground();
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter);
                e.DrawFocusRectangle();
            }
            base.OnDrawItem(e);
        }
    }

    public class ProgressBarX : ProgressBar
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eProgressItemType ProgressType { get; set; }
        public bool TextVisible { get; set; }
    }
}

namespace DevComponents.Editors
{
    public class ComboItem
    {
        public string Text { get; set; }
        public object Tag { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}

// Namespaces that the code names only in a using directive.
namespace DevComponents.AdvTree
{
    internal static class NamespacePlaceholder { }
}

namespace DevComponents.Editors.DateTimeAdv
{
    internal static class NamespacePlaceholder { }
}
