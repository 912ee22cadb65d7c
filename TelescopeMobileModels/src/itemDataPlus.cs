/*
 * Plain data holder that links an id and an rms number to a category string and an image URL.
 */
using System;

namespace TelescopeMobile.Models
{
    public class itemDataPlus
    {
        public int id { get; set; }
        public int rms { get; set; }
        public String category { get; set; }

        public string imageUrl { get; set; }
    }
}
