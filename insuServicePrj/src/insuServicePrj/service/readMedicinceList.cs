/*
 * Loads the medicine table from a CSV embedded in the assembly and returns it as a list of
 * fileDbModel rows, mapped to properties by their Index attributes.
 */
using CsvHelper;
using CsvHelper.Configuration;
using insuServicePrj.models;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
namespace insuServicePrj.service
{
    public class readMedicinceList
    {
        public List<fileDbModel> medicineList()
        {
            List<fileDbModel> data = new List<fileDbModel>();

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"insuServicePrj.db._DbwithImage.csv"))
            {
                using (var reader = new StreamReader(stream))
                {
                   
                    // Invariant culture parses decimals like 2.5 the same under any machine
                    // locale, and with no header setting the first data row would be consumed as a
                    // header.
                    var config = new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false };

                    using (var csv = new CsvReader(reader, config))
                    {
                        IEnumerable<fileDbModel> records = csv.GetRecords<fileDbModel>();
                        // GetRecords is lazy, so ToList must run here before the reader and stream
                        // are disposed.
                        data = records.ToList();
                    }

                }
            }

            return data;
        }
    }

}
