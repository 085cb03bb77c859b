using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Rhino;
using Rhino.Geometry;
using RhinoNestKernel.Curves;
using RhinoNestKernel.Nesting;

namespace NestingExample
{
    /// <summary>
    /// Uses the library as the plug-in would: draws a few parts in the host's document, sorts them
    /// into nesting parts, and nests them on a sheet. The nesting's end is refused for want of a
    /// licence, and the library shows that in a message box, which needs a message loop and a
    /// display. The box closes by itself after a while when nobody closes it (e.g. under Xvfb).
    /// </summary>
    internal static class Program
    {
        private const int DefaultCloseAfterSeconds = 15;

        [STAThread]
        private static int Main(string[] args)
        {
            int closeAfterSeconds = args.Length > 0 ? int.Parse(args[0]) : DefaultCloseAfterSeconds;
            if (Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                Console.WriteLine("No display is set: the library shows its messages in message boxes. Run this under xvfb-run.");
                return 1;
            }

            // 1. The parts, drawn in the document as the user would.
            RhinoDoc doc = RhinoDoc.CreateHeadless(null);
            RhinoDoc.ActiveDoc = doc;
            var ids = new List<Guid>
            {
                doc.Objects.Add(Rectangle(0, 0, 120, 60)),
                doc.Objects.Add(Rectangle(150, 0, 80, 40)),
                doc.Objects.Add(new Arc(Plane.WorldXY, new Point3d(300, 30, 0), 30, 2 * Math.PI).ToNurbsCurve()),
                doc.Objects.Add(Rectangle(0, 100, 100, 100)),
                doc.Objects.Add(new Arc(Plane.WorldXY, new Point3d(50, 150, 0), 20, 2 * Math.PI).ToNurbsCurve()),
                doc.Objects.Add(new LineCurve(new Point3d(10, 110, 0), new Point3d(90, 110, 0))),
            };
            Console.WriteLine("Document: {0} curves (two rectangles, a circle, a square with a round hole and a line inside).", doc.Objects.Count);

            // 2. The curves sorted into parts: each outer outline with what lies inside it.
            var organizer = new OrganizeCurves(ids);
            CheckCurvesResult check = organizer.Sort();
            Console.WriteLine("OrganizeCurves.Sort: {0}, {1} parts, {2} curves left out.", check, organizer.Result.Length, organizer.NonNestedCurves.Count);
            foreach (RhinoNestObject part in organizer.Result)
            {
                BoundingBox box = part.ExternalCurve.GetBoundingBox(true);
                part.Parameters.Copies = 2;
                part.Parameters.Orientation = ObjectOrientation.Angle90;
                Console.WriteLine("  part of {0} object(s), {1:0.#} x {2:0.#}, outline of {3} points, 2 copies, may turn by 90 degrees",
                    part.SubObjectsIds.Count, box.Max.X - box.Min.X, box.Max.Y - box.Min.Y, part.ExternalPolylinePointFArray.Length);
            }

            // 3. The nesting, started from the UI thread so that the library's end of run comes
            //    back to it, as in the host.
            var sheet = new RhinoNestSheet(400, 250);
            var parameters = new RhinoNestNestingParameters { DistanceItemToItem = 5, DistanceItemToSheet = 5 };
            var nesting = new RhinoNestNesting(organizer.Result, sheet, parameters);
            int progressEvents = 0;
            nesting.OnNestingStart += (s, e) => Console.WriteLine("Nesting started on a {0} x {1} sheet.", sheet.LenX(), sheet.LenY());
            nesting.OnNestingProgressChange += (s, e) => progressEvents++;

            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using (var loop = new ApplicationContext())
            using (var watcher = new System.Windows.Forms.Timer { Interval = 200 })
            {
                nesting.OnNestingFinish += (s, e) =>
                {
                    Console.WriteLine("Nesting finished: {0} copies placed.", nesting.NestingResult.NestedObjects.Count);
                    loop.ExitThread();
                };
                DateTime shownAt = DateTime.MinValue;
                watcher.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (box != null && shownAt == DateTime.MinValue)
                    {
                        shownAt = DateTime.Now;
                        Console.WriteLine("Nesting ended after {0} progress events. The library shows a message box: \"{1}\": {2}",
                            progressEvents, box.Text, RNLocalization.Localize.sRhinoNest_Invalid_License);
                        Console.WriteLine("Close it (OK); it closes by itself after {0} s.", closeAfterSeconds);
                    }
                    else if (box != null && (DateTime.Now - shownAt).TotalSeconds >= closeAfterSeconds)
                    {
                        Console.WriteLine("Nobody closed the box: closing it.");
                        box.Close();
                    }
                    else if (box == null && shownAt != DateTime.MinValue)
                    {
                        Console.WriteLine("The box is closed; no nesting result is given without a licence.");
                        loop.ExitThread();
                    }
                };
                watcher.Start();
                nesting.StartNesting();
                Application.Run(loop);
            }
            return 0;
        }

        private static NurbsCurve Rectangle(double x, double y, double width, double height)
        {
            return new Rectangle3d(Plane.WorldXY, new Point3d(x, y, 0), new Point3d(x + width, y + height, 0)).ToNurbsCurve();
        }
    }
}
