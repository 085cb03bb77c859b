using System;
using System.IO.Compression;
using System.Drawing.Imaging;

using Rhino;
using Rhino.Geometry;
using Rhino.Commands;
using Rhino.DocObjects;
namespace RhinoNestKernel.Slice3D
{
    #region UI
    /// <summary>
    /// Make fast progress bar with this event
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Progress of current operation
        /// </summary>
        private int _progress;

        /// <summary>
        /// Contructor
        /// </summary>
        public ProgressChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Expose the  inner progress int
        /// </summary>
        public int Progress
        {
            // No range check, so any int value is accepted.
            get { return _progress; }
            set { _progress = value; }
        }
    }
    #endregion
}
