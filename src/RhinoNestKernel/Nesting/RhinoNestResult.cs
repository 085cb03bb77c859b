using System.Collections.Generic;
using Rhino.Geometry;

namespace RhinoNestKernel.Nesting
{
    /// <summary>
    /// Clase que contiene los resultados del problema
    /// </summary>
    public class RhinoNestResult
    {
        #region Campos
        /// <summary>
        /// Objetos que faltan por disponer
        /// </summary>
        private readonly List<RhinoNestObject> _remainingObjects;
        /// <summary>
        /// Resultados del cálculo
        /// </summary>
        private readonly ResultKernel[] _kernelResults;
        /// <summary>
        /// Diccionario que asocia cada RhinoNestObject a su transformada
        /// </summary>
        private Dictionary<RhinoNestObject, Transform> _nestedObjects;
        #endregion

        #region Constructores
        /// <summary>
        /// Creación de los resultado desde la salida de los datos de nesting
        /// </summary>
        /// <param name="resultats">El array de resultados desde el kernel</param>
        public RhinoNestResult(List<RhinoNestObject> objects, ResultKernel[] resultats)
        {
            // The caller's list is kept, not copied; placing parts decrements RemainingCopies on
            // those same objects.
            _remainingObjects = objects;
            _kernelResults = resultats;
            InitializeResults();
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Diccionario de curvas paramétricas que relaciona la curva original con su transformada de imposición
        /// </summary>
        public Dictionary<RhinoNestObject, Transform> NestedObjects
        {
            get { return _nestedObjects; }
            private set { _nestedObjects = value; }
        }

        /// <summary>
        /// Lista de objetos que no han sido montados en el panel
        /// </summary>
        public List<RhinoNestObject> RemainingObjects { get { return _remainingObjects; } }
        #endregion

        #region Métodos Auxiliares

        /// <summary>
        /// Descompone los resultados del kernel y genera la relación entre las coordenadas transformadas y los objetos paramétricos originales
        /// </summary>
        private void InitializeResults()
        {
            NestedObjects = new Dictionary<RhinoNestObject, Transform>();
            // A null kernel result leaves an empty dictionary rather than a null one.
            if (_kernelResults == null)
                return;

            foreach (ResultKernel resultado in _kernelResults)
            {
                int itemid = resultado.item_ident;

                //Hay que buscar el objeto que corresponde a la transformada del kernel
                //El único parámetro directo que tenemo es el identificador de la pieza transformada, hay que ir buscando por todos los objetos hasta encontrar el identificador que corresponda.

                for (int j = 0; j < _remainingObjects.Count; j++)
                {
                    // Every object whose Id matches gets a placed copy, so duplicate Ids would
                    // place one part several times for a single kernel result.
                    if (_remainingObjects[j].Parameters.Id == itemid)
                    {
                        //Se añade un parámetro nuevo de Curva Paramétrica indicando la disponibilidad de 0 nuevas copias pues se ha utilizado una en el problema
                        RhinoNestObject objeto = new RhinoNestObject(_remainingObjects[j]) { Parameters = { RemainingCopies = 0, Copies = 1 } };

                        //Se elimina una copia de la lista de objetos
                        _remainingObjects[j].Parameters.RemainingCopies--;

                        //Se calcula la transformada para ponerlo en la posición correcta dentro del panel
                        Transform transform = Transform.Translation(new Vector3d(resultado.x, resultado.y, 0));
                        // Multiplying after the translation rotates about the origin first, then
                        // moves; a part at (10,0) with angle pi/2 and offset (5,5) ends at (5,15).
                        transform *= Transform.Rotation(resultado.angle, Vector3d.ZAxis, Point3d.Origin);

                        //Añadimos la relación entre la curva y la transformada
                        NestedObjects.Add(objeto, transform);

                    }
                }

            }
        }
        #endregion

    }
}
