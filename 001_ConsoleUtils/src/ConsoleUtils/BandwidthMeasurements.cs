/*
 * Holds one pair of upload and download rates that ConsoleUtilsManager fills in.
 */
using System;

namespace ConsoleUtils
{
    public class BandwidthMeasurements
    {
        public UInt32 uploadBPS;
        public UInt32 downloadBPS;
    }

}
