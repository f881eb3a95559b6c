/*
 * Holds a place's id, the id of its province, an int View, X and Y as doubles, and text fields for
 * its address, name, description, phone, fax and four images.
 */
namespace Travel_Object
{
    public class Place
    {
        public int Id { get; set; }
        public int ProvinceId { get; set; }
        public int View { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public string Address { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PhoneNumber { get; set; }
        public string Fax { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }
        public string Image4 { get; set; }
    }
}
