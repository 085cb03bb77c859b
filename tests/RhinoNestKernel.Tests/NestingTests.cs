/*
 * Helpers and tests for RhinoNestNesting. Part draws rectangles in the document as parts. Nest
 * runs the private DoWork handler on its own thread and builds a RhinoNestResult from the private
 * m_Variants. Prepare must run first: it builds each outline and calls dllreset. The tests cover
 * cancelling from a progress handler, keeping the sheet margin and part spacing, and a part that
 * does not fit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using Rhino;
using Rhino.Geometry;
using RhinoNestKernel.Nesting;
using Xunit;

namespace RhinoNestKernel.Tests
{
    public class NestingTests
    {
        /// <summary>
        /// Static is included because dllreset is a static method.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>A w x h rectangle drawn in the document at (10, 20), as a part.</summary>
        internal static RhinoNestObject Part(RhinoDoc doc, double w, double h, int copies, ObjectOrientation orientation = ObjectOrientation.Fixed)
        {
            // The rectangle's lower-left corner is at (10,20), so it is not at the origin before
            // nesting.
            Curve curve = new Rectangle3d(Plane.WorldXY, new Point3d(10, 20, 0), new Point3d(10 + w, 20 + h, 0)).ToNurbsCurve();
            // The parameters are the copy count, 0 and the orientation, which defaults to Fixed.
            return new RhinoNestObject(curve, new[] { doc.Objects.Add(curve) }, null) { Parameters = new RhinoNestObjectParameters(copies, 0, orientation) };
        }

        /// <summary>
        /// Runs the worker's nesting work as DoWork does and builds the result as the completion
        /// handler does past its licence check.
        /// </summary>
        internal static RhinoNestResult Nest(List<RhinoNestObject> parts, RhinoNestSheet sheet, RhinoNestNestingParameters parameters)
        {
            var nesting = Prepare(new RhinoNestNesting(parts, sheet, parameters));
            // On a thread of its own, so that a fault that ends in Nest's message box fails the
            // test instead of hanging it.
            var work = new Thread(() => typeof(RhinoNestNesting).GetMethod("m_BackgroundWorker_DoWork", Private).Invoke(nesting, new object[] { null, null })) { IsBackground = true };
            work.Start();
            // Join returns false if the work is still running after 60 seconds.
            Assert.True(work.Join(TimeSpan.FromSeconds(60)), "the nesting work did not end");
            // The result is built from the variants the work left on the nesting object.
            return new RhinoNestResult(parts, Variants(nesting));
        }

        /// <summary>
        /// Builds the outlines and loads the engine here, outside Nest's catch, whose message box
        /// would hang the test.
        /// </summary>
        private static RhinoNestNesting Prepare(RhinoNestNesting nesting)
        {
            // Reading ExternalPolylinePointFArray builds each outline, and each must have points.
            nesting.Objects.ForEach(o => Assert.NotEmpty(o.ExternalPolylinePointFArray));
            // dllreset takes no arguments and is called on no instance.
            typeof(RhinoNestNesting).GetMethod("dllreset", Private).Invoke(null, null);
            return nesting;
        }

        private static ResultKernel[] Variants(RhinoNestNesting nesting)
        {
            // m_Variants holds the engine's results after the work ends.
            return (ResultKernel[])typeof(RhinoNestNesting).GetField("m_Variants", Private).GetValue(nesting);
        }

        internal static BoundingBox Placed(KeyValuePair<RhinoNestObject, Transform> copy)
        {
            // The outline is duplicated, so the part's own curve is left unchanged.
            Curve curve = copy.Key.ExternalCurve.DuplicateCurve();
            curve.Transform(copy.Value);
            return curve.GetBoundingBox(true);
        }

        private class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                // Post runs the callback at once on the calling thread, so progress handlers run
                // on the worker's thread.
                d(state);
            }
        }

        [Fact]
        public void StartNestingRunsTheEngineOnTheWorkerAndStopsWhenAHandlerCancels()
        {
            var doc = CurveTestData.NewDoc();
            var nesting = Prepare(new RhinoNestNesting(new[] { Part(doc, 40, 20, 3) }, new RhinoNestSheet(200, 100), new RhinoNestNestingParameters()));
            var worker = (BackgroundWorker)typeof(RhinoNestNesting).GetField("m_BackgroundWorker", Private).GetValue(nesting);
            // The completion handler checks the licence and shows the refusal in a message box.
            worker.RunWorkerCompleted -= (RunWorkerCompletedEventHandler)Delegate.CreateDelegate(typeof(RunWorkerCompletedEventHandler), nesting, "m_BackgroundWorker_RunWorkerCompleted");
            var done = new ManualResetEventSlim();
            worker.RunWorkerCompleted += (s, e) => done.Set();
            bool started = false;
            var progressThreads = new List<int>();
            int index = 0;
            nesting.OnNestingStart += (s, e) => started = true;
            nesting.OnNestingProgressChange += (s, e) =>
            {
                progressThreads.Add(Thread.CurrentThread.ManagedThreadId);
                index = e.CurrentObjectIndex;
                // The first progress report cancels the nesting.
                e.Cancel = true;
            };

            // Progress is handled inline on the worker, so the cancel reaches the engine's next
            // callback.
            var previous = SynchronizationContext.Current;
            // The context is set before StartNesting, so the worker takes up this inline context
            // when it starts.
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            try
            {
                nesting.StartNesting();
                Assert.True(done.Wait(10000));
            }
            finally
            {
                // The previous context is restored even if the wait fails.
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            Assert.True(started);
            // Only one progress report arrives, for index 1. It runs off the test thread, and no
            // variants are left.
            Assert.Single(progressThreads);
            Assert.Equal(1, index);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, progressThreads[0]);
            Assert.Empty(Variants(nesting));
        }

        [Fact]
        public void CopiesLandInsideTheSheetApartFromEachOther()
        {
            var doc = CurveTestData.NewDoc();
            // The third part only fits turned by 90 degrees.
            var parts = new List<RhinoNestObject> { Part(doc, 60, 40, 2), Part(doc, 40, 40, 2), Part(doc, 20, 95, 2, ObjectOrientation.Angle90) };
            // Copies must stay 2 apart, and 5 from the sheet's edge.
            var parameters = new RhinoNestNestingParameters { DistanceItemToItem = 2, DistanceItemToSheet = 5 };

            // The sheet starts at (10,10) and is 250 x 100, so with the margin the copies must lie
            // within x 15 to 255 and y 15 to 105.
            var result = Nest(parts, new RhinoNestSheet(new PointF(10, 10), 250, 100), parameters);

            var boxes = result.NestedObjects.Select(Placed).ToList();
            Assert.Equal(6, boxes.Count);
            // Every copy was placed, and each key in the result stands for a single copy.
            Assert.All(parts, p => Assert.Equal(0, p.Parameters.RemainingCopies));
            Assert.All(result.NestedObjects.Keys, o => Assert.Equal(1, o.Parameters.Copies));
            for (int i = 0; i < boxes.Count; i++)
            {
                var box = boxes[i];
                // Each box must lie inside the sheet less its margin, within a tolerance of 1e-3.
                Assert.True(box.Min.X >= 15 - 1e-3 && box.Max.X <= 255 + 1e-3 && box.Min.Y >= 15 - 1e-3 && box.Max.Y <= 105 + 1e-3);
                foreach (var other in boxes.Skip(i + 1))
                {
                    // Any two boxes must be at least 2 apart along one axis.
                    Assert.True(box.Max.X + 2 <= other.Min.X + 1e-3 || other.Max.X + 2 <= box.Min.X + 1e-3
                        || box.Max.Y + 2 <= other.Min.Y + 1e-3 || other.Max.Y + 2 <= box.Min.Y + 1e-3);
                }
            }
        }

        [Fact]
        public void APartThatDoesNotFitStaysRemaining()
        {
            var doc = CurveTestData.NewDoc();
            // A Fixed orientation keeps the part 120 high, more than the sheet's 100, even though
            // it would fit the 200 width if turned.
            var parts = new List<RhinoNestObject> { Part(doc, 30, 120, 1) };

            var result = Nest(parts, new RhinoNestSheet(200, 100), new RhinoNestNestingParameters());

            Assert.Empty(result.NestedObjects);
            Assert.Equal(1, parts[0].Parameters.RemainingCopies);
        }
    }
}
