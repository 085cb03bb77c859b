/*
 * Runs one nesting job in the native engine on a BackgroundWorker. StartNesting raises
 * OnNestingStart and starts the worker. DoWork calls Nest, which turns each object with remaining
 * copies into a NestingObjectsWrapper, sets up the engine through a fixed series of imported
 * calls, runs allocation and copies the reported placements into m_Variants. During allocation the
 * engine calls CallBackInternal, which records an index and reports progress. The ProgressChanged
 * handler raises OnNestingProgressChange and turns a subscriber's Cancel into CancelAsync. On
 * completion a license check decides whether NestingResult is built from Objects and m_Variants
 * and OnNestingFinish is raised.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RhinoNestKernel.Nesting;
using CurveHelpers;
using RNLocalization;

namespace RhinoNestKernel.Nesting
{
    public class RhinoNestNesting
    {        
        /// <summary>
        /// Signature of the callback handed to allocation; the int it returns goes back to the
        /// engine.
        /// </summary>
        public delegate int CallbackSafe(int param);

        #region DLL
        /// <summary>
        /// Every import binds to the relative path x64\RhinoNestKernel.dll with ANSI marshaling;
        /// tmppath is passed as an LPStr.
        /// </summary>
        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "dllinit", ExactSpelling = true, CharSet = CharSet.Ansi,  SetLastError = true)]
        private extern static void dllinit(float dist, float dist2, int limit, [MarshalAs(UnmanagedType.LPStr)] string tmppath);

        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "autocalc", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static void calculationauto(int auto);

        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "setsheet", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static void setsheet(NestingSheetData sheet);

        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "SetObject", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static void SetObject([MarshalAs(UnmanagedType.Struct)] NestingObjectsWrapper nestingObject, int index);


        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "CleanObjects", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static void CleanObjects();

        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "SetCriterion", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static void SetCriterion(int method, int inerregion);

        /// <summary>
        /// Fills the array starting at firstResult with placements and writes their count to
        /// resultCount; the callback is invoked during the run.
        /// </summary>
        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "allocation", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static int allocation(
            ref ResultKernel firstResult,
            ref int resultCount,
            double precision,
            int timeout,
            CallbackSafe procedure
            );

        /// <summary>
        /// Стоп и сброс
        /// </summary>
        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "stopandreset", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static int stopandreset();

        /// <summary>
        /// Аварийный сброс
        /// </summary>
        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "dllReset", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static void dllreset();

        [DllImport(@"x64\RhinoNestKernel.dll", EntryPoint = "getcrashinfo", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private extern static void getcrashinfo(ref int crashInfo);

        #endregion

        /// <summary>
        /// Set in the constructor to a location under the temp folder and passed to dllinit as its
        /// tmppath argument.
        /// </summary>
        string m_Path;

        private RhinoNestResult m_NestingResult;
        private readonly BackgroundWorker m_BackgroundWorker;
        /// <summary>
        /// Written by DoWork on the worker thread and read by RunWorkerCompleted once the worker
        /// has finished.
        /// </summary>
        private ResultKernel[] m_Variants;
        private bool m_Stop = false;
        /// <summary>
        /// Written by the engine callback on the worker thread and read later by the
        /// ProgressChanged handler, which sees whatever value is stored when it runs.
        /// </summary>
        private int m_CurrentObjectIndex = 0;

        public event EventHandler OnNestingStart;
        public event EventHandler OnNestingFinish;
        public event EventHandler<RhinoNestEventArgs> OnNestingProgressChange;

        List<RhinoNestObject> m_RhinoNestObject;
        RhinoNestSheet m_RhinoNestSheet;
        RhinoNestNestingParameters m_RhinoNestNestingParameters;


        public List<RhinoNestObject> Objects
        {
            get { return m_RhinoNestObject; }
            set { m_RhinoNestObject = value; }
        }


        public RhinoNestSheet Sheet
        {
            get { return m_RhinoNestSheet; }
            set { m_RhinoNestSheet = value; }
        }



        public RhinoNestNestingParameters Parameters
        {
            get { return m_RhinoNestNestingParameters; }
            set { m_RhinoNestNestingParameters = value; }
        }


        public RhinoNestResult NestingResult { get { return m_NestingResult; } }


        /// <summary>
        /// Objects gets a new list holding the same object instances; sheet and parameters are
        /// stored by reference.
        /// </summary>
        public RhinoNestNesting(IEnumerable<RhinoNestObject> objects, RhinoNestSheet sheet, RhinoNestNestingParameters parameters)
        {            
            Objects = new List<RhinoNestObject>(objects);
            Sheet = sheet;
            Parameters = parameters;

            m_BackgroundWorker = new BackgroundWorker();
            m_BackgroundWorker.WorkerSupportsCancellation = true;
            m_BackgroundWorker.WorkerReportsProgress = true;


            m_BackgroundWorker.DoWork += m_BackgroundWorker_DoWork;
            m_BackgroundWorker.ProgressChanged += m_BackgroundWorker_ProgressChanged;
            m_BackgroundWorker.RunWorkerCompleted += m_BackgroundWorker_RunWorkerCompleted;

            // When absent, this path is created as a directory, not as a file.
            m_Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RhinoNestDebug.dxf");

            if (!Directory.Exists(m_Path))
            {
                Directory.CreateDirectory(m_Path);
            }

        }


        /// <summary>
        /// Returns -1 only when m_Stop is set and param is nonzero; every other case returns 0.
        /// </summary>
        public int DefaultCallBack(int param)
        {
            if (m_Stop && param != 0)
                return -1;

            return 0;
        }


        /// <summary>
        /// Engine callback: stores param as the current index, queues a progress report, and
        /// returns 1 if cancellation was requested or 0 otherwise.
        /// </summary>
        private int CallBackInternal(int param)
        {
            m_CurrentObjectIndex = param;
            m_BackgroundWorker.ReportProgress(0);

            if (m_BackgroundWorker.CancellationPending)
                return 1;
            return 0;
        }


        public void StartNesting()
        {
            // A second call while a run is active is ignored, and no start event is raised for it.
            if (m_BackgroundWorker.IsBusy)
                return;

            if (OnNestingStart != null)
                OnNestingStart(this, null);

            m_BackgroundWorker.RunWorkerAsync();

        }


        private void m_BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // If the license check fails, only an error box is shown: NestingResult is left as it
            // was and OnNestingFinish is not raised.
            if (!LicenseGate.Checker.HasValidLicense())
            {
                DialogResult result = MessageBox.Show(RNLocalization.Localize.sRhinoNest_Invalid_License, RNLocalization.Localize.sRhinoNest, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            m_NestingResult = new RhinoNestResult(Objects, m_Variants);

            if (OnNestingFinish != null)
                OnNestingFinish(this, null);

        }

        private  void m_BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            RhinoNestEventArgs ev = new RhinoNestEventArgs();
            ev.CurrentObjectIndex = m_CurrentObjectIndex;

            if (OnNestingProgressChange != null)
                OnNestingProgressChange(this, ev);

            // A subscriber cancels by setting ev.Cancel; the next callback then returns 1 and Nest
            // returns false at its next cancellation check.
            if (ev.Cancel)
                m_BackgroundWorker.CancelAsync();
        }

        private void m_BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This array is replaced inside Nest through the ref, so its size here has no effect
            // on the result.
            m_Variants = new ResultKernel[RhinoNestObject.TotalRemainingCopies(Objects.ToArray())];
            CallbackSafe procedure = new CallbackSafe(CallBackInternal);            
            // Nest returns false after a cancellation or a caught exception; m_Variants then
            // becomes an empty array rather than the null Nest left in it.
            if (!Nest(ref m_Variants, procedure))
            {
                m_Variants = new ResultKernel[0];
            }
        }

        private bool Nest(ref ResultKernel[] variants, CallbackSafe callBack)
        {
            // ApplyIds runs on Objects before any wrapper reads obj.Parameters.Id.
            RhinoNestObject.ApplyIds(Objects);
            try
            {
                variants = null;
                // The engine is reset before any sheet or object data is sent.
                dllreset();

                List<NestingObjectsWrapper> wrappers = new List<NestingObjectsWrapper>();

                foreach (RhinoNestObject obj in Objects)
                {
                    if (m_BackgroundWorker.CancellationPending)
                        return false;

                    // Objects with zero or negative RemainingCopies are skipped, so a wrapper's
                    // index need not match the object's index in Objects.
                    if (obj.Parameters.RemainingCopies >= 1)
                    {
                        PointF[] vertices = obj.ExternalPolylinePointFArray;

                        // Holds x,y pairs in a fixed buffer of 2000 doubles. The loop stops once
                        // 1998 values are written, so at most 999 vertices are copied, and the
                        // count passed is the number copied.
                        double[] coordinates = new double[2000];
                        int valueCount = 0;

                        foreach (PointF p in vertices)
                        {
                            coordinates[valueCount] = p.X;
                            coordinates[valueCount + 1] = p.Y;
                            valueCount += 2;

                            if (valueCount > 1997)
                                break;
                        }

                        // Orientation and criterion are passed as their enum integer values, and
                        // the vertex count is half the values written, for example 6 values give 3
                        // vertices.
                        var wrapper = new NestingObjectsWrapper(obj.Parameters.Id,
                           obj.Parameters.RemainingCopies,
                           (int)obj.Parameters.Orientation,
                           obj.Parameters.Priority,
                           (int)obj.Parameters.Criterion,
                           valueCount / 2) { punts = coordinates };

                        wrappers.Add(wrapper);
                    }
                }

                // AutomaticNesting is sent as 1 for true and 0 for false.
                calculationauto(Parameters.AutomaticNesting ? 1 : 0);

                // Настройка листа

                var sheet = new NestingSheetData()
                {
                    Id = 1,
                    Kol = 3,
                    PointMinX = Sheet.Min.X,
                    PointMinY = Sheet.Min.Y,
                    PointMaxX = Sheet.Max.X,
                    PointMaxY = Sheet.Max.Y
                };

                setsheet(sheet);

                CleanObjects();

                // Indices run 0 to wrappers.Count − 1 in list order, and loading starts after
                // CleanObjects has run.
                for (int i = 0; i <= wrappers.Count - 1; i++)
                {
                    SetObject(wrappers[i], i);
                }

                // Both distances are narrowed from their stored type to float for the engine.
                dllinit((float)Parameters.DistanceItemToItem, (float)Parameters.DistanceItemToSheet, Parameters.LimitVariants, m_Path);


                var crit = Parameters.Criterion;
                var inerregion = 1;
                SetCriterion((int)crit, inerregion);                
                var resultCount = 0;
               
                // The engine writes results into this managed buffer through a ref to element 0.
                // Only the first resultCount entries are copied out. The buffer keeps one slot even with
                // no remaining copies, so that element 0 exists.
                var buffer = new ResultKernel[Math.Max(1, RhinoNestObject.TotalRemainingCopies(Objects.ToArray()))];
                if (m_BackgroundWorker.CancellationPending)
                    return false;

                // Blocks the worker until the engine returns; CallBackInternal is invoked on this
                // thread during the call.
                allocation(ref buffer[0], ref resultCount, Parameters.DistancePrecision, Parameters.TimeOut, callBack);

                // A cancel seen after allocation discards any placements the engine produced.
                if (m_BackgroundWorker.CancellationPending)
                    return false;

                // Trims the result to the count reported by the engine; for example, if resultCount
                // is 7 out of a 10-slot buffer, 7 variants are kept.
                variants = new ResultKernel[resultCount];
                for (int i = 0; i < resultCount; i++)
                    variants[i] = buffer[i];  

                // The copy is already in variants, but a late cancel still makes the run report
                // failure, and DoWork then replaces it with an empty array.
                if (m_BackgroundWorker.CancellationPending)
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is shown as its full text and the run counts as failed.
                MessageBox.Show(ex.ToString());
                return false;
            }

           
            
        }
    }
}
