using System;
using System.Collections.Generic;
using Rhino.Geometry;


namespace RhinoNestKernel.Nesting
{
    /// <summary>
    /// Clase que almacena información relativa a una hoja
    /// </summary>
    public class RhinoNestProject
    {
        /// <summary>
        /// Resultado de dibujar las piezas en una hoja
        /// </summary>
        private readonly RhinoNestResult _nestingResult;
        /// <summary>
        /// Hoja dibujada
        /// </summary>
        public readonly RhinoNestSheet _sheet;
        /// <summary>
        /// Precisión con la que se almacenan los cálculos
        /// </summary>
        private const int presicion = 2;

        /// <summary>
        /// Constructor por resultados
        /// </summary>
        /// <param name="nestingResult">Struct de resultados</param>
        public RhinoNestProject(RhinoNestResult nestingResult, RhinoNestSheet sheet)
        {
            // The sheet is only stored here; later changes to it through its settable Min and Max
            // are not reflected, because all values are computed once below.
            _nestingResult = nestingResult;
            _sheet = sheet;
            CalculateValues();
        }

        #region Getters/Setters

        /// <summary>
        /// Tamaño de un sheet sin contar posibles sheets adicionales.
        /// </summary>
        public SheetSize PanelSize { get; private set; }

        /// <summary>
        /// Área del panel inicial
        /// </summary>
        public double PanelArea { get; private set; }

        /// <summary>
        /// Número de objetos en la hoja
        /// </summary>
        public Int32 CountObjects { get; private set; }

        /// <summary>
        /// Área total ocupada por los objetos
        /// </summary>
        public double TotalAreaObjects { get; private set; }

        /// <summary>
        /// Optimitzación
        /// </summary>
        public double Optimitzation { get; private set; }

        #endregion

        #region Auxiliar Methods

        /// <summary>
        /// Calcula los valores relativos a la optimitzación
        /// </summary>
        private void CalculateValues()
        {
            // Values are computed once at construction; later changes to the result dictionary or
            // the sheet do not update them.
            Dictionary<RhinoNestObject, Transform> nestedObjects = _nestingResult.NestedObjects;
            CountObjects = nestedObjects.Count;
            TotalAreaObjects = 0;
            foreach (var objInfo in nestedObjects)
            {
                // Compute returns null for curves it cannot measure, such as open ones; those
                // parts still count in CountObjects but add no area.
                AreaMassProperties areaProperties = AreaMassProperties.Compute(objInfo.Key.ExternalCurve);
                if (areaProperties != null)
                    TotalAreaObjects += Math.Abs(areaProperties.Area);
            }
            // Areas are summed unrounded and rounded once, so 10.004 + 10.004 gives 20.01, not
            // 20.00.
            TotalAreaObjects = Math.Round(TotalAreaObjects, 2);

            this.PanelSize = new SheetSize(Math.Round(_sheet.LenX(), 2), Math.Round(_sheet.LenY(), 2));
            this.PanelArea = Math.Round(_sheet.Area(), 2);
            // Uses the rounded values: 2500 used on a 100 x 50 sheet gives 50. A zero-area sheet
            // yields Infinity, or NaN when nothing is placed.
            this.Optimitzation = (100 * this.TotalAreaObjects) / this.PanelArea;
        }

        #endregion
    }
}
