/*
 * A scrollable user control that shows a raster image in a picture box and draws red
 * cross-and-circle marks with numeric labels over it. LoadImage must run first: it makes the
 * control visible, loads the image, records its size and dpi, and creates the Graphics object g
 * that every drawing method uses. A mouse click or a move of the picture box raises the control's
 * Click event, and listeners use GetLocation to tell which one it was. Marks are drawn straight to
 * the screen, so each Refresh erases them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Coordinates;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace displayRaster
{
	/// <summary>
	/// Summary description for displayRaster.
	/// </summary>
	public class displayRaster : System.Windows.Forms.UserControl
	{
        private const int MAXCOLOR = 128;
		private System.Windows.Forms.PictureBox picChart;
		/// <summary>
		/// Created by LoadImage and recreated on every mouse down. It is null until LoadImage has
		/// run.
		/// </summary>
		private System.Drawing.Graphics g;
		private int imHeight, imWidth, dpi;
		private String rasterFileName;
		/// <summary>
		/// Holds the image-pixel position of the last click or centre mark. GetImagePosition
		/// returns this same array, so callers see later updates.
		/// </summary>
		private int[] pos = new int[2];
		public bool location = false;

		[DllImport("CreatePal.dll",CallingConvention = CallingConvention.StdCall)]
		public static extern int GenPal(string fileInput, string fileOutput, int colors);

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public displayRaster()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			// The Graphics from CreateGraphics is owned here and must be released along with the
			// control.
			if(disposing && g != null) g.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.picChart = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// picChart
			// 
			this.picChart.Cursor = System.Windows.Forms.Cursors.Cross;
			this.picChart.Enabled = false;
			this.picChart.Location = new System.Drawing.Point(0, 0);
			this.picChart.Name = "picChart";
			this.picChart.Size = new System.Drawing.Size(6284, 4248);
			this.picChart.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picChart.TabIndex = 0;
			this.picChart.TabStop = false;
			this.picChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picChart_MouseDown);
			this.picChart.LocationChanged += new System.EventHandler(this.picChart_LocationChanged);
			// 
			// displayRaster
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.picChart);
			this.Name = "displayRaster";
			this.Size = new System.Drawing.Size(443, 426);
			this.ResumeLayout(false);
			this.Visible = false;
		}
		
		public int GetImageWidth()
		{
			return imWidth;
		}

		public int GetImageHeight()
		{
			return imHeight;
		}

		public int[] GetImagePosition()
		{
			return pos;
		}

		public string GetRasterFileName()
		{
			return rasterFileName;
		}

		public int GetImageDpi()
		{
			return dpi;
		}

		public void LoadImage(String fileName)
		{
            this.Visible = true;
			if(g != null) g.Dispose();
			// The old Graphics is disposed before a new one is made, so only one is held at a
			// time.
			g = picChart.CreateGraphics();
			try 
			{
				rasterFileName = fileName;
				// With a null name the current image stays, but the control is still shown and g
				// is still renewed.
				if(rasterFileName !=null)
				{
					// The earlier image is released once the new one has loaded.
					System.Drawing.Image oldImage = this.picChart.Image;
					this.picChart.Image = System.Drawing.Image.FromFile(fileName);
					if(oldImage != null) oldImage.Dispose();
					// The box is sized to the image so that AutoScroll can reach every pixel and
					// mouse coordinates equal image pixels.
					this.picChart.Size = this.picChart.Image.Size;
					this.picChart.Enabled = true;
					this.picChart.Show();
					imWidth = picChart.Image.Width;
					imHeight = picChart.Image.Height;
					// dpi is kept only when both resolutions match; 300x300 gives 300, while
					// 300x150 gives 0.
					if(this.picChart.Image.VerticalResolution == this.picChart.Image.HorizontalResolution)
					{
						dpi = Convert.ToInt32(this.picChart.Image.VerticalResolution);
					}
					else
					{
						dpi = 0;
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

        public void displayCrossSurroundedInMiddle(int val)
        {
            this.picChart.Refresh();
            Point p = this.picChart.Location;
            // This reduces to Width/2 - p.X. Scrolling moves picChart to a negative location, so
            // the result is the image point at the view's centre. For example, at location
            // (-300,-200) in a 443x426 control, the mark lands at (521,413).
            int xPos = this.picChart.Width - (p.X + this.picChart.Width) + this.Width / 2;
            int yPos = this.picChart.Height - (p.Y + this.picChart.Height) + this.Height / 2;
            g.DrawLine(System.Drawing.Pens.Red, xPos - 5, yPos, xPos + 5, yPos);
            g.DrawLine(System.Drawing.Pens.Red, xPos, yPos - 5, xPos, yPos + 5);
            g.DrawEllipse(System.Drawing.Pens.Red, xPos - 20, yPos + 20, 40, -40);
            g.DrawEllipse(System.Drawing.Pens.Red, xPos - 13, yPos + 13, 25, -25);
            displayNumber(xPos, yPos, val);
            // Stores the centre so that GetImagePosition reports it like a click.
            pos[0] = xPos;
            pos[1] = yPos;  
        }

		protected void picChart_MouseDown(object sender, MouseEventArgs e)
		{
			this.picChart.Refresh();
			g.Dispose();
			g = this.picChart.CreateGraphics();
			// Stores the click as picChart-relative coordinates, which are image pixels, then
			// raises Click while location is false.
			pos[0] = e.X;
			pos[1] = e.Y;
            OnClick(e);
		}

		public void displayCrossSurrounded(int x, int y, int val)
		{
			this.picChart.Refresh();
			g.DrawLine(System.Drawing.Pens.Red,x - 5,y, x+5,y);
			g.DrawLine(System.Drawing.Pens.Red,x,y-5, x,y+5);
			g.DrawEllipse(System.Drawing.Pens.Red,x-20 ,y+20,40,-40);
			g.DrawEllipse(System.Drawing.Pens.Red,x-13 ,y+13,25,-25);
			displayNumber(x,y,val);
		}
		
		public void MoveRaster(int[] pos)
		{
			this.picChart.Refresh();
            // Scrolls so the given point sits about 50 pixels from the view's top-left corner;
            // (600,400) scrolls to (550,350).
            Point newPos = new Point(pos[0] - 50, pos[1] - 50);
            this.AutoScrollPosition = newPos;
		}

		public void DisplayPoints(Coordinates.Coordinates[] myPoints, int val)
		{
			int i = 0;
			// Stops at the array end or at the first point lacking latitude or longitude. The
			// point at index val gets no mark, and labels are 1-based.
			while(i < myPoints.Length && myPoints[i].GetLatitude() != null && myPoints[i].GetLongitude() != null)
			{
				if(i != val)
				{
					int[] pos = myPoints[i].GetPos();
					g.DrawLine(System.Drawing.Pens.Red,pos[0] - 5,pos[1], pos[0]+5,pos[1]);
					g.DrawLine(System.Drawing.Pens.Red,pos[0],pos[1] - 5, pos[0],pos[1]+5);
					g.DrawEllipse(System.Drawing.Pens.Red,pos[0] - 13 ,pos[1]+13, 25, -25);
					displayNumber(pos[0], pos[1], i+1);
				}
				i++;			
			}
		}


		public void displayNumber(int x, int y, int val)
		{
			// Within 40 pixels of the right or bottom edge, the label is moved inward. With
			// imWidth 1000, x 980 and y 10, the second branch puts the label at (955,30).
			if(x > imWidth - 40 && y > imHeight - 40)
			{
				SolidBrush drawBrush = new SolidBrush(Color.Red);
				Font drawFont = new Font("Arial",16);
				g.DrawString(val.ToString(), drawFont, drawBrush,x-35,y-35);
				drawFont.Dispose();
				drawBrush.Dispose();
			}
			else if(x > imWidth - 40 && y < 40)
			{
				SolidBrush drawBrush = new SolidBrush(Color.Red);
				Font drawFont = new Font("Arial",16);
				g.DrawString(val.ToString(), drawFont, drawBrush,x-25,y+20);
				drawFont.Dispose();
				drawBrush.Dispose();
			}
			else if(x > imWidth - 40)
			{
				SolidBrush drawBrush = new SolidBrush(Color.Red);
				Font drawFont = new Font("Arial",16);
				g.DrawString(val.ToString(), drawFont, drawBrush,x-20,y+20);
				drawFont.Dispose();
				drawBrush.Dispose();
			}
			else if(y > imHeight - 40)
			{
				SolidBrush drawBrush = new SolidBrush(Color.Red);
				Font drawFont = new Font("Arial",16);
				g.DrawString(val.ToString(), drawFont, drawBrush,x+15,y-30);
				drawFont.Dispose();
				drawBrush.Dispose();
			}
			else
			{
				SolidBrush drawBrush = new SolidBrush(Color.Red);
				Font drawFont = new Font("Arial",16);
				g.DrawString(val.ToString(), drawFont, drawBrush,x+15,y+15);
				drawFont.Dispose();
				drawBrush.Dispose();
			}
		}
		
		public String ChangeRasterFormat()
		{
			// Uses one fixed temp name, so each call overwrites the previous file.
			String newFileName = System.IO.Path.GetTempPath()+ "imageTmpFile.tif";
            picChart.Image.Save(newFileName, ImageFormat.Tiff);
            return newFileName;          
		}
        
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int j;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for(j = 0; j < encoders.Length; ++j)
			{
				// Returns the first encoder whose MIME type matches exactly, or null.
				if(encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}


		private void picChart_LocationChanged(object sender, System.EventArgs e)
		{
			// location reads true only while the Click handlers triggered by this move are
			// running.
			location = true;
			OnClick(e);
			location = false;
		}

		public bool GetLocation()
		{
			return location;
		}
	}
}
