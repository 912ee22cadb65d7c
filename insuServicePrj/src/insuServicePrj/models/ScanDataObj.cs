/*
 * Holds one scan's data, time and running flag; a static instance is shared process-wide.
 */
using System;

namespace insuServicePrj.models
{
    public class ScanDataObj
    {
        public static ScanDataObj scannedobject = new ScanDataObj();

        public string scannedData { get; set; }
        public DateTime scannedTime { get; set; }
        public bool ScanRunning { get; set; }
    }
}
