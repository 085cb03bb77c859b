using System;
using System.Runtime.InteropServices;

namespace RhinoNestKernel.Nesting
{
    /// <summary>
    /// Progress of a nesting run; a handler sets Cancel to stop it.
    /// </summary>
    public class RhinoNestEventArgs : EventArgs
    {
        public int CurrentObjectIndex { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// One part as the native engine reads it: its parameters and its outline as x,y pairs in a
    /// buffer of 2000 doubles. The layout must match the engine's record. The buffer goes to the
    /// engine as a pointer to its doubles, not inline: Mono passes no argument by value past about
    /// 10 000 bytes, and 2000 inline doubles would make the record 16 024 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NestingObjectsWrapper
    {
        public int Id;
        public int Copies;
        public int Orientation;
        public int Priority;
        public int Criterion;
        public int VertexCount;
        [MarshalAs(UnmanagedType.LPArray)]
        public double[] punts;

        public NestingObjectsWrapper(int id, int copies, int orientation, int priority, int criterion, int vertexCount)
        {
            Id = id;
            Copies = copies;
            Orientation = orientation;
            Priority = priority;
            Criterion = criterion;
            VertexCount = vertexCount;
            punts = new double[2000];
        }
    }

    /// <summary>
    /// The sheet as the native engine reads it: its id, kind and corners. The layout must match
    /// the engine's record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NestingSheetData
    {
        public int Id;
        public int Kol;
        public float PointMinX;
        public float PointMinY;
        public float PointMaxX;
        public float PointMaxY;
    }
}
