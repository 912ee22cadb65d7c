/*
 * Guesses a product category from its name by lowercasing it and testing substring keywords
 * against five lists in a fixed order. The first list with any matching keyword wins, so the order
 * Medicine, Wellness, Beauty, FMCG, then Mom And Baby decides conflicts. The returned names match
 * those catName gives for codes 1 to 5; Backstore is never produced, and a name with no match
 * gives null.
 */
using System;
using System.Collections.Generic;

namespace TelescopeMobile.Models.service
{
    public class detectCategory
    {
        /// <summary>
        /// item_Name must not be null, because ToLower is called on it directly. Every keyword is
        /// lowercase, so matching ignores the case of the input name.
        /// </summary>
        public String categorytypeOf(string item_Name)
        {
            string l_item_Name = item_Name.ToLower();

            // Matching uses Contains, so short keys such as "inj" also match inside longer words;
            // " ear", "suppos" and "oral " are kept apart from clear, support and oral-b.
            foreach (string category in new List<string>
                 { "tablet" ,"capsule" , "inj" , "ampule", "suppos", "drop", "nasal", "rectal",
                 "evohaler","500 mg", "100 mg", "syrup", "susp","oral ","ointment", "mouth wash", "patch",
                "retard" ,"dose", "fungi",  " ear",  "opthalm",  "vavo", "nizoral",  "effervescent",
                "pessaries","gyno",  "tabs" , "sachets", "pre-filled","topical solution"
               , "ampoule","refrigerator", "lozenge", "diskus",  "vitabiotics",
                "30 tab", "60 tab" , "betadine" , "solostar" , "granule" , "sachet" , "aurohaler"})
                if (l_item_Name.Contains(category))
                    return "Medicine";

            // Reached only when no medicine keyword matched. For example, "adult diapers" stops
            // here as Wellness because "adult" is listed, even though "diaper" is a Mom And Baby
            // keyword.
            foreach (string category in new List<string>
                    { "nebulizer" , "digital", "thermometer",   "biscuit", "tena",  "elderly",
                       "mask" , "monitoring" , "scale" , "yuwell" ,  "omron" , "movera", "vitamin",
                    "zori" , "beatswell" , "adult" , "plast" , "gauze", "freestyle", "free style"
                    , "onetouch","healthy" , "contourts" , "accu-chek" , "micro-fine", "citizen",
                    "protein" , "medisana" , "manuka" , "marnys", "chair", "support" , "glove" , "stevia" , "tropican",
                    "device", "lancet" , "battery" , "slimming" , "suger free" , "surgical" , "insupen" , "cooling gel",
                    "blood glucose" , "candy" , "test strips" , "sensor", "vitalia", "one-touch",
                    "crispy" , "premium harvest" , "bars"   }) 
                if (l_item_Name.Contains(category))
                    return "Wellness";

            // Checked before FMCG and Mom And Baby, so "baby shampoo" matches "shampo" here and
            // returns Beauty, never reaching the "baby" key further down.
            foreach (string category in new List<string>
                 { "shampo","condition" , "serum", "clear", "panten", "pertplus", "eleviv", "loreal", "koleston", "garnier", "creightons",
                "essences", "cleve","filorga" , "face wash" , "alfaparf" , "bioderma" , "uriage"  , "nuxe" , "hair oil" , "ducray" , "vichy" ,
                "folten" , "joelle", "ego qv" ,  "cetaphil" , "laroche", "eucerin", "lee sttaford" , "scrub" , "excellence" , "hair spray", "swiss image" ,
                "dove", "bigen", "perfume", "lens", "micellair","make up" ,"vatika" , "clean & clear" , "amla", "mp3" , "eyelash" , 
                 "nashi", "himalaya" , "toppik" , "moussant", "aussie", "avene" , "sun screen", "hair color" , "argan oil" , "olay" , "ousha",
                "palette" , "photoderm"  , "accez" ,  "lash",  "nail" , "atoderm" , "dercos" , "liceel",
                "cleansing" , "prodigy" , "hair cream"})
                if (l_item_Name.Contains(category))
                    return "Beauty";

            // Spacing matters: "mouthwash" matches this list, but "mouth wash" is caught first by
            // the Medicine list, which runs earlier.
            foreach (string category in new List<string>
               { "orex","colgate",    "sensodyne", "close-up", "crest", "meridol" , "blanx" ,
                "brush" , "tooth" , "teeth" , "dental"  , "floss",
                "mouth wash" , "oral-b" ,  "silk-epil" , "velveta" ,  "veet" , "hair removal",
                "always" , "kotex" , "privat" , "carefree" , "febella", "venus" , "intimate wash" ,
               "femfresh","feminine pads" , "pads",   "paper panty", "rexona" , "deodorant" , "antiperspirant",
               "axe deo" , "vaseline" , "viora" , "dettol" , "soap" , "hand wash" , "shower gel",
                "lifebuoy","sanitizer" , "connect" , "durex" , "gillette", "active go", "lux" ,"wow",
                "after shave", "gento" , "sunova" , "foot" , "toothpaste"  ,  "mouthwash" , "intimate care" ,
                "jergens" , "vita rich"  , "lady speed" , "parodontax" , "deo spray"})
                if (l_item_Name.Contains(category))
                    return "FMCG";

            // Checked last, so a name holding a generic key such as "baby" or "bottle" lands here
            // only when no earlier list matched, as "baby bottle" does.
            foreach (string category in new List<string>
                { "babywell" , "gamar", "baby", "mustella" , "sebamed" , "johnson baby" , "pigeon",
                 "avent", "haketwists", "chicco" ,  "bottle", "diaper" , "pampers", "babyjoy",
                 "pink&blue" , "blemil" , "biomil" , "s-26" , "aptamil" , "novalac" , "similac", "pediasure",
                "bio oil" , "bebelac" , "swisslac" , "cerelac" , "huggies" , "finebaby" , "milk infant formula" ,
                "baby wipes" , "farlin" , "bibi" , "ronalac" , "nuralac" , "nido" , "primalac", "illuma" , "bambi" ,
                "nan milk" , "blevit" , "frisolac" })
                if (l_item_Name.Contains(category))
                    return "Mom And Baby";



            // No keyword in any list matched.
            return null;
        }
    }
}
