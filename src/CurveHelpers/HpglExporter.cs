/*
 * Writes curves to an HPGL plotter file. Each curve is flattened to a polyline within the active
 * document's absolute tolerance, and its vertices become absolute pen moves scaled to plotter
 * units. ExportHpgl writes a header, then appends the command block that CurveToHpglLines builds
 * for each curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System.IO;

namespace CurveHelpers
{
    [CommandStyle(Style.ScriptRunner)]
    internal static class HpglExporter
    {
        /// <summary>
        /// HPGL文件扩展名
        /// </summary>
        internal const string HpglFormat = "hpgl";

        /// <summary>
        /// Model units per plotter unit; coordinates are divided by it, so X = 10 becomes 400 (10 /
        /// 0.025).
        /// </summary>
        private const double factor = 0.025;

        #region 输出内容
        /// <summary>
        /// 输出HPGL文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="curveList"></param>
        /// <param name="speed"></param>
        internal static bool ExportHpgl(string filePath, Curve[] curveList, float speed)
        {
            if (curveList == null)
            {
                return false;
            }

            // Passing false for append overwrites any existing file at this path.
            StreamWriter sw = new StreamWriter(filePath, false);
            // The header initialises the plotter, picks pen 1, lifts it and sets velocity. Speed
            // uses invariant culture so 2.5 is written as VS2.5; rather than with a comma.
            sw.WriteLine("IN;");
            sw.WriteLine("SP1;");
            sw.WriteLine("PU;");
            sw.WriteLine(string.Format("VS{0};", speed.ToString(System.Globalization.CultureInfo.InvariantCulture)));

            //根据polyline数组输出线条
            foreach (var item in curveList)
            {
                string[] polylineStr = null;
                // Curves that fail to convert are skipped without notice, so the file may hold
                // fewer paths than the array has curves.
                if (CurveToHpglLines(item, ref polylineStr))
                {
                    foreach (var line in polylineStr)
                    {
                        sw.WriteLine(line);
                    }
                }
            }
            sw.Close();
            return true;
        }

        /// <summary>
        /// 获取polyline的string block
        /// </summary>
        internal static bool CurveToHpglLines(Curve curve, ref string[] lineStrings)
        {
            List<string> strList = new List<string>();
            if (curve == null)
            {
                return false;
            }

            // The tolerance is the document's absolute tolerance. The final true keeps the curve's
            // start point as the first vertex.
            var polylineCurve = curve.ToPolyline(0, 0, 0, 0, 0, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, 0, 0, true);

            if (polylineCurve == null)
            {
                return false;
            }

            Polyline polyline;
            polylineCurve.TryGetPolyline(out polyline);

            if (polyline == null)
            {
                return false;
            }

            strList.Add("PU;");
            // The pen is lifted, moved to the first vertex and only then lowered, so nothing is
            // drawn between curves. Convert.ToInt32 rounds half to even: 0.0125 / 0.025 = 0.5
            // gives 0.
            strList.Add(string.Format("PA{0},{1};", Convert.ToInt32(polyline[0].X / factor), Convert.ToInt32(polyline[0].Y / factor)));
            strList.Add("PD;");

            for (int i = 1; i < polyline.Count; i++)
            {
                strList.Add(string.Format("PA{0},{1};", Convert.ToInt32(polyline[i].X / factor), Convert.ToInt32(polyline[i].Y / factor)));

            }
            // The pen is lifted again so the next block, or the end of the file, starts with the
            // pen raised.
            strList.Add("PU;");
            // lineStrings is assigned only on success; on a false return it keeps the caller's
            // value.
            lineStrings = strList.ToArray();
            return true;
        }
        #endregion
    }
}
