/*
 * Writes small PNG test images, shows them in a raster view, and checks that the main window opens
 * with its 16-pixel icon and that a moved view reports positions inside the image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

// The forms and the image files the tests share are used one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RasterChart2BSB.Tests
{
    public class RasterTests
    {
        internal static string SaveImage(int width, int height)
        {
            // The file name carries only the size, so every call for the same size writes over the
            // same file; the image is white with a red top-left quarter and a blue bottom-right
            // quarter, giving the three palette colours SaveTests looks for.
            string file = Path.Combine(Path.GetTempPath(), "raster" + width + "x" + height + ".png");
            using (Bitmap image = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, 0, 0, width / 2, height / 2);
                g.FillRectangle(Brushes.Blue, width / 2, height / 2, width / 2, height / 2);
                image.Save(file, ImageFormat.Png);
            }
            return file;
        }

        // A raster view shown in host, with a width x height image loaded.
        internal static displayRaster.displayRaster ShowImage(Form host, int width, int height)
        {
            displayRaster.displayRaster view = new displayRaster.displayRaster();
            host.Controls.Add(view);
            host.Show();
            view.LoadImage(SaveImage(width, height));
            return view;
        }

        [Fact]
        public void Main_window_opens_with_its_icon()
        {
            using (RasterChart2bsb form = new RasterChart2bsb())
            {
                form.Show();
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.Equal(16, form.Icon.Width);
            }
        }

        [Fact]
        public void A_position_in_the_view_is_an_image_pixel()
        {
            using (Form host = new Form())
            {
                displayRaster.displayRaster view = ShowImage(host, 1600, 1200);
                // An offset of 100000 lies far past a 1600 x 1200 image, yet the position read
                // back must land within the last view-width and view-height of pixels, up to 1599
                // and 1199.
                view.MoveRaster(new int[] { 100000, 100000 });
                view.displayCrossSurroundedInMiddle(1);
                int[] pos = view.GetImagePosition();
                Assert.InRange(pos[0], 1600 - view.Width, 1599);
                Assert.InRange(pos[1], 1200 - view.Height, 1199);
            }
        }
    }
}
