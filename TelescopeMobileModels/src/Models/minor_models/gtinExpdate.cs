/*
 * Plain data holder with two integer properties, MMonth and YYear.
 */
using System;

namespace Models.minor_models
{
   public class gtinExpdate
    {
        public Int32 MMonth { get; set; }
        public Int32 YYear { get; set; }
    }
}
