/*
 * Holds a country's id, name, flag and description as settable properties.
 */
namespace Travel_Object
{
    public class Country
    {
        public int CountryId { get; set; }
        public string CountryName { get; set; }
        public string Flag { get; set; }
        public string Description { get; set; }
    }
}
