/*
 * Parses latitude and longitude text written as decimal degrees, as degrees and minutes, or as
 * degrees, minutes and seconds, and checks that each value is in range. Valid() also rewrites the
 * stored text into a normalized form such as 45°30'15''. ConvertInDeg turns that normalized form
 * into a decimal-degree string that uses '.' as the decimal mark. VerifCorrespondence uses that
 * string, signed by the N/S and E/W references, to check that two points' pixel positions are
 * ordered the same way as their coordinates. All parsing goes through the current culture, so dots
 * are swapped for the culture's decimal separator before parsing and swapped back afterwards.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Coordinates
{
    /// <summary>
    /// One point: its coordinate text, its hemisphere references and its pixel position. Valid()
    /// should be called before VerifCorrespondence, because ConvertInDeg needs the ° sign that
    /// every normalized form carries.
    /// </summary>
    public class Coordinates
    {
        private string separator;
        /// <summary>
        /// Pixel X and Y of the point. GetPos returns them as [X, Y], and VerifCorrespondence
        /// compares them against another point's.
        /// </summary>
        private int pixLongitude;
        private int pixLatitude;
        /// <summary>
        /// Coordinate text as given. It is replaced by its normalized form only when IsValidLong or
        /// IsValidLat accepts it.
        /// </summary>
        private string longitude = null;
        private string latitude = null;
        /// <summary>
        /// Hemisphere letters. Only an exact "W" or "S" makes the value negative in
        /// VerifCorrespondence; any other value leaves it positive.
        /// </summary>
        private string longitudeRef = null;
        private string latitudeRef = null;

        public Coordinates(string longit, string lat, string longitRef, string latRef, int pixX, int pixY)
        {
            // Captured once here, so the patterns built later keep using this separator even if
            // the culture changes afterwards.
            NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
            separator = nfi.NumberDecimalSeparator;
            this.longitude = longit;
            this.latitude = lat;
            this.longitudeRef = longitRef;
            this.latitudeRef = latRef;
            this.pixLongitude = pixX;
            this.pixLatitude = pixY;
        }

        public Coordinates(String longit, String lat)
        {
            longitude = null;
            latitude = null;
        }

        public string GetLongitude()
        {
            return this.longitude;
        }

        public string GetLatitude()
        {
            return this.latitude;
        }

        public int[] GetPos()
        {
            // A new array is built on each call, with index 0 holding X (the longitude axis) and
            // index 1 holding Y (the latitude axis).
            int[] pos = new int[2];
            pos[0] = this.pixLongitude;
            pos[1] = this.pixLatitude;

            return pos;
        }

        public string GetRefLat()
        {
            return this.latitudeRef;
        }

        public string GetRefLong()
        {
            return this.longitudeRef;
        }

        public Boolean Valid()
        {

            // Longitude is checked first and && short-circuits, so a bad longitude leaves latitude
            // unchecked and unnormalized. A good longitude is already rewritten even if latitude
            // then fails.
            if (IsValidLong(this.longitude) && IsValidLat(this.latitude)) return true;
            else return false;

        }

        //////////////////////////
        // CORRECT FORMAT VERIF //
        //////////////////////////

        private Boolean IsValidLat(string point)
        {

            // Three accepted shapes are tried in order: degrees with optional decimals (at most
            // two integer digits), degrees plus minutes, and degrees, minutes and seconds. Only
            // the last number may carry decimals, written with '.' or the separator. No pattern
            // allows a sign, so the hemisphere comes only from the reference fields.
            Regex regexDeg = new Regex(@"^([\d]{1,2}|([\d]{1,2}[\.|" + separator + "][\\d]+))[°|\\s]*$");
            Regex regexDegMin = new Regex(@"^([\d]{1,2}[°|\s])((([\d]{1,2})|([\d]{1,2}[\.|" + separator + "][\\d]+))'{0,1})$");
            Regex regexDegMinSec = new Regex(@"^([\d]{1,2}[°|\s])([\d]{1,2}['|\s])((([\d]{1,2})|([\d]{1,2}[\.|" + separator + "][\\d]+))(''){0,1})$");

            if (regexDeg.IsMatch(point))
            {
                // A '.' is swapped for the separator before parsing. Example with separator ",":
                // "45.5°" becomes "45,5°", the match is "45,5", 45.5 is below 90, and latitude
                // becomes "45,5°".
                point = point.Replace(".", separator);
                Regex decimalLat = new Regex(@"^([\d]{1,2}" + separator + "[\\d]+)|([\\d]{1,2})");

                if (LimitDegreeLat(Convert.ToDouble(decimalLat.Match(point).ToString()))) { // Condition sur les limites
                    this.latitude = decimalLat.Match(point).ToString() + "°";
                    return true;
                }
                else return false;
            }

            else if (regexDegMin.IsMatch(point))
            {
                // Example with separator ",": "45°30.5'" becomes "45°30,5'" and splits on ° into
                // ["45", "30,5'"], giving 45 and 30.5 and the stored text "45°30,5'". Without a °
                // the degrees end in a space, so the split is on ' ' instead.
                point = Regex.Replace(point, @"\.", separator);

				string[] tableau;
                int index = point.IndexOf("°");
                if (index != -1) tableau = point.Split('°');
                else tableau = point.Split(' ');


                Regex decimalLat = new Regex(@"^[\d]{1,2}");
                Regex decimalMinSec = new Regex(@"^(([\d]{1,2}" + separator + "[\\d]+)|([\\d]{1,2}))");
                double deg = Convert.ToDouble(decimalLat.Match(tableau[0]).ToString());
                double min = Convert.ToDouble(decimalMinSec.Match(tableau[1]).ToString());

                // Degrees must lie in [0, 90) and minutes in [0, 60), so 90°0' itself is rejected.
                if (LimitDegreeLat(deg) && LimitMinSec(min) && tableau.Length == 2)
                {
                    this.latitude = decimalLat.Match(tableau[0]).ToString() + "°" + decimalMinSec.Match(tableau[1]) + "'";
                    return true;
                }
                else return false;
            }

            else if (regexDegMinSec.IsMatch(point))
            {
                point = Regex.Replace(point, @"\.", separator);

                // When there is no °, the array is replaced by a split on space or apostrophe
                // capped at three parts. So "45 30 15''" gives ["45", "30", "15''"], and the
                // seconds regex below reads only the leading "15".
                string[] tableau = new string[3];
                int index1 = point.IndexOf("°");

                if (index1 != -1)
                {
                    string[] tableauDeg = point.Split('°');
                    // For "30'15''" this split gives ["30","15","",""] and for "30 15" ["30","15"],
                    // so the seconds value is always at index 1.
                    string[] tableauMinSec = tableauDeg[1].Split('\'', ' ');

                    tableau[0] = tableauDeg[0];
                    tableau[1] = tableauMinSec[0];
                    tableau[2] = tableauMinSec[1];
                }
                else tableau = point.Split(new char[] {' ', '\''}, 3);

                try
                {
                    Regex decimalLat = new Regex(@"^[\d]{1,3}");
                    Regex decimalMin = new Regex(@"^[\d]{1,2}");
					Regex decimalSec = new Regex(@"^(([\d]{1,2}" + separator + "[\\d]+)|([\\d]{1,2}))");

					double deg = Convert.ToDouble(decimalLat.Match(tableau[0]).ToString());
					double min = Convert.ToDouble(decimalMin.Match(tableau[1]).ToString());
                    double sec = Convert.ToDouble(decimalSec.Match(tableau[2]).ToString());

                    // The stored form is deg°min'sec'', with the seconds keeping any decimal part
                    // in the culture separator, e.g. "45°30'15,5''".
                    if (LimitDegreeLat(deg) && LimitMinSec(min) && LimitMinSec(sec) && tableau.Length == 3)
                    {
                        this.latitude = decimalLat.Match(tableau[0]).ToString() + "°" + decimalMin.Match(tableau[1]).ToString() + "'" + decimalSec.Match(tableau[2]) + "''";
                        return true;
                    }
                    else return false;
                }
				catch (Exception except)
				{
					throw except;
				}
			}
			else return false;
        }


        private Boolean IsValidLong(string point)
        {
            // Uses the same three shapes and the same steps as IsValidLat, but degrees may have up
            // to three digits and must stay below 180.
            Regex regexDeg = new Regex(@"^([\d]{1,3}|([\d]{1,3}[\.|" + separator + "][\\d]+))[°|\\s]*$");
            Regex regexDegMin = new Regex(@"^([\d]{1,3}[°|\s])((([\d]{1,2})|([\d]{1,2}[\.|" + separator + "][\\d]+))'{0,1})$");
            Regex regexDegMinSec = new Regex(@"^([\d]{1,3}[°|\s])([\d]{1,2}['|\s])((([\d]{1,2})|([\d]{1,2}[\.|" + separator + "][\\d]+))(''){0,1})$");

            if (regexDeg.IsMatch(point))
            {
                point = point.Replace(".", separator);
                Regex decimalLong = new Regex(@"^([\d]{1,3}" + separator + "[\\d]+)|([\\d]{1,3})");

                if (LimitDegreeLong(Convert.ToDouble(decimalLong.Match(point).ToString()))) // Condition sur les limites
                {
                    this.longitude = decimalLong.Match(point).ToString() + "°";
                    return true;
                }
                else return false;
            }

            else if (regexDegMin.IsMatch(point))
            {

                point = Regex.Replace(point, @"\.", separator);

                string[] tableau;
                int index = point.IndexOf("°");
                if (index != -1) tableau = point.Split('°');
                else tableau = point.Split(' ');


                Regex decimalLat = new Regex(@"^[\d]{1,3}");
                Regex decimalMinSec = new Regex(@"^(([\d]{1,2}" + separator + "[\\d]+)|([\\d]{1,2}))");
                double deg = Convert.ToDouble(decimalLat.Match(tableau[0]).ToString());
                double min = Convert.ToDouble(decimalMinSec.Match(tableau[1]).ToString());

                if (LimitDegreeLong(deg) && LimitMinSec(min) && tableau.Length == 2)
                {

                    this.longitude = decimalLat.Match(tableau[0]).ToString() + "°" + decimalMinSec.Match(tableau[1]) + "'";
                    return true;
                }
                else return false;
            }

            else if (regexDegMinSec.IsMatch(point))
            {
                point = Regex.Replace(point, @"\.", separator);

                string[] tableau = new string[3];
                int index1 = point.IndexOf("°");

                if (index1 != -1)
                {
                    string[] tableauDeg = point.Split('°');
                    string[] tableauMinSec = tableauDeg[1].Split('\'', ' ');

                    tableau[0] = tableauDeg[0];
                    tableau[1] = tableauMinSec[0];
                    tableau[2] = tableauMinSec[1];
                }
                else tableau = point.Split(new char[] {' ', '\''}, 3);

                try
                {
                    Regex decimalLong = new Regex(@"^[\d]{1,3}");
                    Regex decimalMin = new Regex(@"^[\d]{1,2}");
                    Regex decimalSec = new Regex(@"^(([\d]{1,2}" + separator + "[\\d]+)|([\\d]{1,2}))");

                    double deg = Convert.ToDouble(decimalLong.Match(tableau[0]).ToString());
                    double min = Convert.ToDouble(decimalMin.Match(tableau[1]).ToString());
                    double sec = Convert.ToDouble(decimalSec.Match(tableau[2]).ToString());

                    if (LimitDegreeLong(deg) && LimitMinSec(min) && LimitMinSec(sec) && tableau.Length == 3)
                    {
                        this.longitude = decimalLong.Match(tableau[0]).ToString() + "°" + decimalMin.Match(tableau[1]).ToString() + "'" + decimalSec.Match(tableau[2]) + "''";
                        return true;
                    }
                    else return false;
                }
                catch (Exception except)
                {
                    throw except;
                }
            }
            else return false;
        }

        /// <summary>
        /// All ranges are half-open: latitude degrees [0, 90), longitude degrees [0, 180), minutes
        /// and seconds [0, 60). The upper bound itself fails.
        /// </summary>
        private Boolean LimitDegreeLat(double degree)
        {
            if (0 <= degree && degree < 90) return true;
            return false;
        }

        private Boolean LimitDegreeLong(double degree)
        {
            if (0 <= degree && degree < 180) return true;
            return false;
        }
        private Boolean LimitMinSec(double minOrSec)
        {
            if (0 <= minOrSec && minOrSec < 60) return true;
            return false;
        }

        //////////////////////////
        // OPERATIONS           //
        //////////////////////////

        public string ConvertInDeg(string coord)
        {
            double conv, convMin, convSec;
            string convResult;
            string[] tableau = new string[3];
            // nb counts the parts present: 1 for "45°" (empty remainder after °), 2 for "45°30'"
            // (the piece after the ' split is empty), 3 when seconds follow.
            int nb = 1;

            string[] tableauMinSec = new string[2];
            // Precondition: coord must contain °, as every normalized form does, or tableauDeg[1]
            // does not exist and indexing throws. For "45°30'15''" the splits give ["45",
            // "30'15''"] and then ["30", "15", "", ""].
            string[] tableauDeg = coord.Split('°');
            int index = tableauDeg[1].IndexOf('\'');
            if (index != -1)
            {
                tableauMinSec = tableauDeg[1].Split('\'');
            }

            tableau[0] = tableauDeg[0];
            if (tableauDeg[1] != "")
            {
                tableau[1] = tableauMinSec[0];
                nb = 2;
                if (tableauMinSec[1] != "")
                {
                    tableau[2] = tableauMinSec[1];
                    nb = 3;
                }
            }

            switch (nb)
            {
                case 1:
                    // Degrees only: the leading number is returned as text with the separator
                    // turned into '.', without ever going through a double.
                    convResult = Regex.Match(tableau[0], @"^([\d]{1,3}" + separator + @"[\d]+)|([\d]{1,3})").ToString();
                    convResult = Regex.Replace(convResult, Regex.Escape(separator), ".");
                    return convResult;

                case 2:
                    convMin = Convert.ToDouble(Regex.Match(tableau[1], @"^([\d]{1,2}" + separator + @"[\d]+)|([\d]{1,2})").ToString());
                    // Example: "45°30'" gives 45 + 30 / 60 = 45.5, which is formatted by the
                    // current culture and returned as "45.5".
                    conv = Convert.ToDouble(Regex.Match(tableau[0], @"^[\d]{1,3}").ToString()) + (convMin / 60);

                    convResult = Convert.ToString(conv);
                    convResult = Regex.Replace(convResult, Regex.Escape(separator), ".");
                    return convResult;

                case 3:
                    convSec = Convert.ToDouble(Regex.Match(tableau[2], @"^([\d]{1,2}" + separator + @"[\d]+)|([\d]{1,2})").ToString());
                    convMin = Convert.ToDouble(Regex.Match(tableau[1], @"^[\d]{1,2}").ToString()) + (convSec / 60);
                    // Example: "45°30'15''" gives minutes 30 + 15 / 60 = 30.25 and degrees 45 +
                    // 30.25 / 60 ≈ 45.5042.
                    conv = Convert.ToDouble(Regex.Match(tableau[0], @"^[\d]{1,3}").ToString()) + (convMin / 60);

                    convResult = Convert.ToString(conv);
                    convResult = Regex.Replace(convResult, Regex.Escape(separator), ".");
                    return convResult;
            }

            return null;
        }

        //////////////////////////
        // VERIFY CORRESPONDENCE//
        //////////////////////////
        public Boolean VerifCorrespondence(Coordinates myPoint)
        {
            // Starts true and is only ever cleared, so both the latitude check and the longitude
            // check run and either one can make the result false.
            Boolean correct = true;
            int[] posMyCoord = this.GetPos();
            int[] posCoord = myPoint.GetPos();

            string latC = ConvertInDeg(this.GetLatitude());
            if (this.GetRefLat() == "S") latC = latC.Insert(0, "-");
            string latE = ConvertInDeg(myPoint.GetLatitude());
            if (myPoint.GetRefLat() == "S") latE = latE.Insert(0, "-");

            latC = latC.Replace(".", separator);
            latE = latE.Replace(".", separator);

            // Latitude against Y: a larger Y fails only with a strictly greater latitude and a
            // smaller Y only with a strictly smaller one, so equal latitudes pass on different
            // rows. Equal Y requires exactly equal values. Example: this point at Y 100 with 45.5
            // N against one at Y 200 with 44 N: 45.5 < 44 is false, so the check passes.
            if (posMyCoord[1] > posCoord[1])
            {
                if (Convert.ToDouble(latC) > Convert.ToDouble(latE)) correct = false;
            }
            else if (posMyCoord[1] < posCoord[1])
            {
                if (Convert.ToDouble(latC) < Convert.ToDouble(latE)) correct = false;
            }
            else
            {
                if (Convert.ToDouble(latC) != Convert.ToDouble(latE)) correct = false;
            }

            string longC = ConvertInDeg(this.GetLongitude());
            if (this.GetRefLong() == "W") longC = longC.Insert(0, "-");
            string longE = ConvertInDeg(myPoint.GetLongitude());
            if (myPoint.GetRefLong() == "W") longE = longE.Insert(0, "-");

            longC = longC.Replace(".", separator);
            longE = longE.Replace(".", separator);

            // Longitude against X is stricter: a larger X needs a strictly greater longitude and a
            // smaller X a strictly smaller one, so equal longitudes in different columns fail.
            // Example: 2 W (-2) at X 50 against 3 E at X 80 passes, since -2 < 3.
            if (posMyCoord[0] > posCoord[0])
            {
                if (!(Convert.ToDouble(longC) > Convert.ToDouble(longE))) correct = false;
            }
            else if (posMyCoord[0] < posCoord[0])
            {
                if (!(Convert.ToDouble(longC) < Convert.ToDouble(longE))) correct = false;
            }
            else
            {
                if (Convert.ToDouble(longC) != Convert.ToDouble(longE)) correct = false;
            }

            return correct;
        }


    }
}
