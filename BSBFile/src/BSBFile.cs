/*
 * Builds the text header of a BSB chart (.kap) from chart metadata and reference points, then
 * hands that header and two other paths to the native tif2bsb routine. A caller constructs the
 * object with all metadata and a coordinates array, calls WriteTemplateKap to get a temporary
 * header path, and passes that path to CreateKapFile. The header is written as keyword lines (VER,
 * BSB, KNP, CED, OST, REF, PLY) with explicit CRLF endings. The first nbPoint entries of the
 * coordinates array feed both the REF and PLY sections.
 */
using System;

namespace BSBFile
{
    public class BSBFile
    {
        #region Attributes	
        private string copyright = null;
        private string name;
        private string chartNumber = null;
        private int width;
        private int height;
        private int drawingUnit;
        private string scale;  
        private string geodeticDatum;
        private string unit;
        /// <summary>
        /// Numeric code from 0 to 18, mapped to a sounding datum keyword by the switch in
        /// WriteTemplateKap.
        /// </summary>
        private int soundingDatum;
        private string edition = null;
        private string release = null;
        private Coordinates.Coordinates[] myCoordinates;
        /// <summary>
        /// Number of entries of myCoordinates that are used; it must be at least 1 and no larger
        /// than the array length, or indexing in WriteTemplateKap throws.
        /// </summary>
        private int nbPoint;
        #endregion

        #region Method
        #region template
        /// <summary>
        /// Stores every argument as given; the coordinates array reference is kept, not copied, so
        /// later changes to it show up in the header.
        /// </summary>
        public BSBFile(string copyright, string name, string chartNumber, int width, int height,
            int drawingUnit, string scale, string geodeticDatum, string unit, int soundingDatum, 
            string edition, string release, Coordinates.Coordinates[] coordinates, int nbPoint)
        {
            this.copyright = copyright;
            this.name = name;
            this.chartNumber = chartNumber;
            this.width = width;
            this.height = height;
            this.drawingUnit = drawingUnit;
            this.scale = scale;
            this.geodeticDatum = geodeticDatum;
            this.unit = unit;
            this.soundingDatum = soundingDatum;
            this.edition = edition;
            this.release = release;
            this.myCoordinates = coordinates;
            this.nbPoint = nbPoint;
        }

