using System;
using System.Collections.Generic;

using Rhino.Geometry;


namespace RhinoNestKernel.Nesting
{
    
    /// <summary>
    /// Estructura que contiene la información de un panel tras finalizar el proceso de nesting.
    /// </summary>
    public struct RhinoNestSheetResult
    {
        /// <summary>
        /// Información del panel
        /// </summary>
        public RhinoNestProject SheetInfo;
        /// <summary>
        /// Lista de objetos que serán dibujados en el panel
        /// </summary>
        public List<Tuple<RhinoNestObject,Transform>> SheetObjects; 
        /// <summary>
        /// Identificadores de los objetos transformados
        /// </summary>
        public List<Guid> TransformedObjectsIds;


        public RhinoNestSheetResult(RhinoNestProject sheet, List<Tuple<RhinoNestObject, Transform, List<Guid>>> nestedInfo)
        {
            // Ids from all items are flattened into one list, so which Ids belong to which object
            // is no longer recorded.
            TransformedObjectsIds = new List<Guid>();
            SheetObjects = new List<Tuple<RhinoNestObject,Transform>>();
            SheetInfo = sheet;

            // A null nestedInfo throws here; each item's Item3 must also be non-null for AddRange.
            foreach (Tuple<RhinoNestObject,Transform, List<Guid>> item in nestedInfo)
            {
                TransformedObjectsIds.AddRange(item.Item3);
                SheetObjects.Add(new Tuple<RhinoNestObject,Transform>(item.Item1,item.Item2));
            }
        }
    }
}
