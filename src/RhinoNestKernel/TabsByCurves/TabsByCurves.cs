using System.Collections.Generic;

using System.IO.Compression;
using System.Drawing.Imaging;
using Rhino;
using Rhino.Geometry;
using Rhino.Commands;
using Rhino.DocObjects;

using Rhino.Collections;
using Rhino.Display;


using System.Windows.Forms;

namespace RhinoNestKernel.TabsByCurves
{
    #region TabsByCurves
    /// <summary>
    /// Load part curve and cutted curve and generate trims
    /// </summary>
    public class TabsByCurves
    {
        /// <summary>
        /// cutted profile
        /// </summary>
        private List<CurveHelpers.TabCurve> m_Intersections_ParametricMapping;

        private List<Curve> m_cuts;
        private List<Curve> m_cuteds;

        /// <summary>
        /// Contructor
        /// </summary>
        public TabsByCurves()
        {

        }

        /// <summary>
        /// Store the parameters where the cuts cross each profile
        /// </summary>
        public void Intersections(List<Curve> cuteds, List<Curve> cuts)
        {
            m_cuts = cuts;
            m_cuteds = cuteds;
            this.m_Intersections_ParametricMapping = new List<CurveHelpers.TabCurve>();


            // id runs one ahead of the list index after the Add below, so id - 1 is always the
            // TabCurve just added for this part.
            int id = 0;
            foreach (Curve ableContour in m_cuteds)
            {
                // initialize list for the part
                this.m_Intersections_ParametricMapping.Add(new CurveHelpers.TabCurve(ableContour));
                id++;

                // Every cut is tested against every part, so the work grows as parts times cuts;
                // duplicate cuts add duplicate parameters.
                foreach (Curve contourToCut in m_cuts)
                {
                    // always first parameter is curveA
                    Rhino.Geometry.Intersect.CurveIntersections resultant = Rhino.Geometry.Intersect.Intersection.CurveCurve(ableContour, contourToCut, 1e-3, 1e-3);
                    if (resultant != null)
                    {
                        for (int i = 0; i < resultant.Count; i++)
                        {
                            Rhino.Geometry.Intersect.IntersectionEvent item = resultant[i];
                            // saving parametric coordinates
                            m_Intersections_ParametricMapping[id - 1].AddCutParameter(item.ParameterA);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the length taken on both sides of each intersection
        /// </summary>
        /// <param name="lenght"></param>
        public void SetLenghtPoints(float lenght)
        {
            // Must run after Intersections; before it the mapping list is null and this throws.
            foreach (var profile_to_cut in m_Intersections_ParametricMapping)
            {
                profile_to_cut.ComputeTabRanges(lenght);
            }
        }



        /// <summary>
        /// Get All trims in the profile
        /// </summary>
        /// <returns>list of list wich cointan the trims of each profile</returns>
        public List<List<Curve>> GetTrims()
        {
            List<List<Curve>> trims = new List<List<Curve>>();

            // One inner list per part, in the same order as the cuteds passed to Intersections; a
            // part with no cuts still gets an entry.
            foreach (var profile_to_cut in m_Intersections_ParametricMapping)
            {
                trims.Add(profile_to_cut.GetTrimCurves());
            }

            return trims;
        }

        /// <summary>
        /// Get the inner trims of the contours
        /// </summary>
        /// <returns></returns>
        public List<List<Curve>> GetInternalTrims()
        {
            List<List<Curve>> trims = new List<List<Curve>>();

            foreach (var profile_to_cut in m_Intersections_ParametricMapping)
            {
                trims.Add(profile_to_cut.GetInternalCurves());
            }

            return trims;
        }

    }
    #endregion
}
