/*
 * Describes one row of the medicine CSV, each property bound to a column by zero-based position
 * rather than header name, from rms at 0 through _imageUrl at 8.
 */
using CsvHelper.Configuration.Attributes;
using System;

namespace insuServicePrj.models
{
    public class fileDbModel
    {
        [Index(0)]
        public int rms { get; set; }

        [Index(1)]
        public string arabic_description { get; set; }

        [Index(2)]
        public string english_description { get; set; }

        [Index(3)]
        public string medicine_type { get; set; }

        /// <summary>
        /// Parsed as a double, so fractional unit counts such as 2.5 are kept.
        /// </summary>
        [Index(4)]
        public double units { get; set; }

        [Index(5)]
        public string unit_type { get; set; }

        [Index(6)]
        public string FreqType { get; set; }

        [Index(7)]
        public string item_note { get; set; }

        [Index(8)]
        public string _imageUrl { get; set; }
    }
}
