using Xunit;

namespace RasterChart2BSB.Tests
{
    public class CoordinatesTests
    {
        private static Coordinates.Coordinates Point(string lat, string lon, int x, int y,
            string ns = "N", string ew = "E")
        {
            return new Coordinates.Coordinates(lon, lat, ew, ns, x, y);
        }

        [Theory]
        // degrees alone, then degrees and minutes, then degrees, minutes and seconds
        [InlineData("45.5°", "179.25", "45.5°", "179.25°")]
        [InlineData("45°30.5'", "2 15", "45°30.5'", "2°15'")]
        [InlineData("10°15'36''", "100 20 30.5", "10°15'36''", "100°20'30.5''")]
        // and the same with signs and spaces mixed
        [InlineData("45°30 15", "100 20'30''", "45°30'15''", "100°20'30''")]
        [InlineData("45 30'15''", "100°20 30", "45°30'15''", "100°20'30''")]
        public void Valid_accepts_the_three_shapes_and_rewrites_them(string lat, string lon,
            string canonicalLat, string canonicalLon)
        {
            Coordinates.Coordinates point = Point(lat, lon, 0, 0);
            Assert.True(point.Valid());
            Assert.Equal(canonicalLat, point.GetLatitude());
            Assert.Equal(canonicalLon, point.GetLongitude());
        }

        [Theory]
        [InlineData("90", "10")]          // latitude upper bound is exclusive
        [InlineData("10", "180")]         // longitude upper bound is exclusive
        [InlineData("100", "10")]         // three-digit latitude fits no shape
        [InlineData("45°60'", "10")]      // minutes must be under 60
        [InlineData("45°10'60''", "10")]  // seconds must be under 60
        [InlineData("45 10", "10 60")]    // longitude minutes too
        public void Valid_rejects_values_past_their_limits(string lat, string lon)
        {
            Assert.False(Point(lat, lon, 0, 0).Valid());
        }

        [Theory]
        [InlineData("45°", "45")]
        [InlineData("45°30'", "45.5")]
        [InlineData("10°15'36''", "10.26")]
        public void ConvertInDeg_gives_decimal_degrees(string canonical, string degrees)
        {
            Assert.Equal(degrees, Point("0", "0", 0, 0).ConvertInDeg(canonical));
        }

        [Fact]
        public void VerifCorrespondence_checks_order_against_pixel_position()
        {
            // Top-left point at (10,10), north-west of the bottom-right one at (500,400).
            Coordinates.Coordinates topLeft = Point("45°30'", "3°10'", 10, 10, "N", "W");
            Coordinates.Coordinates bottomRight = Point("45°", "2°", 500, 400, "N", "W");
            Coordinates.Coordinates swapped = Point("46°", "2°", 500, 400, "N", "W");
            Coordinates.Coordinates sameColumnOtherLong = Point("45°", "1°", 10, 400, "N", "W");
            Coordinates.Coordinates southern = Point("1°", "2°", 500, 400, "S", "W");
            Assert.True(topLeft.Valid() && bottomRight.Valid() && swapped.Valid()
                && sameColumnOtherLong.Valid() && southern.Valid());

            Assert.True(bottomRight.VerifCorrespondence(topLeft));
            Assert.True(topLeft.VerifCorrespondence(bottomRight));
            // Lower on the image but further north.
            Assert.False(swapped.VerifCorrespondence(topLeft));
            // Same pixel column needs the same longitude.
            Assert.False(sameColumnOtherLong.VerifCorrespondence(topLeft));
            // South latitudes are negative, so 1°S lies below 45°30'N.
            Assert.True(southern.VerifCorrespondence(topLeft));
        }
    }
}
