/*
 * Drives the main window through its controls by name: pressing buttons, setting fields and
 * raising a mouse press on the picture. OpenWithImage puts the window in its state after an image
 * is opened, and OpenWithTwoPoints builds on it to enter two georeferencing points. The tests
 * check point numbering, switching and deletion, when Save is enabled, and the raster view's
 * layout, reaching private members through reflection where no control exposes them.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RasterChart2BSB.Tests
{
    public class FormTests
    {
        private static T Find<T>(Control form, string name) where T : Control
        {
            // Controls.Find also searches nested children and the first match is taken; a missing
            // name throws IndexOutOfRangeException and a control of another type throws
            // InvalidCastException, so a renamed control fails the test at once.
            return (T)form.Controls.Find(name, true)[0];
        }

        // The main window once btOpen_Click's file dialog has given it a 1600x1200 image.
        private static RasterChart2bsb OpenWithImage()
        {
            RasterChart2bsb form = new RasterChart2bsb();
            form.Show();
            displayRaster.displayRaster view = Find<displayRaster.displayRaster>(form, "displayRaster");
            view.LoadImage(RasterTests.SaveImage(1600, 1200));
            // NumericUpDown throws ArgumentOutOfRangeException when Value is set above Maximum, so
            // the image size becomes the bound before SetPoint enters pixels such as x = 1400.
            Find<NumericUpDown>(form, "numPixX").Maximum = view.GetImageWidth();
            Find<NumericUpDown>(form, "numPixY").Maximum = view.GetImageHeight();
            // PerformClick does nothing on a button that cannot be selected, and buttons inside a
            // disabled group box cannot be, so both boxes are enabled here.
            Find<GroupBox>(form, "gbChartInfo").Enabled = true;
            Find<GroupBox>(form, "gbGeoReferencing").Enabled = true;
            return form;
        }

        private static void SetPoint(Form form, string lat, string lon, int x, int y)
        {
            Find<TextBox>(form, "tbLat").Text = lat;
            Find<TextBox>(form, "tbLong").Text = lon;
            Find<ComboBox>(form, "cbEW").Text = "W";
            Find<NumericUpDown>(form, "numPixX").Value = x;
            Find<NumericUpDown>(form, "numPixY").Value = y;
        }

        // Two points: 1 at (200,150) 48°20'N 4°30'W, 2 at (1400,1000) 47°50'N 3°50'W.
        private static RasterChart2bsb OpenWithTwoPoints()
        {
            RasterChart2bsb form = OpenWithImage();
            // Each press of btNewPoint opens the next point; the second press comes after point 1
            // is filled in, and point 2 is then left in the fields without another press.
            Find<Button>(form, "btNewPoint").PerformClick();
            SetPoint(form, "48 20", "4 30", 200, 150);
            Find<Button>(form, "btNewPoint").PerformClick();
            SetPoint(form, "47 50", "3 50", 1400, 1000);
            return form;
        }

        [Fact]
        public void New_point_opens_the_next_point_at_the_middle_of_the_view()
        {
            using (RasterChart2bsb form = OpenWithImage())
            {
                displayRaster.displayRaster view = Find<displayRaster.displayRaster>(form, "displayRaster");
                Find<Button>(form, "btNewPoint").PerformClick();
                Assert.Equal(1, Find<NumericUpDown>(form, "numPoint").Value);
                Assert.Equal(view.Width / 2, Find<NumericUpDown>(form, "numPixX").Value);
                Assert.Equal(view.Height / 2, Find<NumericUpDown>(form, "numPixY").Value);

                SetPoint(form, "48 20", "4 30", 200, 150);
                Find<Button>(form, "btNewPoint").PerformClick();
                Assert.Equal(2, Find<NumericUpDown>(form, "numPoint").Value);
                Assert.True(Find<Button>(form, "btSaveAS").Enabled);
            }
        }

        [Fact]
        public void A_click_on_the_image_gives_the_point_its_pixel()
        {
            using (RasterChart2bsb form = OpenWithImage())
            {
                Find<Button>(form, "btNewPoint").PerformClick();
                Control picture = Find<Control>(form, "picChart");
                // OnMouseDown is protected, so it is called through reflection to act as a left
                // press at (321, 123) on the picture.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(picture, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 321, 123, 0) });
                Assert.Equal(321, Find<NumericUpDown>(form, "numPixX").Value);
                Assert.Equal(123, Find<NumericUpDown>(form, "numPixY").Value);
            }
        }

        [Fact]
        public void Changing_point_stores_the_edited_one_and_loads_the_chosen_one()
        {
            using (RasterChart2bsb form = OpenWithTwoPoints())
            {
                // Moving from point 2 to point 1 shows the stored latitude rewritten as 48°20'
                // from the entered 48 20.
                Find<NumericUpDown>(form, "numPoint").Value = 1;
                Assert.Equal("48°20'", Find<TextBox>(form, "tbLat").Text);
                Assert.Equal(200, Find<NumericUpDown>(form, "numPixX").Value);

                // Point 1 corrected: it is checked against point 2, not against its old self.
                Find<TextBox>(form, "tbLat").Text = "48 25";
                // Switching away keeps the edited 48 25 for point 1, as the return to point 1
                // below shows.
                Find<NumericUpDown>(form, "numPoint").Value = 2;
                Assert.Equal("47°50'", Find<TextBox>(form, "tbLat").Text);
                Assert.Equal(1000, Find<NumericUpDown>(form, "numPixY").Value);
                Find<NumericUpDown>(form, "numPoint").Value = 1;
                Assert.Equal("48°25'", Find<TextBox>(form, "tbLat").Text);
            }
        }

        [Fact]
        public void Delete_removes_the_point_and_renumbers_the_rest()
        {
            using (RasterChart2bsb form = OpenWithTwoPoints())
            {
                NumericUpDown numPoint = Find<NumericUpDown>(form, "numPoint");
                numPoint.Value = 1;
                // Deleting point 1 moves point 2 into its place, so the maximum drops to 1, its
                // latitude 47°50' is shown, and with one point Save is off.
                Find<Button>(form, "btDelete").PerformClick();
                Assert.Equal(1, numPoint.Maximum);
                Assert.Equal("47°50'", Find<TextBox>(form, "tbLat").Text);
                Assert.False(Find<Button>(form, "btSaveAS").Enabled);

                Find<Button>(form, "btDelete").PerformClick();
                Assert.Equal(0, numPoint.Value);
                Assert.False(Find<GroupBox>(form, "gbCoordinate").Enabled);
            }
        }

        [Fact]
        public void Deleting_the_last_point_blanks_its_slot_so_its_mark_is_no_longer_drawn()
        {
            using (RasterChart2bsb form = OpenWithTwoPoints())
            {
                NumericUpDown numPoint = Find<NumericUpDown>(form, "numPoint");
                // Going to point 1 and back stores point 2 first, so the deletion that follows
                // acts on a recorded point.
                numPoint.Value = 1;
                numPoint.Value = 2;
                Find<Button>(form, "btDelete").PerformClick();
                Assert.Equal(1, numPoint.Value);
                Assert.Equal("48°20'", Find<TextBox>(form, "tbLat").Text);
                // The private array is read by reflection: after point 2 is deleted its slot,
                // index 1, has no latitude.
                Coordinates.Coordinates[] points = (Coordinates.Coordinates[])typeof(RasterChart2bsb)
                    .GetField("myRecordedCoordinates", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Null(points[1].GetLatitude());
            }
        }

        [Fact]
        public void The_raster_view_fills_the_left_side_and_quit_closes()
        {
            // Not wrapped in using, since btQuit is expected to close and dispose the form itself.
            RasterChart2bsb form = OpenWithImage();
            form.Size = new System.Drawing.Size(1200, 800);
            Control view = Find<Control>(form, "displayRaster");
            // With the form at 1200 x 800 the view takes the client width less the info panel and
            // the whole client height.
            Assert.Equal(form.DisplayRectangle.Width - Find<Panel>(form, "panelInfo").Width, view.Width);
            Assert.Equal(form.DisplayRectangle.Height, view.Height);

            Find<Button>(form, "btQuit").PerformClick();
            Assert.True(form.IsDisposed);
        }
    }
}
