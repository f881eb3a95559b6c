using System;
using System.Data;
using DataAccess;
using Travel_Object;

namespace AddCountry
{
    /// <summary>
    /// Adds a country and a province of it, imports the Countries sheet of the workbook named on the
    /// command line, if one is, and prints the countries and the provinces.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            CountrySql countries = new CountrySql();
            countries.insert(new Country { CountryName = "Japan", Flag = "jp.png", Description = "Islands of the Pacific" });
            DataTable added = countries.select(0);
            int countryId = (int)added.Rows[added.Rows.Count - 1]["CountryId"];
            ProvincesSql provinces = new ProvincesSql();
            provinces.insert(new Provinces { ProvinceName = "Kyoto", CountryId = countryId, Description = "Temples" });
            if (args.Length > 0)
                Console.WriteLine("Imported " + args[0] + ": " + new ImportExcelSql().importCountries(args[0]));
            Print("Countries", countries.select(0));
            Print("Provinces", provinces.select(0));
        }

        private static void Print(string title, DataTable table)
        {
            Console.WriteLine(title + ":");
            foreach (DataRow row in table.Rows)
                Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
        }
    }
}