        public string WriteTemplateKap()
        {
            // GetTempFileName creates an empty .tmp file, which is deleted once its name has given
            // the .kap path. The caller owns the returned .kap file and is responsible for
            // deleting it.
            string tmpFileName = System.IO.Path.GetTempFileName();
            string tempFileName = System.IO.Path.ChangeExtension(tmpFileName, ".kap");
            System.IO.File.Delete(tmpFileName);

            using (System.IO.TextWriter writer = new System.IO.StreamWriter(tempFileName))
            {
                // Only an empty string suppresses this line; a null value passes the check and
                // writes the label with nothing after it.
                if (copyright != "")
                {
                    writer.Write("!Copyright : {0}\r\n", copyright);
                }
                writer.Write("VER/2.0\r\n");
                writer.Write("BSB/NA={0}\r\n", name);
                if (chartNumber != "")
                {
                    writer.Write("    NU={0}\r\n", chartNumber);
                }
                writer.Write("    RA={0},{1},DU={2}\r\n", width, height, drawingUnit);
                writer.Write("KNP/SC={0},", scale);
                writer.Write("GD={0},", geodeticDatum);
                writer.Write("PR=MERCATOR\r\n");
                writer.Write("    PP=0.000,PI=UNKNOWN,SP=UNKNOWN,SK=0.0\r\n");
                writer.Write("    UN={0},", unit);
                writer.Write("SD=");
                // Codes outside 0 to 18 match no case, so nothing follows "SD=" and the DX field
                // comes straight after it. Values beyond the Int16 range make Convert.ToInt16
                // throw OverflowException.
                switch (Convert.ToInt16(soundingDatum))
                {
                    case 0: { writer.Write("ESLW,"); break; }
                    case 1: { writer.Write("HW,"); break; }
                    case 2: { writer.Write("HAT,"); break; }
                    case 3: { writer.Write("ISLW,"); break; }
                    case 4: { writer.Write("MHHW,"); break; }
                    case 5: { writer.Write("MHW,"); break; }
                    case 6: { writer.Write("MHWS,"); break; }
                    case 7: { writer.Write("MLW,"); break; }
                    case 8: { writer.Write("MLWS,"); break; }
                    case 9: { writer.Write("MLLW,"); break; }
                    case 10: { writer.Write("MLLWS,"); break; }
                    case 11: { writer.Write("MSL,"); break; }
                    case 12: { writer.Write("MWL,"); break; }
                    case 13: { writer.Write("LD,"); break; }
                    case 14: { writer.Write("LW,"); break; }
                    case 15: { writer.Write("LAT,"); break; }
                    case 16: { writer.Write("LLW,"); break; }
                    case 17: { writer.Write("LLWLT,"); break; }
                    case 18: { writer.Write("LLWS,"); break; }
                }

                int xCellSize = Convert.ToInt32(((Convert.ToDouble(scale) + 0.5) / 10000));
                int yCellSize = xCellSize;
                writer.Write("DX={0}.00,DY={1}.00\r\n", xCellSize, yCellSize);
                // The CED line needs both edition and release to be non-empty, and edition is
                // written twice, as SE and as ED.
                if (edition != "" && release != "")
                {
                    writer.Write("CED/SE={0},RE={1},ED={2}\r\n", edition, release, edition);
                }
                writer.Write("OST/1\r\n");

                string coord_lat;
                string coord_long;
                int[] xy;

                //write header's reference points 
                for (int i = 0; i < nbPoint; i++)
                {
                    //Write latitude
                    coord_lat = myCoordinates[i].ConvertInDeg(myCoordinates[i].GetLatitude());
                    // Coordinates are signed by hand: south latitudes and west longitudes get a
                    // leading minus on the degree string.
                    if (myCoordinates[i].GetRefLat() == "S")
                    {
                        coord_lat = coord_lat.Insert(0, "-");
                    }

                    //Write longitude
                    coord_long = myCoordinates[i].ConvertInDeg(myCoordinates[i].GetLongitude());
                    if (myCoordinates[i].GetRefLong() == "W")
                    {
                        coord_long = coord_long.Insert(0, "-");
                    }

                    //Write line in kap file
                    xy = myCoordinates[i].GetPos();
                    // REF entries are numbered from 1 and pair the pixel position from GetPos (x,
                    // then y) with the signed latitude and longitude.
                    writer.Write("REF/{0},{1},{2},{3},{4}\r\n", i + 1, xy[0], xy[1], coord_lat, coord_long);
                }

                // The polygon starts with the last reference point as PLY/1. With nbPoint = 4,
                // PLY/1 is point 4, and the loop below writes points 1 to 3 as PLY/2 to PLY/4.
                coord_lat = myCoordinates[nbPoint - 1].ConvertInDeg(myCoordinates[nbPoint - 1].GetLatitude());
                if (myCoordinates[nbPoint - 1].GetRefLat() == "S")
                {
                    coord_lat = coord_lat.Insert(0, "-");
                }
                coord_long = myCoordinates[nbPoint - 1].ConvertInDeg(myCoordinates[nbPoint - 1].GetLongitude());
                if (myCoordinates[nbPoint - 1].GetRefLong() == "W")
                {
                    coord_long = coord_long.Insert(0, "-");
                }

                /*Write footer's reference points*/
                writer.Write("PLY/1,{0},{1}\r\n", coord_lat, coord_long);

                /*write last points defining chart area*/
                for (int i = 0; i < nbPoint - 1; i++)
                {
                    //Write latitude
                    coord_lat = myCoordinates[i].ConvertInDeg(myCoordinates[i].GetLatitude());
                    if (myCoordinates[i].GetRefLat() == "S")
                    {
                        coord_lat = coord_lat.Insert(0, "-");
                    }

                    //Write longitude
                    coord_long = myCoordinates[i].ConvertInDeg(myCoordinates[i].GetLongitude());
                    if (myCoordinates[i].GetRefLong() == "W")
                    {
                        coord_long = coord_long.Insert(0, "-");
                    }

                    // The PLY number is i + 2 because PLY/1 is already taken by the last point.
                    writer.Write("PLY/{0},{1},{2}\r\n", i + 2, coord_lat, coord_long);
                }       
                writer.Close();
            }
            return tempFileName;
        }

        #region lib
        [System.Runtime.InteropServices.DllImport("libtiff-3.7.1--libbsb-0.0.7.dll", EntryPoint = "tif2bsb")]
        private static extern int tif2bsb(string headerKapFile, string tifFile, string kapFile);
        #endregion

        /// <summary>
        /// Returns true only when tif2bsb returns 0. If any path is null, the native call is
        /// skipped and exitCode stays at -1, so the result is false.
        /// </summary>
        public bool CreateKapFile(string headerKapFile, string tifFile, string kapFile) 
        {
            int exitCode = -1;
            if (headerKapFile != null && tifFile != null && kapFile != null)
            {       
                try
                {
                    // Exceptions from the native call, such as a missing DLL, are caught and
                    // rethrown to the caller.
                    exitCode = tif2bsb(headerKapFile, tifFile, kapFile);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            if (exitCode == 0) {
                return true;
            }
            else {
                return false;
            }
        }
        #endregion  
        #endregion
    }
}
