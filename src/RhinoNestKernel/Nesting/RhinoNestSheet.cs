using System;
using System.Drawing;
using Rhino.Geometry;

namespace RhinoNestKernel.Nesting
{
    /// <summary>
    /// Clase que representa una superficie que contendrá los objetos a montar
    /// </summary>
    public class RhinoNestSheet
    {
        #region Campos

        /// <summary>
        /// Punto inicial de la superficie
        /// </summary>
        PointF _min;

        /// <summary>
        /// Punto final de la superficie
        /// </summary>
        PointF _max;
        /// <summary>
        /// Grosor de la superficie
        /// </summary>
        double _panelThickness;
        /// <summary>
        /// Comentarios asociados al panel
        /// </summary>
        string _comments;
        /// <summary>
        /// Color del panel en cada resultado
        /// </summary>
        Color _color;

        /// <summary>
        /// Multiplanchado
        /// </summary>
        bool _multiSheet;

        #endregion

        #region Constructores
        /// <summary>
        /// Constructor por defecto de la clase RhinoNestSheet.
        /// </summary>
        public RhinoNestSheet() { }

        /// <summary>
        /// Only the X and Y of the curve's bounding box are kept, as floats; a null curve falls
        /// back to a 1000 x 1000 sheet at the origin.
        /// </summary>
        public RhinoNestSheet(Curve curve)
        {
            if (curve != null)
            {
                BoundingBox bBox = curve.GetBoundingBox(true);

                _min = new PointF((float)bBox.Min.X, (float)bBox.Min.Y);
                _max = new PointF((float)bBox.Max.X, (float)bBox.Max.Y);
            }
            else
            {
                _min = new PointF(0, 0);
                _max = new PointF(1000, 1000);
            }
            // Every sized constructor turns MultiSheet on; only the default one leaves it false.
            _multiSheet = true;
        }


        /// <summary>
        /// Width and height are narrowed to float, so precision is lost on large or very fine
        /// values.
        /// </summary>
        public RhinoNestSheet(double width, double height)
        {
            _min = new PointF(0, 0);
            _max = new PointF((float)width, (float)height);
            _multiSheet = true;
        }

        public RhinoNestSheet(PointF startPt, double width, double height)
        {
            _min = startPt;
            // Negative width or height puts Max below Min; LenX, LenY and Area still return
            // positive sizes through Math.Abs.
            _max = new PointF(startPt.X + (float)width, startPt.Y + (float)height);
            _multiSheet = true;
        }

        public RhinoNestSheet(PointF minPt, PointF maxPt)
        {
            _min = minPt;
            _max = maxPt;
            _multiSheet = true;
        }

        /// <summary>
        /// Copies every field; PointF and Color are value types, so the copy does not share
        /// position with the source.
        /// </summary>
        public RhinoNestSheet(RhinoNestSheet sheet)
        {
            _min = sheet.Min;
            _max = sheet.Max;
            _panelThickness = sheet.PanelThickness;
            _multiSheet = sheet.MultiSheet;
            _color = sheet.Color;
            _comments = sheet.Comments;
        }


        #endregion

        #region Getters/Setters
        /// <summary>
        /// Grosor de la superficie
        /// </summary>
        public Double PanelThickness
        {
            get { return _panelThickness; }
            set { _panelThickness = value; }
        }

        /// <summary>
        /// Comentarios de hoja
        /// </summary>
        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }

        /// <summary>
        /// Color en resultados
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RhinoNestSheet Duplicate()
        {
            return new RhinoNestSheet(this);
        }
        #endregion

        #region Miembros Públicos

        /// <summary>
        /// Obtiene el punto mínimo de la hoja
        /// </summary>
        public PointF Min { get { return _min; } set { _min = value; } }
        /// <summary>
        /// Obtiene el punto máximo de la hoja
        /// </summary>
        public PointF Max { get { return _max; } set { _max = value; } }

