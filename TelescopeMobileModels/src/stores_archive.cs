/*
 * Archived store item extending itemData_model with an integer expDate, a CatName string and a
 * store code.
 */
using System;

namespace TelescopeMobile.Models
{
   public class stores_archive : model_base.itemData_model
    {
        public Int32 expDate { get; set; }
        public String CatName { get; set; }
        public int store_code { get; set; }
    }
}
