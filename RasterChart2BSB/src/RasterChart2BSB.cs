/*
 * Runs a Windows Forms window that turns a scanned chart image into a BSB KAP file: the user opens
 * an image, fills in chart details, and georeferences it by pairing pixel positions on the image
 * with latitude and longitude. Opening an image resets every point and enables the details and
 * georeferencing groups. New Point checks the form, stores it in a fixed array and opens the next
 * point. Changing the point selector stores the point being left and loads the selected one. Save
 * builds a BSBFile from the fields and the recorded points. The handlers share
 * myRecordedCoordinates, nbPoint and numPointOldPosition, plus two flags that stop ValueChanged
 * handlers from acting when the code itself sets a control value.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Coordinates;
using BSBFile;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace RasterChart2BSB
{
	/// <summary>
	/// Description résumée de RasterChart2bsb.
	/// </summary>
	public class RasterChart2bsb : System.Windows.Forms.Form
	{
        /// <summary>
        /// Upper bound on georeferencing points. It sizes myRecordedCoordinates and stops
        /// btNewPoint_Click once reached.
        /// </summary>
        private const int MAXPOINT = 15;
        private System.Windows.Forms.LinkLabel linkMagic;
        private System.Windows.Forms.Label lbRasterChart2BSB;
        private System.Windows.Forms.GroupBox gbImageSource;
        private System.Windows.Forms.GroupBox gbChartInfo;
        private System.Windows.Forms.GroupBox gbGeoReferencing;
        private System.Windows.Forms.Label lbSourceFile;
        private System.Windows.Forms.Button btOpen;
        private System.Windows.Forms.TextBox tbSourceFile;
        /// <summary>
        /// Capacity is MAXPOINT. Slots at or beyond nbPoint hold Coordinates(null, null)
        /// placeholders. numPoint is 1-based, so the slot index is numPoint.Value - 1.
        /// </summary>
        private Coordinates.Coordinates[] myRecordedCoordinates = new Coordinates.Coordinates[MAXPOINT];
        private System.Windows.Forms.Button btQuit;
        /// <summary>
        /// Number of points opened so far, including the one being edited. The form's values reach
        /// its slot only when they are committed by New Point, a point change or Save.
        /// </summary>
        private int nbPoint = 0;
        private System.Windows.Forms.Button btSaveAS;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lbChartNumber;
        private System.Windows.Forms.TextBox tbChartNumber;
        private System.Windows.Forms.Label lbCopyright;
        private System.Windows.Forms.TextBox tbCopyright;
        private System.Windows.Forms.Label lbProjection;
        private System.Windows.Forms.ComboBox cbProjection;
        private System.Windows.Forms.Label lbScale;
        private System.Windows.Forms.TextBox tbScale;
        private System.Windows.Forms.Label lbGeodetic;
        private System.Windows.Forms.ComboBox cbGeo;
        private System.Windows.Forms.Label lbSounding;
        private System.Windows.Forms.ComboBox cbSounding;
        private System.Windows.Forms.Label lbUnit;
        private System.Windows.Forms.ComboBox cbUnit;
        private System.Windows.Forms.Label lbDrawing;
        private System.Windows.Forms.NumericUpDown numDrawing;
        private System.Windows.Forms.Label lbEdition;
        private System.Windows.Forms.TextBox tbEdition;
        private System.Windows.Forms.Label lbRelease;
        private System.Windows.Forms.TextBox tbRelease;
        private System.Windows.Forms.Label lbPoint;
        private System.Windows.Forms.NumericUpDown numPoint;
        private System.Windows.Forms.Button btNewPoint;
        private System.Windows.Forms.Button btDelete;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.GroupBox gbCoordinatePixel;
        private System.Windows.Forms.Label lbX;
        private System.Windows.Forms.Label lbY;
        private System.Windows.Forms.NumericUpDown numPixX;
        private System.Windows.Forms.LinkLabel linkIxsavik;
        private System.Windows.Forms.Label lbDevelopped;
        private System.Windows.Forms.NumericUpDown numPixY;
        private System.Windows.Forms.Label lbLat;
        private System.Windows.Forms.Label lbLong;
        private System.Windows.Forms.TextBox tbLat;
        private System.Windows.Forms.TextBox tbLong;
        private System.Windows.Forms.GroupBox gbCoordinate;
        private System.Windows.Forms.ComboBox cbNS;
        private System.Windows.Forms.ComboBox cbEW;
        private displayRaster.displayRaster displayRaster;
        private System.Windows.Forms.Label lbExEdition;
        private System.Windows.Forms.Label lbExDrawing;
        /// <summary>
        /// One-shot flag. Code raises it just before setting numPoint.Value, so the ValueChanged
        /// that follows skips storing the form into the old slot.
        /// </summary>
        private bool hasBeenValidate = false;
        /// <summary>
        /// Raised while code writes numPixX and numPixY, so their ValueChanged handlers do not
        /// redraw the cross after each single assignment.
        /// </summary>
        private bool hasBeenClicked = false;
        /// <summary>
        /// The numPoint value that the form's fields belong to. numPoint_ValueChanged stores the
        /// edited form into this 1-based slot.
        /// </summary>
        private decimal numPointOldPosition = 0;
        /// <summary>
        /// Path of the loaded image. Save proposes its file name, without extension, for the .kap
        /// output.
        /// </summary>
        private String fileNameImage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panelInfo;

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls. The coordinate slots are filled with placeholders later, in
		/// the Load handler.
		/// </summary>
		public RasterChart2bsb()
		{
			//
			// Requis pour la prise en charge du concepteur Windows Forms
			//
			InitializeComponent();
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose call, not from
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RasterChart2bsb));
            this.linkMagic = new System.Windows.Forms.LinkLabel();
            this.linkIxsavik = new System.Windows.Forms.LinkLabel();
            this.lbRasterChart2BSB = new System.Windows.Forms.Label();
            this.lbDevelopped = new System.Windows.Forms.Label();
            this.gbImageSource = new System.Windows.Forms.GroupBox();
            this.tbSourceFile = new System.Windows.Forms.TextBox();
            this.lbSourceFile = new System.Windows.Forms.Label();
            this.btOpen = new System.Windows.Forms.Button();
            this.gbChartInfo = new System.Windows.Forms.GroupBox();
            this.lbExDrawing = new System.Windows.Forms.Label();
            this.lbExEdition = new System.Windows.Forms.Label();
            this.tbRelease = new System.Windows.Forms.TextBox();
            this.lbRelease = new System.Windows.Forms.Label();
            this.tbEdition = new System.Windows.Forms.TextBox();
            this.lbEdition = new System.Windows.Forms.Label();
            this.numDrawing = new System.Windows.Forms.NumericUpDown();
            this.lbDrawing = new System.Windows.Forms.Label();
            this.cbUnit = new System.Windows.Forms.ComboBox();
            this.lbUnit = new System.Windows.Forms.Label();
            this.cbSounding = new System.Windows.Forms.ComboBox();
            this.lbSounding = new System.Windows.Forms.Label();
            this.cbGeo = new System.Windows.Forms.ComboBox();
            this.lbGeodetic = new System.Windows.Forms.Label();
            this.tbScale = new System.Windows.Forms.TextBox();
            this.lbScale = new System.Windows.Forms.Label();
            this.cbProjection = new System.Windows.Forms.ComboBox();
            this.lbProjection = new System.Windows.Forms.Label();
            this.tbCopyright = new System.Windows.Forms.TextBox();
            this.lbCopyright = new System.Windows.Forms.Label();
            this.tbChartNumber = new System.Windows.Forms.TextBox();
            this.lbChartNumber = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lbName = new System.Windows.Forms.Label();
            this.gbGeoReferencing = new System.Windows.Forms.GroupBox();
            this.gbCoordinatePixel = new System.Windows.Forms.GroupBox();
            this.numPixY = new System.Windows.Forms.NumericUpDown();
            this.numPixX = new System.Windows.Forms.NumericUpDown();
            this.lbY = new System.Windows.Forms.Label();
            this.lbX = new System.Windows.Forms.Label();
            this.gbCoordinate = new System.Windows.Forms.GroupBox();
            this.cbEW = new System.Windows.Forms.ComboBox();
            this.cbNS = new System.Windows.Forms.ComboBox();
            this.tbLong = new System.Windows.Forms.TextBox();
            this.tbLat = new System.Windows.Forms.TextBox();
            this.lbLong = new System.Windows.Forms.Label();
            this.lbLat = new System.Windows.Forms.Label();
            this.btHelp = new System.Windows.Forms.Button();
            this.btDelete = new System.Windows.Forms.Button();
            this.btNewPoint = new System.Windows.Forms.Button();
            this.numPoint = new System.Windows.Forms.NumericUpDown();
            this.lbPoint = new System.Windows.Forms.Label();
            this.btQuit = new System.Windows.Forms.Button();
            this.btSaveAS = new System.Windows.Forms.Button();
            this.displayRaster = new displayRaster.displayRaster();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gbImageSource.SuspendLayout();
            this.gbChartInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDrawing)).BeginInit();
            this.gbGeoReferencing.SuspendLayout();
            this.gbCoordinatePixel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPixY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPixX)).BeginInit();
            this.gbCoordinate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPoint)).BeginInit();
            this.panelInfo.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // linkMagic
            // 
            this.linkMagic.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkMagic.Location = new System.Drawing.Point(144, 32);
            this.linkMagic.Name = "linkMagic";
            this.linkMagic.Size = new System.Drawing.Size(168, 23);
            this.linkMagic.TabIndex = 1;
            this.linkMagic.TabStop = true;
            this.linkMagic.Text = "Sample Studio Software";
            this.linkMagic.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkMagic_LinkClicked);
            // 
            // linkIxsavik
            // 
            this.linkIxsavik.Location = new System.Drawing.Point(216, 56);
            this.linkIxsavik.Name = "linkIxsavik";
            this.linkIxsavik.Size = new System.Drawing.Size(104, 23);
            this.linkIxsavik.TabIndex = 2;
            this.linkIxsavik.TabStop = true;
            this.linkIxsavik.Text = "Jean Exemple";
            this.linkIxsavik.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkIxsavik_LinkClicked);
            // 
            // lbRasterChart2BSB
            // 
            this.lbRasterChart2BSB.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lbRasterChart2BSB.Location = new System.Drawing.Point(136, 8);
            this.lbRasterChart2BSB.Name = "lbRasterChart2BSB";
            this.lbRasterChart2BSB.Size = new System.Drawing.Size(176, 23);
            this.lbRasterChart2BSB.TabIndex = 3;
            this.lbRasterChart2BSB.Text = "RasterChart2BSB";
            this.lbRasterChart2BSB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbDevelopped
            // 
            this.lbDevelopped.Location = new System.Drawing.Point(128, 56);
            this.lbDevelopped.Name = "lbDevelopped";
            this.lbDevelopped.Size = new System.Drawing.Size(88, 23);
            this.lbDevelopped.TabIndex = 4;
            this.lbDevelopped.Text = "Developped by : ";
            // 
            // gbImageSource
            // 
            this.gbImageSource.Controls.Add(this.tbSourceFile);
            this.gbImageSource.Controls.Add(this.lbSourceFile);
            this.gbImageSource.Controls.Add(this.btOpen);
            this.gbImageSource.Location = new System.Drawing.Point(8, 80);
            this.gbImageSource.Name = "gbImageSource";
            this.gbImageSource.Size = new System.Drawing.Size(408, 64);
            this.gbImageSource.TabIndex = 5;
            this.gbImageSource.TabStop = false;
            this.gbImageSource.Text = "1/ Image Source";
            // 
            // tbSourceFile
            // 
            this.tbSourceFile.Enabled = false;
            this.tbSourceFile.Location = new System.Drawing.Point(96, 32);
            this.tbSourceFile.Name = "tbSourceFile";
            this.tbSourceFile.Size = new System.Drawing.Size(264, 20);
            this.tbSourceFile.TabIndex = 2;
            this.tbSourceFile.Text = "";
            // 
            // lbSourceFile
            // 
            this.lbSourceFile.Location = new System.Drawing.Point(24, 32);
            this.lbSourceFile.Name = "lbSourceFile";
            this.lbSourceFile.Size = new System.Drawing.Size(72, 23);
            this.lbSourceFile.TabIndex = 1;
            this.lbSourceFile.Text = "Open File... :";
            // 
            // btOpen
            // 
            this.btOpen.Location = new System.Drawing.Point(368, 32);
            this.btOpen.Name = "btOpen";
            this.btOpen.Size = new System.Drawing.Size(24, 23);
            this.btOpen.TabIndex = 1;
            this.btOpen.Text = "...";
            this.btOpen.Click += new System.EventHandler(this.btOpen_Click);
            // 
            // gbChartInfo
            // 
            this.gbChartInfo.Controls.Add(this.lbExDrawing);
            this.gbChartInfo.Controls.Add(this.lbExEdition);
            this.gbChartInfo.Controls.Add(this.tbRelease);
            this.gbChartInfo.Controls.Add(this.lbRelease);
            this.gbChartInfo.Controls.Add(this.tbEdition);
            this.gbChartInfo.Controls.Add(this.lbEdition);
            this.gbChartInfo.Controls.Add(this.numDrawing);
            this.gbChartInfo.Controls.Add(this.lbDrawing);
            this.gbChartInfo.Controls.Add(this.cbUnit);
            this.gbChartInfo.Controls.Add(this.lbUnit);
            this.gbChartInfo.Controls.Add(this.cbSounding);
            this.gbChartInfo.Controls.Add(this.lbSounding);
            this.gbChartInfo.Controls.Add(this.cbGeo);
            this.gbChartInfo.Controls.Add(this.lbGeodetic);
            this.gbChartInfo.Controls.Add(this.tbScale);
            this.gbChartInfo.Controls.Add(this.lbScale);
            this.gbChartInfo.Controls.Add(this.cbProjection);
            this.gbChartInfo.Controls.Add(this.lbProjection);
            this.gbChartInfo.Controls.Add(this.tbCopyright);
            this.gbChartInfo.Controls.Add(this.lbCopyright);
            this.gbChartInfo.Controls.Add(this.tbChartNumber);
            this.gbChartInfo.Controls.Add(this.lbChartNumber);
            this.gbChartInfo.Controls.Add(this.tbName);
            this.gbChartInfo.Controls.Add(this.lbName);
            this.gbChartInfo.Enabled = false;
            this.gbChartInfo.Location = new System.Drawing.Point(8, 152);
            this.gbChartInfo.Name = "gbChartInfo";
            this.gbChartInfo.Size = new System.Drawing.Size(408, 320);
            this.gbChartInfo.TabIndex = 6;
            this.gbChartInfo.TabStop = false;
            this.gbChartInfo.Text = "2/ Chart Info";
            // 
            // lbExDrawing
            // 
            this.lbExDrawing.Location = new System.Drawing.Point(176, 256);
            this.lbExDrawing.Name = "lbExDrawing";
            this.lbExDrawing.Size = new System.Drawing.Size(80, 16);
            this.lbExDrawing.TabIndex = 23;
            this.lbExDrawing.Text = "(in pixel/inch)";
            // 
            // lbExEdition
            // 
            this.lbExEdition.Location = new System.Drawing.Point(200, 288);
            this.lbExEdition.Name = "lbExEdition";
            this.lbExEdition.Size = new System.Drawing.Size(80, 16);
            this.lbExEdition.TabIndex = 22;
            this.lbExEdition.Text = "( dd/mm/yyyy)";
            // 
            // tbRelease
            // 
            this.tbRelease.Location = new System.Drawing.Point(360, 288);
            this.tbRelease.MaxLength = 2;
            this.tbRelease.Name = "tbRelease";
            this.tbRelease.Size = new System.Drawing.Size(32, 20);
            this.tbRelease.TabIndex = 9;
            this.tbRelease.Text = "";
            // 
            // lbRelease
            // 
            this.lbRelease.Location = new System.Drawing.Point(296, 288);
            this.lbRelease.Name = "lbRelease";
            this.lbRelease.Size = new System.Drawing.Size(56, 16);
            this.lbRelease.TabIndex = 21;
            this.lbRelease.Text = "Release :";
            // 
            // tbEdition
            // 
            this.tbEdition.Location = new System.Drawing.Point(120, 288);
            this.tbEdition.MaxLength = 10;
            this.tbEdition.Name = "tbEdition";
            this.tbEdition.Size = new System.Drawing.Size(72, 20);
            this.tbEdition.TabIndex = 8;
            this.tbEdition.Text = "";
            // 
            // lbEdition
            // 
            this.lbEdition.Location = new System.Drawing.Point(16, 288);
            this.lbEdition.Name = "lbEdition";
            this.lbEdition.Size = new System.Drawing.Size(48, 23);
            this.lbEdition.TabIndex = 19;
            this.lbEdition.Text = "Edition :";
            // 
            // numDrawing
            // 
            this.numDrawing.Location = new System.Drawing.Point(120, 256);
            this.numDrawing.Maximum = new System.Decimal(new int[] {
                                                                       1000,
                                                                       0,
                                                                       0,
                                                                       0});
            this.numDrawing.Minimum = new System.Decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       0});
            this.numDrawing.Name = "numDrawing";
            this.numDrawing.Size = new System.Drawing.Size(48, 20);
            this.numDrawing.TabIndex = 7;
            this.numDrawing.Value = new System.Decimal(new int[] {
                                                                     256,
                                                                     0,
                                                                     0,
                                                                     0});
            // 
            // lbDrawing
            // 
            this.lbDrawing.Location = new System.Drawing.Point(16, 256);
            this.lbDrawing.Name = "lbDrawing";
            this.lbDrawing.Size = new System.Drawing.Size(88, 23);
            this.lbDrawing.TabIndex = 16;
            this.lbDrawing.Text = "Drawing Units :";
            // 
            // cbUnit
            // 
            this.cbUnit.Items.AddRange(new object[] {
                                                        "METERS",
                                                        "FATHOMS",
                                                        "FEET"});
            this.cbUnit.Location = new System.Drawing.Point(120, 224);
            this.cbUnit.Name = "cbUnit";
            this.cbUnit.Size = new System.Drawing.Size(112, 21);
            this.cbUnit.TabIndex = 6;
            this.cbUnit.Text = "Choose your Unit";
            // 
            // lbUnit
            // 
            this.lbUnit.Location = new System.Drawing.Point(16, 224);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new System.Drawing.Size(40, 23);
            this.lbUnit.TabIndex = 14;
            this.lbUnit.Text = "Unit :";
            // 
            // cbSounding
            // 
            this.cbSounding.Items.AddRange(new object[] {
                                                            "EQUINOCTIAL SPRING LOW WATER (ESLW)",
                                                            "HIGH WATER (HW)",
                                                            "HIGHEST ASTRONOMICAL TIDE (HAT)",
                                                            "INDIAN SPRING LOW WATER (ISLW)",
                                                            "MEAN HIGHER HIGH WATER (MHHW)",
                                                            "MEAN HIGH WATER (MHW)",
                                                            "MEAN HIGH WATER SPRINGS (MHWS)",
                                                            "MEAN LOW WATER (MLW)",
                                                            "MEAN LOWER WATER SPRINGS (MLWS)",
                                                            "MEAN LOWER LOW WATER (MLLW)",
                                                            "MEAN LOWER LOW WATER SPRINGS (MLLWS)",
                                                            "MEAN SEA LEVEL (MSL)",
                                                            "MEAN WATER LEVEL (MWL)",
                                                            "LOCAL DATUM (LD)",
                                                            "LOW WATER (LW)",
                                                            "LOWEST ASTRONOMICAL TIDE (LAT)",
                                                            "LOWEST LOW WATER (LLW)",
                                                            "LOWER LOW WATER LARGE TIDE (LLWLT)",
                                                            "LOWEST LOW WATER SPRINGS (LLWS)"});
            this.cbSounding.Location = new System.Drawing.Point(120, 192);
            this.cbSounding.Name = "cbSounding";
            this.cbSounding.Size = new System.Drawing.Size(248, 21);
            this.cbSounding.TabIndex = 5;
            this.cbSounding.Text = "Choose your Sounding Datum";
            // 
            // lbSounding
            // 
            this.lbSounding.Location = new System.Drawing.Point(16, 192);
            this.lbSounding.Name = "lbSounding";
            this.lbSounding.TabIndex = 12;
            this.lbSounding.Text = "Sounding datum :";
            // 
            // cbGeo
            // 
            this.cbGeo.Items.AddRange(new object[] {
                                                       "EUROPEAN 1950",
                                                       "NAD83",
                                                       "WGS84"});
            this.cbGeo.Location = new System.Drawing.Point(120, 160);
            this.cbGeo.Name = "cbGeo";
            this.cbGeo.Size = new System.Drawing.Size(168, 21);
            this.cbGeo.TabIndex = 4;
            this.cbGeo.Text = "Choose your Geodetic Datum";
            // 
            // lbGeodetic
            // 
            this.lbGeodetic.Location = new System.Drawing.Point(16, 160);
            this.lbGeodetic.Name = "lbGeodetic";
            this.lbGeodetic.TabIndex = 10;
            this.lbGeodetic.Text = "Geodetic Datum :";
            // 
            // tbScale
            // 
            this.tbScale.Location = new System.Drawing.Point(144, 128);
            this.tbScale.Name = "tbScale";
            this.tbScale.TabIndex = 3;
            this.tbScale.Text = "";
            // 
            // lbScale
            // 
            this.lbScale.Location = new System.Drawing.Point(16, 128);
            this.lbScale.Name = "lbScale";
            this.lbScale.Size = new System.Drawing.Size(128, 23);
            this.lbScale.TabIndex = 8;
            this.lbScale.Text = "Image Scale Factor :   1/";
            // 
            // cbProjection
            // 
            this.cbProjection.Enabled = false;
            this.cbProjection.Items.AddRange(new object[] {
                                                              "MERCATOR",
                                                              "LAMBAIRE"});
            this.cbProjection.Location = new System.Drawing.Point(120, 88);
            this.cbProjection.Name = "cbProjection";
            this.cbProjection.Size = new System.Drawing.Size(136, 21);
            this.cbProjection.TabIndex = 7;
            this.cbProjection.Text = "MERCATOR";
            // 
            // lbProjection
            // 
            this.lbProjection.Location = new System.Drawing.Point(16, 96);
            this.lbProjection.Name = "lbProjection";
            this.lbProjection.Size = new System.Drawing.Size(64, 23);
            this.lbProjection.TabIndex = 6;
            this.lbProjection.Text = "Projection :";
            // 
            // tbCopyright
            // 
            this.tbCopyright.Location = new System.Drawing.Point(120, 64);
            this.tbCopyright.Name = "tbCopyright";
            this.tbCopyright.TabIndex = 2;
            this.tbCopyright.Text = "";
            // 
            // lbCopyright
            // 
            this.lbCopyright.Location = new System.Drawing.Point(16, 64);
            this.lbCopyright.Name = "lbCopyright";
            this.lbCopyright.Size = new System.Drawing.Size(64, 23);
            this.lbCopyright.TabIndex = 4;
            this.lbCopyright.Text = "Copyright :";
            // 
            // tbChartNumber
            // 
            this.tbChartNumber.Location = new System.Drawing.Point(352, 32);
            this.tbChartNumber.MaxLength = 2;
            this.tbChartNumber.Name = "tbChartNumber";
            this.tbChartNumber.Size = new System.Drawing.Size(32, 20);
            this.tbChartNumber.TabIndex = 1;
            this.tbChartNumber.Text = "";
            // 
            // lbChartNumber
            // 
            this.lbChartNumber.Location = new System.Drawing.Point(256, 32);
            this.lbChartNumber.Name = "lbChartNumber";
            this.lbChartNumber.Size = new System.Drawing.Size(88, 23);
            this.lbChartNumber.TabIndex = 2;
            this.lbChartNumber.Text = "Chart Number :";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(120, 32);
            this.tbName.MaxLength = 70;
            this.tbName.Name = "tbName";
            this.tbName.TabIndex = 1;
            this.tbName.Text = "";
            // 
            // lbName
            // 
            this.lbName.Location = new System.Drawing.Point(16, 32);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(48, 23);
            this.lbName.TabIndex = 0;
            this.lbName.Text = "Name :";
            // 
            // gbGeoReferencing
            // 
            this.gbGeoReferencing.Controls.Add(this.gbCoordinatePixel);
            this.gbGeoReferencing.Controls.Add(this.gbCoordinate);
            this.gbGeoReferencing.Controls.Add(this.btHelp);
            this.gbGeoReferencing.Controls.Add(this.btDelete);
            this.gbGeoReferencing.Controls.Add(this.btNewPoint);
            this.gbGeoReferencing.Controls.Add(this.numPoint);
            this.gbGeoReferencing.Controls.Add(this.lbPoint);
            this.gbGeoReferencing.Enabled = false;
            this.gbGeoReferencing.Location = new System.Drawing.Point(8, 480);
            this.gbGeoReferencing.Name = "gbGeoReferencing";
            this.gbGeoReferencing.Size = new System.Drawing.Size(408, 160);
            this.gbGeoReferencing.TabIndex = 7;
            this.gbGeoReferencing.TabStop = false;
            this.gbGeoReferencing.Text = "3/ GeoReferencing";
            // 
            // gbCoordinatePixel
            // 
            this.gbCoordinatePixel.Controls.Add(this.numPixY);
            this.gbCoordinatePixel.Controls.Add(this.numPixX);
            this.gbCoordinatePixel.Controls.Add(this.lbY);
            this.gbCoordinatePixel.Controls.Add(this.lbX);
            this.gbCoordinatePixel.Enabled = false;
            this.gbCoordinatePixel.Location = new System.Drawing.Point(272, 64);
            this.gbCoordinatePixel.Name = "gbCoordinatePixel";
            this.gbCoordinatePixel.Size = new System.Drawing.Size(128, 88);
            this.gbCoordinatePixel.TabIndex = 6;
            this.gbCoordinatePixel.TabStop = false;
            this.gbCoordinatePixel.Text = "Coordinates Pixel";
            // 
            // numPixY
            // 
            this.numPixY.Location = new System.Drawing.Point(48, 56);
            this.numPixY.Maximum = new System.Decimal(new int[] {
                                                                    50000,
                                                                    0,
                                                                    0,
                                                                    0});
            this.numPixY.Name = "numPixY";
            this.numPixY.Size = new System.Drawing.Size(56, 20);
            this.numPixY.TabIndex = 16;
            this.numPixY.ValueChanged += new System.EventHandler(this.numPixY_ValueChanged);
            // 
            // numPixX
            // 
            this.numPixX.Location = new System.Drawing.Point(48, 24);
            this.numPixX.Maximum = new System.Decimal(new int[] {
                                                                    50000,
                                                                    0,
                                                                    0,
                                                                    0});
            this.numPixX.Name = "numPixX";
            this.numPixX.Size = new System.Drawing.Size(56, 20);
            this.numPixX.TabIndex = 13;
            this.numPixX.ValueChanged += new System.EventHandler(this.numPixX_ValueChanged);
            // 
            // lbY
            // 
            this.lbY.Location = new System.Drawing.Point(24, 56);
            this.lbY.Name = "lbY";
            this.lbY.Size = new System.Drawing.Size(16, 16);
            this.lbY.TabIndex = 1;
            this.lbY.Text = "Y";
            // 
            // lbX
            // 
            this.lbX.Location = new System.Drawing.Point(24, 24);
            this.lbX.Name = "lbX";
            this.lbX.Size = new System.Drawing.Size(16, 16);
            this.lbX.TabIndex = 0;
            this.lbX.Text = "X";
            // 
            // gbCoordinate
            // 
            this.gbCoordinate.Controls.Add(this.cbEW);
            this.gbCoordinate.Controls.Add(this.cbNS);
            this.gbCoordinate.Controls.Add(this.tbLong);
            this.gbCoordinate.Controls.Add(this.tbLat);
            this.gbCoordinate.Controls.Add(this.lbLong);
            this.gbCoordinate.Controls.Add(this.lbLat);
            this.gbCoordinate.Enabled = false;
            this.gbCoordinate.Location = new System.Drawing.Point(32, 64);
            this.gbCoordinate.Name = "gbCoordinate";
            this.gbCoordinate.Size = new System.Drawing.Size(232, 88);
            this.gbCoordinate.TabIndex = 5;
            this.gbCoordinate.TabStop = false;
            this.gbCoordinate.Text = "Latitude/Longitude (00°00.00\')";
            // 
            // cbEW
            // 
            this.cbEW.Items.AddRange(new object[] {
                                                      "E",
                                                      "W"});
            this.cbEW.Location = new System.Drawing.Point(184, 56);
            this.cbEW.Name = "cbEW";
            this.cbEW.Size = new System.Drawing.Size(40, 21);
            this.cbEW.TabIndex = 15;
            this.cbEW.Text = "E";
            // 
            // cbNS
            // 
            this.cbNS.Items.AddRange(new object[] {
                                                      "N",
                                                      "S"});
            this.cbNS.Location = new System.Drawing.Point(184, 32);
            this.cbNS.Name = "cbNS";
            this.cbNS.Size = new System.Drawing.Size(40, 21);
            this.cbNS.TabIndex = 12;
            this.cbNS.Text = "N";
            // 
            // tbLong
            // 
            this.tbLong.Location = new System.Drawing.Point(72, 56);
            this.tbLong.Name = "tbLong";
            this.tbLong.TabIndex = 14;
            this.tbLong.Text = "000°00.00\'";
            // 
            // tbLat
            // 
            this.tbLat.Location = new System.Drawing.Point(72, 32);
            this.tbLat.Name = "tbLat";
            this.tbLat.TabIndex = 11;
            this.tbLat.Text = "00°00.00\'";
            // 
            // lbLong
            // 
            this.lbLong.Location = new System.Drawing.Point(8, 56);
            this.lbLong.Name = "lbLong";
            this.lbLong.Size = new System.Drawing.Size(64, 23);
            this.lbLong.TabIndex = 1;
            this.lbLong.Text = "Longitude :";
            // 
            // lbLat
            // 
            this.lbLat.Location = new System.Drawing.Point(8, 32);
            this.lbLat.Name = "lbLat";
            this.lbLat.Size = new System.Drawing.Size(64, 16);
            this.lbLat.TabIndex = 0;
            this.lbLat.Text = "Latitude    :";
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(320, 32);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(40, 23);
            this.btHelp.TabIndex = 4;
            this.btHelp.Text = "Help";
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btDelete
            // 
            this.btDelete.Enabled = false;
            this.btDelete.Location = new System.Drawing.Point(208, 32);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(48, 23);
            this.btDelete.TabIndex = 3;
            this.btDelete.Text = "Delete";
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // btNewPoint
            // 
            this.btNewPoint.Location = new System.Drawing.Point(128, 32);
            this.btNewPoint.Name = "btNewPoint";
            this.btNewPoint.Size = new System.Drawing.Size(64, 23);
            this.btNewPoint.TabIndex = 10;
            this.btNewPoint.Text = "New Point";
            this.btNewPoint.Click += new System.EventHandler(this.btNewPoint_Click);
            // 
            // numPoint
            // 
            this.numPoint.Enabled = false;
            this.numPoint.Location = new System.Drawing.Point(64, 32);
            this.numPoint.Name = "numPoint";
            this.numPoint.Size = new System.Drawing.Size(40, 20);
            this.numPoint.TabIndex = 1;
            this.numPoint.ValueChanged += new System.EventHandler(this.numPoint_ValueChanged);
            // 
            // lbPoint
            // 
            this.lbPoint.Location = new System.Drawing.Point(24, 32);
            this.lbPoint.Name = "lbPoint";
            this.lbPoint.Size = new System.Drawing.Size(40, 23);
            this.lbPoint.TabIndex = 0;
            this.lbPoint.Text = "Point :";
            // 
            // btQuit
            // 
            this.btQuit.Location = new System.Drawing.Point(368, 648);
            this.btQuit.Name = "btQuit";
            this.btQuit.Size = new System.Drawing.Size(40, 23);
            this.btQuit.TabIndex = 8;
            this.btQuit.Text = "Quit";
            this.btQuit.Click += new System.EventHandler(this.btQuit_Click);
            // 
            // btSaveAS
            // 
            this.btSaveAS.Enabled = false;
            this.btSaveAS.Location = new System.Drawing.Point(160, 648);
            this.btSaveAS.Name = "btSaveAS";
            this.btSaveAS.Size = new System.Drawing.Size(104, 23);
            this.btSaveAS.TabIndex = 18;
            this.btSaveAS.Text = "Save As BSB File";
            this.btSaveAS.Click += new System.EventHandler(this.btSaveAS_Click);
            // 
            // displayRaster
            // 
            this.displayRaster.AutoScroll = true;
            this.displayRaster.Enabled = false;
            this.displayRaster.Location = new System.Drawing.Point(0, 0);
            this.displayRaster.Name = "displayRaster";
            this.displayRaster.Size = new System.Drawing.Size(592, 678);
            this.displayRaster.TabIndex = 10;
            this.displayRaster.Visible = false;
            this.displayRaster.Click += new System.EventHandler(this.displayRaster_Click);
            // 
            // panelInfo
            // 
            this.panelInfo.Controls.Add(this.panel2);
            this.panelInfo.Controls.Add(this.gbImageSource);
            this.panelInfo.Controls.Add(this.gbChartInfo);
            this.panelInfo.Controls.Add(this.gbGeoReferencing);
            this.panelInfo.Controls.Add(this.btSaveAS);
            this.panelInfo.Controls.Add(this.btQuit);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelInfo.Location = new System.Drawing.Point(592, 0);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(424, 678);
            this.panelInfo.TabIndex = 19;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lbRasterChart2BSB);
            this.panel2.Controls.Add(this.linkMagic);
            this.panel2.Controls.Add(this.lbDevelopped);
            this.panel2.Controls.Add(this.linkIxsavik);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(424, 80);
            this.panel2.TabIndex = 0;
            // 
            // RasterChart2bsb
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1016, 678);
            this.Controls.Add(this.panelInfo);
            this.Controls.Add(this.displayRaster);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 712);
            this.Name = "RasterChart2bsb";
            this.Text = "RasterChart2BSB";
            this.Resize += new System.EventHandler(this.RasterChart2bsb_Resize);
            this.Load += new System.EventHandler(this.RasterChart2bsb_Load);
            this.gbImageSource.ResumeLayout(false);
            this.gbChartInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numDrawing)).EndInit();
            this.gbGeoReferencing.ResumeLayout(false);
            this.gbCoordinatePixel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPixY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPixX)).EndInit();
            this.gbCoordinate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPoint)).EndInit();
            this.panelInfo.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Point d'entrée principal de l'application.
		/// </summary>
		[STAThread()]
		static void Main() 
		{
			// Exceptions escaping the message loop end here, and the application exits after the
			// message.
			try
			{
				// Blocks until the main form is closed.
				Application.Run(new RasterChart2bsb());
			}
			catch (OutOfMemoryException memoryEx)
			{
				// An out-of-memory failure is reported as an image that is too large for the
				// available memory.
				MessageBox.Show(memoryEx.GetType()+"\nYour image is too large for this memory", "Fatal Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (System.ComponentModel.Win32Exception win32Ex)
			{
				// A Win32Exception is built from a fixed error code only to read its message,
				// code, help link and source. The caught exception contributes just its own
				// ErrorCode to the message.
				System.ComponentModel.Win32Exception unspecifiedError = 
					new System.ComponentModel.Win32Exception(unchecked((int) 0x80004005));
				MessageBox.Show(unspecifiedError.Message+"\n"+
					unspecifiedError.ErrorCode+"\n"+
					unspecifiedError.HelpLink+"\n"+
					win32Ex.ErrorCode+"\n"+
					unspecifiedError.Source+"\nYour image is too large.",
					"Fatal Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				// Any other exception is shown in full, with its stack trace.
				MessageBox.Show(ex.ToString(), "Fatal Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#region Events

		/// <summary>
		/// Closing the main form ends Application.Run in Main.
		/// </summary>
		private void btQuit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The target comes from LinkData, which RasterChart2bsb_Load attaches to this label.
		/// </summary>
		private void linkIxsavik_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Process.Start hands the link target to the shell's default handler.
				System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
				// Marked as visited only when Process.Start did not throw.
				linkIxsavik.LinkVisited = true;
			}
			catch (Exception ex)
			{
				// When no handler can be started, the exception is shown together with an address
				// to use by hand.
				MessageBox.Show(this,ex.ToString() + "\nDon't pass to open your mail!\nSend your mail at : \n\t" +
					"author@mail.example");
			}
			
		}

		/// <summary>
		/// Works like linkIxsavik_LinkClicked, using the target that the Load handler attached to
		/// this label.
		/// </summary>
		private void linkMagic_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(e.Link.LinkData.ToString()); 
				linkMagic.LinkVisited = true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this,ex.ToString() + "\nDon't pass to use your web browser!\n" +
					" Try to open your browser at this adress :\n\thttp://www.software.example");
			}
		}

		/// <summary>
		/// Resets the whole form before the dialog is shown, so even a cancelled dialog leaves
		/// empty fields, zero points and Save disabled.
		/// </summary>
		private void btOpen_Click(object sender, System.EventArgs e)
		{
			this.tbSourceFile.Clear();
			this.tbChartNumber.Clear();
			this.tbCopyright.Clear();
			this.tbLat.Text = "00°00.00\'";
			this.tbEdition.Clear();
			this.tbLong.Text = "000°00.00\'";
			this.tbName.Clear();
			this.tbRelease.Clear();
			this.tbScale.Clear();
			// SelectedIndex -1 clears the choice, then Text restores the prompt. VerifChartInfo
			// checks SelectedIndex, so the prompt text still counts as unselected.
			this.cbGeo.SelectedIndex = -1;
			this.cbGeo.Text = "Choose your Geodetic Datum";
			this.cbSounding.SelectedIndex = -1;
			this.cbSounding.Text = "Choose your Sounding Datum";
			this.cbUnit.SelectedIndex =-1;
			this.cbUnit.Text = "Choose your Unit";
			// Opening an image resets every slot to a placeholder and the count to 0, so points
			// from a previous image never carry into the new chart.
			this.numPoint.Minimum = 0;
			this.numPoint.Maximum = 0;
			// Setting Value to 0 raises numPoint_ValueChanged, which ignores values that are not
			// above 0.
			this.numPoint.Value = 0;
			this.numPixX.Value = 0;
			this.numPixY.Value = 0;
			this.btSaveAS.Enabled = false;
			// Clicks on the image reach displayRaster_Click, which still ignores them while
			// numPoint is 0.
			this.displayRaster.Enabled = true;
			for (int i=0; i < MAXPOINT; i++)
			{
				Coordinates.Coordinates coord = new Coordinates.Coordinates(null, null);
				this.myRecordedCoordinates[i] = coord;
			}
			nbPoint = 0;
			this.gbCoordinate.Enabled = false;
			this.gbCoordinatePixel.Enabled = false;
			OpenFileDialog openImageFile = new OpenFileDialog();
			// One filter entry covers all the accepted extensions, so FilterIndex 1 selects it.
			openImageFile.Filter = "Image (*.tif,*.tiff,*.png,*.jpg,*.bmp,*.gif)|*.tif;*.tiff;*.png;*.jpg;*.bmp;*.gif";
			openImageFile.FilterIndex = 1;
			try
			{
				if (openImageFile.ShowDialog() == DialogResult.OK)
				{
					this.fileNameImage = openImageFile.FileName;
					// Loading can throw. Then the groups stay as they were and the catches below
					// report the error.
					this.displayRaster.LoadImage(this.fileNameImage);
					// The pixel inputs are bounded by the image size.
					this.numPixX.Maximum = displayRaster.GetImageWidth();
					this.numPixY.Maximum = displayRaster.GetImageHeight();
					// if DPI is define for the Image, the program set it automatically
					// otherwise you choose your value 
					if (displayRaster.GetImageDpi() != 0)
					{
						// Maximum is set before Value because NumericUpDown throws
						// ArgumentOutOfRangeException for a Value above Maximum.
						this.numDrawing.Maximum = displayRaster.GetImageDpi();
						// With a known DPI the drawing units are fixed to it and locked.
						this.numDrawing.Value = displayRaster.GetImageDpi();						
						this.numDrawing.Enabled = false;
					}
					else
					{
						// Restores the default ceiling, which an earlier image with its own DPI
						// may have lowered.
						this.numDrawing.Maximum = 1000;
						this.numDrawing.Enabled = true;
					}
					this.tbSourceFile.Text=openImageFile.FileName;
					this.gbChartInfo.Enabled = true;
					this.gbGeoReferencing.Enabled = true;
					// The chart name defaults to the image's base name, so "bay.tif" proposes
					// "bay".
					this.tbName.Text = Path.GetFileNameWithoutExtension(openImageFile.FileName);
				}
			}
			catch (OutOfMemoryException memoryEx)
			{
				// Reported as fatal, but the window stays open and the user can try another image.
				MessageBox.Show(memoryEx.GetType().ToString()+"\nCan't open it\n" +
					"If your chart is a .gif, convert it in .png "+
					" with XnView and retry", "Fatal Error", MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.GetType().ToString(), "Warning Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			// Runs after either catch, since neither rethrows.
			openImageFile.Dispose();
		}

		/// <summary>
		/// Commits the point being edited and opens a new one. From point 0 it just opens point 1.
		/// </summary>
		private void btNewPoint_Click(object sender, System.EventArgs e)
		{
			decimal numPointTemp = this.numPoint.Value;
			// numPoint.Value is 0 only before any point exists. The else branch then opens point 1
			// without validating the empty form.
			if (numPointTemp > 0)
			{
				// Builds a point from the current fields: longitude and latitude text, their
				// hemisphere letters and the pixel position.
				Coordinates.Coordinates coord = new Coordinates.Coordinates(this.tbLong.Text, this.tbLat.Text, this.cbEW.Text, this.cbNS.Text,
					Convert.ToInt32(this.numPixX.Value), Convert.ToInt32(this.numPixY.Value));
				// Valid() decides whether the text fields form usable coordinates. Nothing is
				// stored when it fails.
				bool valid = coord.Valid();
				if (valid)
				{
					bool validCoord = true;
					// Compares the new point with slots 0..nbPoint-2. With two recorded points,
					// only the first is compared.
					if (nbPoint > 1)
					{
						for (int i=0; i < nbPoint -1; i++)
						{
							// Each pair of points must agree with each other. The first
							// disagreeing point ends the check.
							validCoord = coord.VerifCorrespondence(myRecordedCoordinates[i]);
							if (!validCoord)
								break;
						}
					}
					
					if (validCoord)
					{
						try
						{
							// Stores into the slot shown by numPoint, which need not be the last
							// one. For example, numPoint 2 writes slot 1.
							this.myRecordedCoordinates[Convert.ToInt16(numPointTemp-1)] = coord;
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message);
						}
						// The point after the last slot has nowhere to be stored.
						if (nbPoint == MAXPOINT)
						{
							MessageBox.Show(this, "You can't have more than " + MAXPOINT + " points");
							return;
						}
						
						// The current form is already stored, so the ValueChanged raised below
						// must not store it again.
						this.hasBeenValidate = true;
						this.nbPoint++;
						this.numPoint.Minimum = 1;
						this.numPoint.Maximum = this.nbPoint;
						this.numPoint.Value = this.nbPoint;
						this.displayRaster.Enabled = true;
						// The new cross is placed in the middle of the current view, and its image
						// position becomes the pixel default for the new point.
						this.displayRaster.displayCrossSurroundedInMiddle(nbPoint);
						// DisplayPoints gets every slot and the zero-based index of the point now
						// shown.
						this.displayRaster.DisplayPoints(this.myRecordedCoordinates, Convert.ToInt16(this.numPoint.Value)-1);
						int[] pixelPos = this.displayRaster.GetImagePosition();
						// Both pixel fields are written under the flag so the handlers do not
						// redraw the cross between the two assignments.
						this.hasBeenClicked = true;
						this.numPixX.Value = pixelPos[0];
						this.numPixY.Value = pixelPos[1];
						this.hasBeenClicked = false;
						// Two points is the minimum the help text asks for. Save stores the open
						// point's form itself, so at nbPoint 2 both slots are filled when saving
						// from point 2.
						if (nbPoint >= 2)
						{
							this.btSaveAS.Enabled = true;
						}
					}
					else
					{
						MessageBox.Show(this,"You have a bad correspondence between coordinates");
						return;
					}
				}
				else
				{
					MessageBox.Show(this,"Error in your coordinates");
					return;
				}
			}
			else
			{
				// First point: there is no earlier form to check or store.
				this.hasBeenValidate = true;
				this.nbPoint++;
				this.numPoint.Minimum = 1;
				this.numPoint.Maximum = this.nbPoint;
				this.numPoint.Value = this.nbPoint;
				// The coordinate and pixel inputs stay disabled until a point exists, and are
				// enabled here.
				this.gbCoordinate.Enabled = true;
				this.gbCoordinatePixel.Enabled = true;
				this.displayRaster.Enabled = true;
				this.displayRaster.displayCrossSurroundedInMiddle(nbPoint);
				int[] pixelPos = this.displayRaster.GetImagePosition();
				this.hasBeenClicked = true;
				try
				{
					// The cross position may exceed the pixel fields' Maximum, which is the image
					// size. NumericUpDown then throws, and this is reported as a warning.
					this.numPixX.Value = pixelPos[0];
					this.numPixY.Value = pixelPos[1];
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.GetType().ToString(), "Warning Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				this.hasBeenClicked = false;
				// From the first point on, the user can switch between points and delete them.
				this.numPoint.Enabled= true;
				this.btDelete.Enabled = true;
			}
		}

		/// <summary>
		/// Moves the current point to the clicked image position and redraws every marker.
		/// </summary>
		public void displayRaster_Click(object sender, System.EventArgs e)
		{
			// While no point is open, clicks on the image are ignored.
			if (Convert.ToInt16(numPoint.Value) == 0)
				return;
			// Re-enables the pixel inputs, which a previous delete may have disabled.
			numPixX.Enabled = true;
			numPixY.Enabled = true;
			// Reads the image position of the last click on the raster control.
			int[] pixelPos = this.displayRaster.GetImagePosition();
			try
			{
				// The clicked image position is copied into the pixel fields only when
				// GetLocation() is false. Otherwise the cross is redrawn at the current field
				// values.
				if (!this.displayRaster.GetLocation()){
					this.hasBeenClicked = true;
					this.numPixX.Value = pixelPos[0];
					this.numPixY.Value = pixelPos[1];
					this.hasBeenClicked = false;
				}
				// Draws the cross, then the point's number, then all recorded points, using the
				// pixel field values in each case.
				this.displayRaster.displayCrossSurrounded(Convert.ToInt32(this.numPixX.Value),
					Convert.ToInt32(this.numPixY.Value), Convert.ToInt16(this.numPoint.Value));
				this.displayRaster.displayNumber(Convert.ToInt32(this.numPixX.Value),
					Convert.ToInt32(this.numPixY.Value), Convert.ToInt16(this.numPoint.Value));
				this.displayRaster.DisplayPoints(this.myRecordedCoordinates, Convert.ToInt16(this.numPoint.Value)-1);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.GetType().ToString(), "Warning Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			// A click makes the current point editable even if its groups were disabled.
			this.gbCoordinate.Enabled = true;
			this.gbCoordinatePixel.Enabled = true;
		}

		/// <summary>
		/// Both assignments run without hasBeenClicked, so each can redraw through the ValueChanged
		/// handlers. The first redraw uses the new width with the old height.
		/// </summary>
		public void SetPixel(int width, int height)
		{
			this.numPixX.Value = width;
			this.numPixY.Value = height;
		}

		/// <summary>
		/// Removes the point shown by numPoint and shows a neighbouring point in the form.
		/// </summary>
		private void btDelete_Click(object sender, System.EventArgs e)
		{
			// True when at least two points exist. Otherwise the else branch clears the only
			// point.
			if (nbPoint-1 > 0)
			{
				// Deleting a point that is not the last shifts the later points down and blanks
				// the freed last slot. numPoint keeps its value and now shows the following point.
				// Example: nbPoint 4, delete point 2, slots 2 and 3 move to 1 and 2, slot 3 is
				// reset, nbPoint becomes 3.
				if (Convert.ToInt16(numPoint.Value) != nbPoint)
				{
					int posActual = Convert.ToInt16(numPoint.Value) - 1;
					int i;
					for (i= posActual; i < nbPoint - 1; i++)
					{
						myRecordedCoordinates[i] = myRecordedCoordinates[i+1];
					}
					Coordinates.Coordinates coord = new Coordinates.Coordinates(null, null);
					myRecordedCoordinates[nbPoint-1] = coord;
					nbPoint--;
				}
				else
				{
					// Deleting the last point moves numPoint back one. The flag stops the handler
					// from writing the form into the removed slot.
					nbPoint--;
					myRecordedCoordinates[nbPoint] = new Coordinates.Coordinates(null, null);
					this.hasBeenValidate = true;
					this.numPointOldPosition = nbPoint;
					// Raises numPoint_ValueChanged with hasBeenValidate set, so it only clears the
					// flag and updates numPointOldPosition.
					this.numPoint.Value = nbPoint;
				}
				// Test-> we don't want a minimum bigger than the maximum value
				this.numPoint.Maximum = nbPoint;
				// Loads the slot now shown into the form. numPoint.Value is unchanged in the shift
				// branch and lowered by one in the last-point branch.
				this.tbLat.Text = myRecordedCoordinates[Convert.ToInt16(numPoint.Value)-1].GetLatitude();
				this.tbLong.Text = myRecordedCoordinates[Convert.ToInt16(numPoint.Value)-1].GetLongitude();
				this.cbNS.Text = myRecordedCoordinates[Convert.ToInt16(this.numPoint.Value)-1].GetRefLat();
				this.cbEW.Text = myRecordedCoordinates[Convert.ToInt16(this.numPoint.Value)-1].GetRefLong();
				int[] pixelPos = myRecordedCoordinates[Convert.ToInt16(this.numPoint.Value)-1].GetPos();
				this.numPixX.Value = pixelPos[0];
				this.numPixY.Value = pixelPos[1];
				// Below two points no KAP can be written, so Save is disabled again.
				if (nbPoint < 2)
				{
					this.btSaveAS.Enabled = false;
				}
				// MoveRaster gets the shown point's pixel position before the cross and the points
				// are redrawn there.
				this.displayRaster.MoveRaster(myRecordedCoordinates[Convert.ToInt16(this.numPoint.Value)-1].GetPos());
				this.displayRaster.displayCrossSurrounded(pixelPos[0], pixelPos[1], Convert.ToInt16(this.numPoint.Value));
				this.displayRaster.DisplayPoints(this.myRecordedCoordinates, Convert.ToInt16(this.numPoint.Value)-1);
			}
			else
			{
				// Removing the only point returns to the no-point state: nbPoint 0, numPoint range
				// 0..0. With numPoint at 0, image clicks and numPoint changes are ignored.
				this.numPoint.Minimum = 0;
				this.numPoint.Maximum = 0;
				this.nbPoint--;
				this.btDelete.Enabled = false;
				// With Minimum and Maximum at 0, this raises numPoint_ValueChanged, which ignores
				// 0.
				this.numPoint.Value = 0;
				this.tbLat.Clear();
				this.tbLong.Clear();
				this.gbCoordinate.Enabled = false;
				// Zeroing the pixels under the flag avoids drawing a cross for point 0.
				this.hasBeenClicked = true;
				this.numPixX.Value = 0;
				this.numPixY.Value = 0;
				this.hasBeenClicked = false;
				this.gbCoordinatePixel.Enabled = false;
				this.displayRaster.Enabled = false;
				// Refresh repaints the raster with the point markers gone.
				this.displayRaster.Refresh();
			}
		}

		/// <summary>
		/// Only shows guidance and changes no state.
		/// </summary>
		private void btHelp_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Note : A minimum of 2 points is required.\n" +
				"Use 2 points not aligned on the same latitude and longitude axis.\n" +
				"For example, click on the left top corner and then at the right bottom " +
				"corner to find these two points.\n"+
				"You can repeat this operation with additionnal points in order to " +
				"correct skewed charts (caused by deformation during scanning process).\n" +
				"For example, choose points relative to vertical and horizontal alignment, " +
				"click on the 2 opposites corners.\n", "Help", MessageBoxButtons.OK, 
				MessageBoxIcon.Information);
		}

		/// <summary>
		/// Commits the open point, checks the chart details, then writes a KAP through BSBFile.
		/// </summary>
		private void btSaveAS_Click(object sender, System.EventArgs e)
		{
			// Validated the same way as in btNewPoint_Click, but without the pairwise
			// correspondence check.
			Coordinates.Coordinates coord = new Coordinates.Coordinates(this.tbLong.Text, this.tbLat.Text, this.cbEW.Text, this.cbNS.Text,
				Convert.ToInt32(this.numPixX.Value), Convert.ToInt32(this.numPixY.Value));
			bool valid = coord.Valid();
			if (valid)
			{
				// The form for the current point is stored before saving, so edits not yet
				// committed by switching points go into the file.
				myRecordedCoordinates[Convert.ToInt16(numPoint.Value)-1] = coord;
				BSBFile.BSBFile bsbFile;
				string kapFile;
				string tifFile = null;
				string headerKapFile = null;
				// Chart info is checked only once the current point passes Valid().
				bool chartInfoValid = this.VerifChartInfo();
				if (chartInfoValid)
				{
					try
					{
						// The sounding datum is passed as SelectedIndex, not text, so the order of
						// the cbSounding items must stay as it is. Geodetic datum and unit are
						// passed as text.
						bsbFile = new BSBFile.BSBFile(this.tbCopyright.Text, this.tbName.Text,
							this.tbChartNumber.Text, this.displayRaster.GetImageWidth(), 
							this.displayRaster.GetImageHeight(), Convert.ToInt16(this.numDrawing.Value),
							this.tbScale.Text, this.cbGeo.Text, this.cbUnit.Text, this.cbSounding.SelectedIndex,
							this.tbEdition.Text, this.tbRelease.Text, myRecordedCoordinates, nbPoint);
						// The template is written before the dialog opens. It is deleted below
						// whether the dialog is cancelled or CreateKapFile throws.
						headerKapFile = bsbFile.WriteTemplateKap();
						SaveFileDialog saveAsImageFile = new SaveFileDialog();
						saveAsImageFile.Filter = "Image (*.kap)|*.kap";
						saveAsImageFile.FilterIndex = 1;
						// The output name defaults to the image's base name, for example "bay" for
						// "bay.tif".
						saveAsImageFile.FileName = Path.GetFileNameWithoutExtension(this.fileNameImage);
						if (saveAsImageFile.ShowDialog() == DialogResult.OK)
						{
							// The converted raster is produced only after the user confirms, so a
							// cancelled dialog converts nothing.
							tifFile = this.displayRaster.ChangeRasterFormat();
							kapFile = saveAsImageFile.FileName;
							// CreateKapFile combines the header template, the converted raster and
							// the chosen output path.
							bsbFile.CreateKapFile(headerKapFile, tifFile, kapFile);
						}
						saveAsImageFile.Dispose();
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.ToString(),"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					if (headerKapFile != null)
						File.Delete(headerKapFile);
				}
			}
			else
			{
				MessageBox.Show(this, "Error in your Coordinates!\n\n" +
					"Format : 12degree 12minutes 12,12secondes\n" +
					"\t12° 12' 12,12''\n" +
					"\t12 12 12,12\n Same things in Degree or Degree/Minutes");
			}
		}

		/// <summary>
		/// Commits the form into the point being left and loads the newly selected point. Moves
		/// rejected by validation put numPoint back.
		/// </summary>
		private void numPoint_ValueChanged(object sender, System.EventArgs e)
		{
			// Value 0 means no points exist, so nothing is stored and numPointOldPosition is left
			// alone.
			if (numPoint.Value > 0)
			{
				// hasBeenValidate is a one-shot flag. Code that sets numPoint.Value itself raises
				// it first, so the ValueChanged it causes skips storing the form into the old
				// slot. The flag is cleared here.
				if (hasBeenValidate)
				{
					hasBeenValidate = false;
				}
				else
				{
					// The fields still hold the point being left, not the one just selected.
					Coordinates.Coordinates coord = new Coordinates.Coordinates(this.tbLong.Text, this.tbLat.Text, this.cbEW.Text, this.cbNS.Text,
						Convert.ToInt32(this.numPixX.Value), Convert.ToInt32(this.numPixY.Value));
					bool valid = coord.Valid();
					if (valid)
					{
						bool validCoord = true;
						if (nbPoint > 1)
						{
							// Example with three points, moving from 2 to 3: slot 0 is compared,
							// slot 1 is skipped, and slot 2 ends the scan if it is still a
							// placeholder.
							for (int i=0; i<nbPoint; i++)
							{
								// A placeholder slot, with null latitude and longitude, ends the
								// scan.
								if (myRecordedCoordinates[i].GetLatitude() == null && 
									myRecordedCoordinates[i].GetLongitude() == null)
									break;
								// The slot being left holds the edited point itself.
								if (i == numPointOldPosition - 1)
									continue;
								validCoord = coord.VerifCorrespondence(myRecordedCoordinates[i]);
								if (!validCoord)
									break;
							}
						}
						if (validCoord)
						{
							// The edited form is stored into the slot being left
							// (numPointOldPosition), and only then is the newly selected slot
							// loaded into the form.
							this.myRecordedCoordinates[Convert.ToInt16(numPointOldPosition-1)] = coord;
							// numPoint is 1-based, so pos-1 is the array index of the selected
							// point.
							int pos = Convert.ToInt16(numPoint.Value);
							this.tbLat.Text = myRecordedCoordinates[pos-1].GetLatitude();
							this.tbLong.Text = myRecordedCoordinates[pos-1].GetLongitude();
							this.cbEW.Text = myRecordedCoordinates[pos-1].GetRefLong();
							this.cbNS.Text = myRecordedCoordinates[pos-1].GetRefLat();
							int[] pixelPos = myRecordedCoordinates[pos-1].GetPos();
							// hasBeenClicked stops numPixX/numPixY ValueChanged from redrawing
							// while both values are set. Without it the cross would be drawn at
							// the new X with the old Y.
							this.hasBeenClicked = true;
							this.numPixX.Value = pixelPos[0];
							this.numPixY.Value = pixelPos[1];
							this.hasBeenClicked = false;
							// The raster is moved to the selected point's position before its
							// cross and the other points are drawn.
							this.displayRaster.MoveRaster(pixelPos);
							this.displayRaster.displayCrossSurrounded(pixelPos[0],pixelPos[1], pos);
							this.displayRaster.DisplayPoints(this.myRecordedCoordinates, pos-1);
						}
						else
						{
							MessageBox.Show(this,"Coordinates have bad relation!\n" +
								"Verify coordinates or pixels with others points.");
							// Setting numPoint back re-enters this handler. The flag turns that
							// re-entry into a no-op, so the rejected values are never stored.
							this.hasBeenValidate = true;
							this.numPoint.Value = this.numPointOldPosition;
						}
					}
					else
					{
						MessageBox.Show(this, "Error in your Coordinates!\n\n" +
							"Format : 12degree 12minutes 12,12secondes\n" +
							"\t12° 12' 12,12''\n" +
							"\t12 12 12,12\n Same things in Degree or Degree/Minutes");
						// Invalid text is handled like a failed correspondence: the selection goes
						// back and nothing is stored.
						this.hasBeenValidate = true;
						this.numPoint.Value = this.numPointOldPosition;
					}
				}
				// This runs on both the skipped and the saved path, so numPointOldPosition always
				// holds the point now shown.
				this.numPointOldPosition = numPoint.Value;
			}
		}

		// Functionalities
		private bool VerifChartInfo()
		{
			// Collects every missing or badly formatted entry into one message and returns false
			// only after showing it.
			bool valid = true;
			string message = "You have to complete these data : \n";
			// The chart name is the only free-text field that cannot be empty.
			if (this.tbName.Text == "")
			{
				valid = false;
				message += "- Chart Name\n";
			}
			// Chart number, edition and release are optional and are checked only when non-empty.
			if (this.tbChartNumber.Text != "" && !Regex.IsMatch(this.tbChartNumber.Text ,@"[\d]{1,2}"))
			{
				valid = false;
				message += "- Incorrect Chart Number Format\n";
			}
			// The scale must be digits only. The label already shows "1/", so "25000" passes and
			// "1/25000" fails.
			if (this.tbScale.Text == null || !Regex.IsMatch(this.tbScale.Text,@"^[\d]+$"))
			{
				valid = false;
				message += "- Scale\n";
			}
			// The three combo boxes count as filled only when an item is selected, whatever text
			// they show.
			if (this.cbGeo.SelectedIndex == -1)
			{
				valid = false;
				message += "- Geodetic datum\n";
			}
			if (this.cbSounding.SelectedIndex == -1)
			{
				valid = false;
				message += "- Sounding Datum\n";
			}
			if (this.cbUnit.SelectedIndex == -1)
			{
				valid = false;
				message += "- Units\n";
			}
			if (this.numDrawing.Value.ToString()== null)
			{
				valid = false;
				message += "- Drawing Units";
			}
			// A non-empty edition must be two digits, slash, two digits, slash, then two to four
			// digits.
			if (this.tbEdition.Text != "" && !Regex.IsMatch(this.tbEdition.Text, @"^[\d]{2}/[\d]{2}/[\d]{2,4}$"))
			{
				valid = false;
				message += "- Edition";
			}
			// Same test as for the chart number: a digit anywhere in the text is enough.
			if (this.tbRelease.Text != "" && !Regex.IsMatch(this.tbRelease.Text, @"[\d]{1,2}"))
			{
				valid = false;
				message += "- Incorrect Release Format -> 01, 11\n";
			}
			if (!valid)
			{
				MessageBox.Show(message, "Warning",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs once before the window is first shown.
		/// </summary>
		private void RasterChart2bsb_Load(object sender, System.EventArgs e)
		{
			// These link targets are what the LinkClicked handlers pass to Process.Start.
			this.linkMagic.Links.Add(0,23,"www.software.example");
			// Links.Add attaches the target as LinkData to a character range of the label's text.
			this.linkIxsavik.Links.Add(0,20,"mailto:author@mail.example");
			// Every slot gets a placeholder so the getters can be called on unused slots without a
			// null entry.
			for (int i=0; i < MAXPOINT; i++)
			{
				Coordinates.Coordinates coord = new Coordinates.Coordinates(null, null);
				this.myRecordedCoordinates[i] = coord;
			}
		}

		/// <summary>
		/// Redraws the cross from both pixel fields whenever the user changes X.
		/// </summary>
		private void numPixX_ValueChanged(object sender, System.EventArgs e)
		{
			// Only user edits redraw here. Values set by code under hasBeenClicked are skipped.
			if (!hasBeenClicked)
			{
				this.displayRaster.displayCrossSurrounded(Convert.ToInt32(this.numPixX.Value), 
					Convert.ToInt32(this.numPixY.Value), Convert.ToInt16(this.numPoint.Value));
				this.displayRaster.DisplayPoints(this.myRecordedCoordinates, Convert.ToInt16(this.numPoint.Value)-1);
			}
		}

		/// <summary>
		/// Same as numPixX_ValueChanged, triggered when the user changes Y.
		/// </summary>
		private void numPixY_ValueChanged(object sender, System.EventArgs e)
		{
			if (!hasBeenClicked)
			{
				this.displayRaster.displayCrossSurrounded(Convert.ToInt32(this.numPixX.Value),
					Convert.ToInt32(this.numPixY.Value), Convert.ToInt16(this.numPoint.Value));
				this.displayRaster.DisplayPoints(this.myRecordedCoordinates, Convert.ToInt16(this.numPoint.Value)-1);
			}
		}

		/// <summary>
		/// At the designer client width of 1016 with a 424-wide panel, the raster gets 592, its
		/// designer width.
		/// </summary>
		private void RasterChart2bsb_Resize(object sender, System.EventArgs e)
		{
			// The raster fills the client area left of the right-docked info panel.
			this.displayRaster.Width = this.DisplayRectangle.Width - this.panelInfo.Width;
			this.displayRaster.Height = this.DisplayRectangle.Height;
		}
		#endregion
	}
}
