/*
 * Extends itemData_model with an integer expDate, a CatName string and a double itemTrend;
 * archiveItems_WithImage adds an imageURL string.
 */
using db.Service;
using System;

namespace TelescopeMobile.Models
{
    public class archiveItems : model_base.itemData_model
    {
        public Int32 expDate { get; set; }
        public String CatName { get; set; }
        public double itemTrend { get; set; }
    }
    public class archiveItems_WithImage: archiveItems
    {
        public String imageURL { get; set; }
    }
}
