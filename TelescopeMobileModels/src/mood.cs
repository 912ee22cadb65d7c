/*
 * Records an employee's mood code for a store, with its date held as an int.
 */
namespace TelescopeMobile.Models
{
  public class mood
    {
        public int id { get; set; }
        public int store_code { get; set; }
        public int emp_id { get; set; }
        public int mood_code { get; set; }
        public int moodDate { get; set; }
    }
}
