/*
 * Maps a numeric category code to its display name through a switch.
 */
using System;

namespace db.Service
{
   public class catName
    {
        public string get_CatName(int catNo)
        {
            String cat_nm = null;
            // Codes 1 to 5 give the same names that detectCategory returns, 6 gives Backstore, and
            // any other code, including 0, leaves null.
            switch (catNo)
            {
                case 1:
                    cat_nm = "Beauty";
                    break;
                case 2:
                    cat_nm = "FMCG";
                    break;
                case 3:
                    cat_nm = "Medicine";
                    break;
                case 4:
                    cat_nm = "Mom And Baby";
                    break;
                case 5:
                    cat_nm = "Wellness";
                    break;
                case 6:
                    cat_nm = "Backstore";
                    break;
            }
            return cat_nm;
        }
    }
}
