using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

using System.Runtime.InteropServices;
namespace Analist
{
    /// <summary>
    /// The RECT structure defines the coordinates of the upper-left and lower-right corners of a rectangle. 
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        /// <summary>
        /// Specifies the x-coordinate of the upper-left corner of the rectangle. 
        /// </summary>
        public int left;		// x position of upper-left corner
        /// <summary>
        /// Specifies the y-coordinate of the upper-left corner of the rectangle.
        /// </summary>
        public int top;		// y position of upper-left corner
        /// <summary>
        /// Specifies the x-coordinate of the lower-right corner of the rectangle.
        /// </summary>
        public int right;		// x position of lower-right corner
        /// <summary>
        /// Specifies the y-coordinate of the lower-right corner of the rectangle.
        /// </summary>
        public int bottom;	// y position of lower-right corner
    }
}
