/*
 * Base class whose integer Id is inherited by shelfes_data, store_info, stores_All and
 * stores_data.
 */
namespace TelescopeMobile.Models
{
   public class EntityBase
    {
        public int Id { get; set; }
    }
}
