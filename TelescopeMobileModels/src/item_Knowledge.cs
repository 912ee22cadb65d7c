/*
 * Plain data holder for a product's name and note, plus two image strings, productImg and img.
 */
using System;

namespace TelescopeMobile.Models
{
    public class item_Knowledge
    {
        public int Id{ get; set; }

        public String productName { get; set; }

        public String productImg { get; set; }

        public String productNote { get; set; }
        public String img { get; set; }
    }
}
