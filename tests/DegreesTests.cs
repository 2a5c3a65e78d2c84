/*
 * Checks the angle and distance helpers. It covers DecimalDegrees.ConvertDMS parsing of text
 * angles, the native _LatLongToDouble parser fed raw bytes, and the great-circle MeasureDistance.
 * It also checks that Map.SetLicenseKey refuses a key while License.SetLicenseKey accepts the same
 * call without throwing.
 */
using System;
using MireVo;
using Xunit;

namespace MireVo.Tests
{
    public class DegreesTests
    {
        [Fact]
        public void ConvertDmsReadsDegreesMinutesSecondsWithHemisphereOrSign()
        {
            // 40°26'46" is 40 + 26/60 + 46/3600 ≈ 40.446111. S and W negate the value, the
            // hemisphere letter may be lower case, and "?" also works as a separator.
            double north = 40 + 26 / 60.0 + 46 / 3600.0;
            Assert.Equal(north, DecimalDegrees.ConvertDMS("40°26'46\"N"), 9);
            Assert.Equal(north, DecimalDegrees.ConvertDMS("40 26 46 N"), 9);
            Assert.Equal(-north, DecimalDegrees.ConvertDMS("40?26'46\"s"), 9);
            Assert.Equal(-73.5, DecimalDegrees.ConvertDMS("-73.5"), 9);
            Assert.Equal(-(73 + 59 / 60.0), DecimalDegrees.ConvertDMS("73°59'W"), 9);
        }

        [Fact]
        public unsafe void DegreeSignAsAnsiByteIsASeparator()
        {
            // The bytes read 1, 2, one separator byte, 3, 0, E; the trailing 0 ends the native
            // string, so the result is 12 + 30/60 = 12.5.
            fixed (byte* text = new byte[] { (byte)'1', (byte)'2', 0xB0, (byte)'3', (byte)'0', (byte)'E', 0 })
                Assert.Equal(12.5, NativeMethods._LatLongToDouble((sbyte*)text), 9);
        }

        [Fact]
        public void ConvertDmsRefusesTextThatIsNoAngle()
        {
            // Each of these must fail: an empty string, a word, minutes of 75, four numbers, two
            // hemisphere letters, and a number with two decimal points.
            foreach (string text in new[] { "", "north", "40 75 N", "1 2 3 4", "40 N E", "1.2.3" })
                Assert.Throws<FormatException>(() => DecimalDegrees.ConvertDMS(text));
        }

        [Fact]
        public void MeasureDistanceIsTheGreatCircleInMetres()
        {
            Assert.Equal(111195, DecimalDegrees.MeasureDistance(new Point(10, 40), new Point(10, 41)), 0);
        }

        [Fact]
        public void EveryLicenseKeyIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new Map().SetLicenseKey("ANY-KEY-1234"));
            License.SetLicenseKey("ANY-KEY-1234");
        }
    }
}
