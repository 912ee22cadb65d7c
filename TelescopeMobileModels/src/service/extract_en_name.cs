/*
 * Picks a display name: if the Arabic text contains any of the listed Arabic letters, the English
 * name is returned; otherwise the Arabic field itself is returned. A null Arabic name gives an
 * empty string.
 */
using System;
using System.Collections.Generic;

namespace TelescopeMobile.Models.service
{
    public class extract_en_name
    {
        public string return_eng_name(string name_ara , string name_eng)
        {
            string _data = "";
            if (name_ara == null)
                return "";

            foreach (var letter in new List<string>
            { "ا", "ب", "ت", "ث", "ج", "ح", "خ", "د", "ذ", "ر", "ز", "ف", "ق", "ص", "ض", "ط", "ظ", "ع", "غ", "س", "ش", 
              "ك","ل","ن",
                "ه",
                "و",
                "ي",
                "ء", "م", "أ", "إ", "ة", "ى"
          })
            {
                if (name_ara.Contains(letter))
                {
                    _data = name_eng;
                    break;
                }
                // Set on every miss and replaced on the first hit, so after the loop _data holds
                // name_eng if any letter matched and name_ara otherwise.
                _data = name_ara;
            }
            return _data;
        } 
    }
}
