/*
 * Builds a chart with reference points at opposite corners, saves a KAP file from a 40 x 30 raster
 * shown in a view, and checks it byte by byte: the ASCII header, the bytes after the 0x1a marker
 * and the row index table at the end. A second test checks that a missing raster file gives false.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace RasterChart2BSB.Tests
{
    public class SaveTests
    {
        private static BSBFile.BSBFile Chart(int width, int height)
        {
            // 48°20'N 4°30'W sits at pixel (0,0) and 48°N 4°W at the last pixel, so the REF lines
            // read 48.3333333333333,-4.5 and 48,-4, west longitudes being negative.
            Coordinates.Coordinates[] points = {
                new Coordinates.Coordinates("4°30'", "48°20'", "W", "N", 0, 0),
                new Coordinates.Coordinates("4°", "48°", "W", "N", width - 1, height - 1) };
            Assert.True(points[0].Valid() && points[1].Valid());
            return new BSBFile.BSBFile("", "Test", "", width, height, 300, "25000", "WGS84",
                "METERS", 0, "", "", points, 2);
        }

        private static int ReadUInt32(byte[] data, int at)
        {
            // Reads four bytes big-endian: 00 00 01 2C gives 300.
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }

        [Fact]
        public void Save_writes_a_kap_with_the_header_palette_and_every_row()
        {
            using (Form host = new Form())
            {
                displayRaster.displayRaster view = RasterTests.ShowImage(host, 40, 30);
                BSBFile.BSBFile chart = Chart(view.GetImageWidth(), view.GetImageHeight());
                string header = chart.WriteTemplateKap();
                string kap = Path.Combine(Path.GetTempPath(), "saved.kap");

                Assert.True(chart.CreateKapFile(header, view.ChangeRasterFormat(), kap));

                byte[] data = File.ReadAllBytes(kap);
                // The header text ends at the first 0x1a byte; the two bytes after it are 0 and 2,
                // the 2 matching IFM/2.
                int end = Array.IndexOf(data, (byte)0x1a);
                string text = Encoding.ASCII.GetString(data, 0, end);
                Assert.Contains("    RA=40,30,DU=300\r\n", text);
                Assert.Contains("REF/1,0,0,48.3333333333333,-4.5\r\n", text);
                Assert.Contains("REF/2,39,29,48,-4\r\n", text);
                foreach (string color in new[] { "255,255,255", "255,0,0", "0,0,255" })
                    Assert.Contains("," + color + "\r\n", text);
                Assert.Contains("IFM/2\r\n", text);
                Assert.Equal(new byte[] { 0x1a, 0, 2 }, new[] { data[end], data[end + 1], data[end + 2] });
                // The index table holds one offset for each row, each pointing at its row number.
                int table = ReadUInt32(data, data.Length - 4);
                Assert.Equal(30, (data.Length - 4 - table) / 4);
                for (int row = 0; row < 30; row++)
                    Assert.Equal(row + 1, data[ReadUInt32(data, table + 4 * row)]);
            }
        }

        [Fact]
        public void CreateKapFile_is_false_when_the_tiff_is_missing()
        {
            BSBFile.BSBFile chart = Chart(40, 30);
            string header = chart.WriteTemplateKap();
            Assert.False(chart.CreateKapFile(header, Path.Combine(Path.GetTempPath(), "none.tif"),
                Path.Combine(Path.GetTempPath(), "none.kap")));
        }
    }
}