        /// <summary>
        /// Multiplanchado
        /// </summary>
        public bool MultiSheet
        {
            get { return _multiSheet; }
            set { _multiSheet = value; }
        }

        /// <summary>
        /// Devuelve la anchura del Sheet
        /// </summary>
        /// <returns>La anchura del Sheet</returns>
        public Double LenX()
        {
            // Absolute value keeps the width positive even when Min and Max are swapped.
            return Math.Abs(_max.X - _min.X);
        }

        /// <summary>
        /// Devuelve la longitud del Sheet
        /// </summary>
        /// <returns>La longitud del Sheet</returns>
        public Double LenY()
        {
            return Math.Abs(_max.Y - _min.Y);
        }

        /// <summary>
        /// Mueve los puntos de inicio y final del sheet en las direcciones especificadas
        /// </summary>
        /// <param name="x">Desplazamiento en el eje X</param>
        /// <param name="y">Desplazamiento en el eje Y</param>
        public void Move(double x, double y)
        {
            // Only the position changes; width and height stay the same apart from float rounding.
            _min.X += (float)x;
            _max.X += (float)x;
            _min.Y += (float)y;
            _max.Y += (float)y;
        }

        /// <summary>
        /// Mueve el sheet a la siguiente posición en el eje X
        /// </summary>
        public void NextPosition()
        {
            // Shifts by one full width, so sheets laid out this way sit edge to edge along X: a
            // sheet at 0..100 moves to 100..200.
            Move(LenX(), 0);
        }

        /// <summary>
        /// Obtiene la diagonal de la hoja.
        /// </summary>
        /// <returns>La diagonal de la hoja</returns>
        public Double Diagonal()
        {
            // Squaring makes the sign of each difference irrelevant; a 300 x 400 sheet has
            // diagonal 500.
            double x = Math.Pow(_max.X - _min.X, 2);
            double y = Math.Pow(_max.Y - _min.Y, 2);

            return Math.Sqrt(x + y);
        }

        /// <summary>
        /// Obtiene el área de la hoja
        /// </summary>
        /// <returns>Área de la hoja</returns>
        public Double Area()
        {
            return Math.Abs(LenY() * LenX());
        }

        /// <summary>
        /// Obtiene las líneas correspondientes a los límites de la superficie.
        /// </summary>
        /// <returns>Polilínea con las coordenadas máximas y mínimas de la superficie</returns>
        public Polyline GetBounds()
        {
            // The first point is repeated at the end so the polyline is closed, counter-clockwise
            // when Max is above and right of Min.
            Polyline limits = new Polyline(new Point3d[]
            {
                new Point3d(_min.X, _min.Y, 0),
                new Point3d(_max.X, _min.Y, 0),
                new Point3d(_max.X, _max.Y, 0),
                new Point3d(_min.X, _max.Y, 0),
                new Point3d(_min.X, _min.Y, 0)
            });

            return limits;
        }
        #endregion

        #region Miembro Privados

        /// <summary>
        /// Obtiene el área, posición y dimensiones a partir de la curva que se utiliza para definirla.
        /// </summary>
        /// <param name="curve">Curva utilizada para definir la superficie</param>
        public void SetValuesByCurve(Curve curve)
        {
            // A null curve leaves position and size unchanged, unlike the constructor, which falls
            // back to 1000 x 1000.
            if (curve == null)
                return;

            BoundingBox bBox = curve.GetBoundingBox(true);

            _min = new PointF((float)bBox.Min.X, (float)bBox.Min.Y);
            _max = new PointF((float)bBox.Max.X, (float)bBox.Max.Y);
        }

        /// <summary>
        /// Keeps the current thickness.
        /// </summary>
        public void SetValues(double width, double height)
        {
            SetValues(width, height, this.PanelThickness);
        }

        public void SetValues(double width, double height, double thickness)
        {
            // Resets the origin to (0,0), discarding any previous Move or start point.
            _min = new PointF(0, 0);
            _max = new PointF((float)width, (float)height);
            this.PanelThickness = thickness;
        }
        #endregion
    }
}
