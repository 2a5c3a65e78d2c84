/*
 * Static helpers: one parses a degrees-minutes-seconds string with a native routine, and one
 * measures the distance between two points using a temporary Map.
 */
using System;
using System.Runtime;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MireVo
{
    public class DecimalDegrees
    {
        public static double ConvertDMS(String DMS)
        {
            unsafe
            {
                double result;
                // The native routine takes an ANSI char pointer, so the string is copied into
                // unmanaged memory, which is freed after the call.
                IntPtr ansiText = Marshal.StringToHGlobalAnsi(DMS);
                result = NativeMethods.LatLongToDouble((sbyte *)ansiText.ToPointer());
                Marshal.FreeHGlobal(ansiText);
                return result;
            }
        }
        
        public static double MeasureDistance(Point p1, Point p2)
        {
            // A new Map is created only to run its ConvertDegrees on the two points.
            return (new Map()).ConvertDegrees(p1, p2);
        }
    }
}
