/*
 * Holds a province's id, name and description, and the CountryId of the country it is in.
 */
namespace Travel_Object
{
    public class Provinces
    {
        public int ProvinceId { get; set; }
        public int CountryId { get; set; }
        public string ProvinceName { get; set; }
        public string Description { get; set; }
    }
}
