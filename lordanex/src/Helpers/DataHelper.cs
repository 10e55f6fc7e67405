/*
 * Gathers static helpers for hard-coded id checks, searching rep rows, comparing row versions,
 * formatting strings, mapping statuses to font glyphs, building avatar and icon links, and
 * great-circle distance. The methods share no mutable state; the link builders read
 * App.ServerAvatarPath on each call and ToStatusIcon rebuilds its glyph table per call. Several
 * chain: IsDataUnchanged compares through ByteArrayToString, the title-case helpers trim through
 * TrimIfNotNull, and CalcDistance builds on ToRadian and DiffRadian.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using lordanex.Models;

namespace lordanex.Helpers
{
    public static class DataHelper
    {
        /// <summary>
        /// Returns true only for the five listed ids; any other id, including 0 or a negative one,
        /// gives false.
        /// </summary>
        public static bool IsDevTeam(int personId)
        {
            switch (personId)
            {
                case 4:
                case 6:
                case 26296:
                case 66774:
                case 84867:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks six hard-coded ids; id 4 is also in IsDevTeam, so one person can pass both
        /// checks.
        /// </summary>
        public static bool IsSupportTeam(int personId)
        {
            if (personId == 3 || personId == 4 || personId == 5 || personId == 26655 || personId == 84 || personId == 26777)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lowers both sides with the invariant culture and keeps entries whose FriendlyName or
        /// Description contains the query. A null or empty query becomes "", which every string
        /// contains, so all entries come back in a new list. Each entry needs a non-null
        /// FriendlyName, and a non-null Description unless its name already matched, because ||
        /// skips the second test; otherwise ToLowerInvariant throws.
        /// </summary>
        public static List<RepListView> GetSearchResults(string queryString, List<RepListView> repListViews)
        {
            string normalizedQuery = queryString?.ToLowerInvariant() ?? "";
            return repListViews
                .Where(f => f.FriendlyName.ToLowerInvariant().Contains(normalizedQuery) || f.Description.ToLowerInvariant().Contains(normalizedQuery))
                .ToList();
        }

        /// <summary>
        /// Returns true only when both arrays are non-null and their hex forms match, which holds
        /// exactly when lengths and bytes agree; a null on either side gives false, even when both
        /// are null.
        /// </summary>
        public static bool IsDataUnchanged(byte[] clientRowVer, byte[] serverRowVer)
        {
            if (clientRowVer != null && serverRowVer != null)
            {
                string serverHex = ByteArrayToString(serverRowVer);
                string clientHex = ByteArrayToString(clientRowVer);
                if (serverHex == clientHex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, so {0x0F, 0xA0} gives "0fa0"; the builder
        /// is sized to twice the byte count up front, and a null array throws.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
            {
                hex.AppendFormat("{0:x2}", b);
            }
            return hex.ToString();
        }

        /// <summary>
        /// Returns 0 for a null or empty link or one containing "NoPic" (a case-sensitive match)
        /// and 1 otherwise, the same 0/1 range as the AvatarIndex values in the sample rows.
        /// </summary>
        public static int AssignTempAvatarIndex(this string avatarLink)
        {
            if (string.IsNullOrEmpty(avatarLink))
            {
                return 0;
            }
            if (avatarLink.Contains("NoPic"))
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Null becomes empty. A string longer than length is cut to length-3 characters plus
        /// "...", so the result is exactly length long: "Johnathan" with 6 gives "Joh...". When
        /// length is below 3 the string comes back uncut.
        /// </summary>
        public static string CleanLength(string str, int length)
        {
            if (str == null)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(str) && length >= 3 && str.Length > length)
            {
                return str.Substring(0, length - 3) + "...";
            }
            return str;
        }

        /// <summary>
        /// Maps three exact, case-sensitive tokens to IconFont glyphs; any other value, null
        /// included, passes through unchanged.
        /// </summary>
        public static string ToFontIcons(this string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Equals("--IconComment"))
                {
                    return IconFont.IconComment;
                }
                if (value.Equals("--IconNoCancel"))
                {
                    return IconFont.IconNoCancel;
                }
                if (value.Equals("--IconMgrIntro"))
                {
                    return IconFont.IconManagerIntro;
                }
            }
            return value;
        }

        public static string TrimIfNotNull(this string value)
        {
            if (value != null)
            {
                value = value.Trim();
            }
            return value;
        }

        /// <summary>
        /// Drops the last three characters whatever they are, so "6:05 PM" becomes "6:05"; a
        /// non-null string shorter than three characters makes Substring throw.
        /// </summary>
        public static string RemoveAmPm(this string value)
        {
            if (value != null)
            {
                return value.Substring(0, value.Length - 3);
            }
            return value;
        }

        public static string ToUpperIfNotNull(this string value)
        {
            if (value != null)
            {
                value = value.ToUpper();
            }
            return value;
        }

        /// <summary>
        /// Trims and title-cases with a fixed en-US TextInfo, so the result does not depend on the
        /// device culture; null, empty or whitespace-only input gives "". Words already in capitals
        /// stay as they are: "  red FOX " gives "Red FOX".
        /// </summary>
        public static string ToTitleCase(this string value)
        {
            TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
            string result = !string.IsNullOrEmpty(value) ? value.TrimIfNotNull() : string.Empty;
            return !string.IsNullOrEmpty(result) ? textInfo.ToTitleCase(result.Trim()) : string.Empty;
        }

        /// <summary>
        /// Joins both trimmed parts with one space, so result is never empty and the final Trim
        /// handles a missing part: ("", "doe") gives " doe" and then "Doe", while two empty parts
        /// give "".
        /// </summary>
        public static string ToFriendlyName(this string value1, string value2)
        {
            TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
            string result = (!string.IsNullOrEmpty(value1) ? value1.TrimIfNotNull() : string.Empty) + " " + (!string.IsNullOrEmpty(value2) ? value2.TrimIfNotNull() : string.Empty);
            return !string.IsNullOrEmpty(result) ? textInfo.ToTitleCase(result.Trim()) : string.Empty;
        }

        /// <summary>
        /// Takes the first letter of the first word, plus that of the second when there is one:
        /// "red fox" gives "rf" and "fox" gives "f". Splitting on single spaces means a leading or
        /// doubled space yields an empty part, whose [0] throws.
        /// </summary>
        public static string ToInitNameStr(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string[] parts = value.Split(' ');
            if (parts.Count() < 2)
            {
                return parts[0][0].ToString();
            }
            return string.Concat(parts[0][0].ToString(), parts[1][0].ToString());
        }

        /// <summary>
        /// With both parts present it returns "name, comment" untrimmed; with one missing it
        /// returns the other trimmed, and with both null or empty it returns "".
        /// </summary>
        public static string ToComment(this string gFriendlyName, string gComment)
        {
            if (!string.IsNullOrEmpty(gFriendlyName) && !string.IsNullOrEmpty(gComment))
            {
                return gFriendlyName + ", " + gComment;
            }
            if (string.IsNullOrEmpty(gFriendlyName))
            {
                return gComment.TrimIfNotNull() ?? "";
            }
            if (string.IsNullOrEmpty(gComment))
            {
                return gFriendlyName.TrimIfNotNull() ?? "";
            }
            return string.Empty;
        }

        /// <summary>
        /// For serviceTypeId 1, statuses 43 and 44 are first remapped to 12 and 13. The first
        /// removal option with the resulting StatusId supplies an icon name for the glyph table; an
        /// unknown name gives the fallback glyph, while a null list, no match or a null IconImage
        /// gives "".
        /// </summary>
        public static string ToStatusIcon(this int statusId, IList<RemoveOptionsDto> dataTreeRemoves, int serviceTypeId)
        {
            if (serviceTypeId == 1)
            {
                statusId = statusId == 43 ? 12 : statusId == 44 ? 13 : statusId;
            }
            if (dataTreeRemoves != null)
            {
                string iconImage = dataTreeRemoves
                    .Where(i => i.StatusId == statusId)
                    .Select(i => i.IconImage)
                    .FirstOrDefault();
                if (iconImage != null)
                {
                    string icon;
                    if (!StatusIconDictionary().TryGetValue(iconImage, out icon))
                    {
                        return "\uE917";
                    }
                    return icon;
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses default ordinal, case-sensitive keys, and some names share a glyph. Keys must stay
        /// unique, since a repeated key makes the initializer throw ArgumentException on every
        /// call.
        /// </summary>
        private static Dictionary<string, string> StatusIconDictionary()
        {
            return new Dictionary<string, string>()
            {
                { "PersonWalksToWall", "\uE994" },
                { "PersonWalksToClock", "\uE90A" },
                { "GuidelinesOnClip", "\uE930" },
                { "HeadShotDottedRightArrow", "\uE94F" },
                { "PersonWithCarPart", "\uE951" },
                { "SymDollarPageL", "\uE934" },
                { "TowTruckRight", "\uE986" },
                { "ForkPerson", "\uE93C" },
                { "CashBill", "\uE915" },
                { "CircledChecked", "\uE996" },
                { "HeadShotThreeFemale", "\uE91D" },
                { "ServiceRequest", "\uE95E" },
                { "FirstCall", "\uE913" },
                { "PersonWalksThruWall", "\uE90F" },
                { "EventBookSingleEvent", "\uE92B" },
                { "Web", "\uE995" },
                { "CarWithBow", "\uE928" },
                { "SphereWithLeftArrow", "\uE995" },
                { "BubbleWithQtn", "\uE90D" },
                { "CarWithSoapWater", "\uE914" },
                { "CarOnLiftWithWrench", "\uE970" },
                { "RecieverArrowRight", "\uE96E" },
                { "CircledX", "\uE94E" },
                { "GearOne", "\uE975" },
                { "HeadWithMicSet", "\uE97D" },
                { "PenRotateLeft", "\uE965" },
                { "WrenchOnBoxedCar", "\uE971" },
                { "HandShake", "\uE927" },
                { "HandShakeReturn", "\uE98D" },
                { "WrenchLinesClockOnPaper", "\uE952" },
                { "PersonBranchOff", "\uE95A" },
                { "PersonWalkInBus", "\uE976" },
                { "ArrowRightThick", "\uE983" },
                { "PersonWithX", "\uE944" },
                { "HeadShotWithX", "\uE944" },
                { "OffSite", "\uE94F" },
                { "HeadShotWithReciever", "\uE913" },
                { "CircledHeadShot", "\uE95E" },
                { "CarInClockwise", "\uE98E" },
                { "PersonCall", "\uE913" },
                { "MarkerOnCircles", "\uE936" },
                { "MarkerOnRad", "\uE929" },
                { "ClockOnCalendar", "\uE908" },
                { "HeadShotRightArrow", "\uE90C" },
                { "EventBookMultipleEvents", "\uE908" },
                { "HeadShotSphereWithLeftArrow", "\uE933" },
                { "WrenchPlaneP", "\uE950" },
                { "HeadShotThermometer", "\uE981" },
                { "HomeAppt", "\uE997" },
                { "HomeDelivery", "\uE984" },
                { "QuestionMark", "\uE982" }
            };
        }

        /// <summary>
        /// Adds no separator, so ServerAvatarPath must end with its own: a path "P/" with id 26296
        /// and index 1 gives "P/26296_1.jpg".
        /// </summary>
        public static string ToAvatarLink(this int id, int index)
        {
            return string.Format("{0}{1}_{2}.jpg", App.ServerAvatarPath, id, index);
        }

        /// <summary>
        /// Needs a path longer than 15 characters: it drops the last 15 and appends "/icons/", the
        /// name and ".png"; a shorter or missing path gives "".
        /// </summary>
        public static string ToImageLink(this string iconName)
        {
            string link = string.Empty;
            if (!string.IsNullOrEmpty(App.ServerAvatarPath) && App.ServerAvatarPath.Length > 0 && App.ServerAvatarPath.Length > 15)
            {
                link = App.ServerAvatarPath.Substring(0, App.ServerAvatarPath.Length - 15) + "/icons/" + iconName + ".png";
            }
            return link;
        }

        public static class DistanceCalculation
        {
            public static class GeoCodeCalc
            {
                public const double EarthRadiusInMiles = 3956d;
                public const double EarthRadiusInKilometers = 6367d;

                public static double ToRadian(double val)
                {
                    return val * (Math.PI / 180);
                }

                /// <summary>
                /// Returns val2 minus val1 in radians; the sign does not matter to CalcDistance,
                /// which squares the sine of half the difference.
                /// </summary>
                public static double DiffRadian(double val1, double val2)
                {
                    return ToRadian(val2) - ToRadian(val1);
                }

                public static double CalcDistance(double lat1, double lng1, double lat2, double lng2)
                {
                    return CalcDistance(lat1, lng1, lat2, lng2, GeoCodeCalcMeasurement.Miles);
                }

                /// <summary>
                /// Haversine formula; Math.Min caps the square root at 1 so rounding cannot push
                /// Asin out of its domain and give NaN. Any unit other than Kilometers, undefined
                /// enum values included, uses miles. Example: (0,0) to (0,1) gives sin(0.008727)^2
                /// = 7.615e-5, root and asin 0.008727, times 2 times 3956, about 69.0 miles.
                /// </summary>
                public static double CalcDistance(double lat1, double lng1, double lat2, double lng2, GeoCodeCalcMeasurement m)
                {
                    double radius = EarthRadiusInMiles;
                    if (m == GeoCodeCalcMeasurement.Kilometers)
                    {
                        radius = EarthRadiusInKilometers;
                    }
                    return radius * 2 * Math.Asin(Math.Min(1, Math.Sqrt(
                        Math.Pow(Math.Sin(DiffRadian(lat1, lat2) / 2), 2) +
                        Math.Cos(ToRadian(lat1)) * Math.Cos(ToRadian(lat2)) * Math.Pow(Math.Sin(DiffRadian(lng1, lng2) / 2), 2))));
                }
            }

            public enum GeoCodeCalcMeasurement : int
            {
                Miles = 0,
                Kilometers = 1
            }
        }
    }
}
