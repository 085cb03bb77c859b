/*
 * Exports a given set of Rhino objects to a file by making them the active document's only
 * selection and then running a scripted command whose text is built from a stored string with the
 * file name substituted in. The result is whatever Rhino reports for that script.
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

namespace CurveHelpers
{
    /// <summary>
    /// 自定义的导出DXF指令
    /// </summary>
    [CommandStyle(Style.ScriptRunner)]
    internal static class DxfSelector
    {
        /// <summary>
        /// Dxf文件扩展名
        /// </summary>
        internal const string DxfFormat = "dxf";

        /// <summary>
        /// 从指定范围导出
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="objIDList">对象ID列表</param>
        /// <returns>返回导出是否成功</returns>
        internal static bool ExportSelectedDxf(string filename, List<Guid> objIDList)
        {
            // A null or empty list returns false before the current selection is touched.
            if (objIDList == null || !objIDList.Any())
            {
                return false;
            }
            // Clearing first ensures the scripted command acts only on the listed objects, not on
            // anything the user had already selected.
            RhinoDoc.ActiveDoc.Objects.UnselectAll();

            RhinoDoc.ActiveDoc.Objects.Select(objIDList);

            // Passing false stops the script text from being echoed to the command line.
            bool cmdResult = RhinoApp.RunScript(string.Format(Advanced.AddSomeCode("iifayokuppRuiayn{tqrisries~Lvoeliz{ipetQmLnioqwcDzo{OA~iiqssPrtupquQResusDnxtignnoembX{HCqoeaoqxLslmLluqtmftsioqoi{"), filename), false);
            return cmdResult;
        }
    }
}
