/*
 * Models one analytics entry read from JSON, plus chart fields that the caller fills in, and turns
 * them into display strings. The attributed properties take their values from JSON, the internal
 * ones included, because Newtonsoft reads non-public members marked with JsonProperty. NameGroup,
 * ResultNameString, PercentStr and ChartDisplay are recomputed on each read from Name, Result,
 * Percent, ResultTime and the chart flags. Most of them call ToUpper on Name, so Name must be set
 * before they are read.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace lordanex.Models
{
    public class DataItem
    {
        private string _nameGroup;

        [JsonProperty("status_id")]
        internal int StatusId { get; set; }
        [JsonProperty("value")]
        internal int Value { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Any name that contains TIME in any case falls into one group: "Talk time" gives "TIME".
        /// Every other name forms a group of its own.
        /// </summary>
        public string NameGroup {
            get
            {
                if (Name.ToUpper().Contains("TIME"))
                {
                    _nameGroup = "TIME";
                }
                else
                {
                    _nameGroup = Name; 
                }
                return _nameGroup;
            }
        }

        [JsonProperty("sub")]
        internal string Sub { get; set; }
       
        [JsonProperty("result")]
        public string Result { get; set; }

        public string ResultTime { get; set; }

        public string ResultNameString
        {
            get
            {
                // Upper-cases the name and appends the result with a trailing space, so "calls"
                // with result "5" gives "CALLS (5) ".
                return Name.ToUpper() + " (" + Result + ") ";
            }
        }

        [JsonProperty("percent")]
        public int Percent { get; set; }
        /// <summary>
        /// When the item is used in a chart, a Percent of 40 gives "40%". When it is not, the raw
        /// Result is shown, with null turned into an empty string.
        /// </summary>
        public string PercentStr 
            { get {
                if(UseInChart == true)
                {
                    return $"{Percent}%";
                }
                else if (ChartTypeId == -1 || UseInChart == false)
                {
                    return Result ?? "";
                }
                else
                {
                    return string.Empty;
                }
            } 
        }

        [JsonProperty("prev_result")]
        internal int PrevResult { get; set; }

        [JsonProperty("prev_percent")]
        public int PrevPercent { get; set; }

        [JsonProperty("use_in_chart")]
        public bool UseInChart { get; set; }

        [JsonProperty("location_id")]
        internal int LocationId { get; set; }

        public Color ChartBoxColor { get; set; }
        public Color ChartPercentColor { get; set; }
        public string ChartStatusName { get; set; }
        public int ChartCount { get; set; }

        public bool ChartDisplayPercent { get; set; } = true;
        /// <summary>
        /// Holds the last computed text. A branch that assigns nothing returns whatever an earlier
        /// read left here, or null on the first read.
        /// </summary>
        private string _chartDisplay;
        public string ChartDisplay
        {
            get
            {
                if (ChartDisplayPercent)
                {
                        long count = 0;

                        // A Result that isn't a whole number assigns nothing here. Examples: name
                        // "Calls", result "12" and percent 40 give "Calls (12) - 40%"; "Calls"
                        // with "0" gives "Calls (0)"; a TIME name with "0" gives just the name.
                        if (long.TryParse(Result, out count))
                        {
                            if (count > 0)
                            {
                                _chartDisplay = $"{Name} ({Result}) - {Percent}%";
                            }
                            else if (Name.ToUpper().Contains("TIME"))
                            {
                                _chartDisplay = Name ?? "";

                            }
                            else if (count <= 0)
                            {
                                _chartDisplay = Name + " (" + Result + ")";

                            }
                            else
                            {
                                _chartDisplay = $"{Name} ({Result}) - {Percent}%";
                            }
                        }

                }
                else
                {
                    // The TIME check runs after this one, so for a TIME name the bare name
                    // replaces "Name (ResultTime)".
                    if (!string.IsNullOrEmpty(ResultTime))
                    {
                        _chartDisplay = Name + " (" + ResultTime + ")";
                    }
                    if (Name.ToUpper().Contains("TIME"))
                    {
                        _chartDisplay = Name ?? "";
                    }
                }
                return _chartDisplay;
            }
        }


        public int ChartTypeId { get; set; }
    }
}
