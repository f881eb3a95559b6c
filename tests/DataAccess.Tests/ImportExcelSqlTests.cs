/*
 * Each theory row pairs an ImportExcelSql method with a query that lists its target table, the
 * column to search, and the two names the Travel.xls sheet should add. The test runs the import,
 * then finds each name in a fresh listing and reads its first column. A second test separates a
 * workbook that cannot be read, which returns false, from one missing a column, which throws.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class ImportExcelSqlTests
    {
        /// <summary>
        /// The Func values defer the work, so each import runs inside its own test case and not
        /// while the data is built.
        /// </summary>
        public static TheoryData<Func<ImportExcelSql, bool>, Func<DataTable>, string, string> Imports =>
            new TheoryData<Func<ImportExcelSql, bool>, Func<DataTable>, string, string>
            {
                { i => i.importCategory("Travel.xls"), () => new ConversationCategorySql().select(0), "CategoryName", "Greetings,Shopping" },
                { i => i.importLanguage("Travel.xls"), () => new LanguagesSql().select(0), "LanguageName", "Thai,Khmer" },
                { i => i.importConversation("Travel.xls"), () => new ConversationSql().select(77), "Content", "Sawasdee,Sousdey" },
                { i => i.importCountries("Travel.xls"), () => new CountrySql().select(0), "CountryName", "Thailand,Cambodia" },
                { i => i.importProvinces("Travel.xls"), () => new ProvincesSql().select(0), "ProvinceName", "Chiang Mai,Siem Reap" },
                { i => i.importHospitals("Travel.xls"), () => new PlaceSql().select(0, "Hospitals"), "Name", "Hospitals One,Hospitals Two" },
                { i => i.importRestaurants("Travel.xls"), () => new PlaceSql().select(0, "Restaurants"), "Name", "Restaurants One,Restaurants Two" },
                { i => i.importHotels("Travel.xls"), () => new PlaceSql().select(0, "Hotels"), "Name", "Hotels One,Hotels Two" },
                { i => i.importLandscapes("Travel.xls"), () => new PlaceSql().select(0, "Landscapes"), "Name", "Landscapes One,Landscapes Two" },
                { i => i.importTransportation("Travel.xls"), () => new PlaceSql().select(0, "Transportations"), "Name", "Transportation One,Transportation Two" },
            };

        /// <summary>The sheets number their rows 901 and 902, and the rows keep those ids.</summary>
        [Theory]
        [MemberData(nameof(Imports))]
        public void Import_LoadsTheSheetKeepingItsIds(Func<ImportExcelSql, bool> import, Func<DataTable> select, string column, string names)
        {
            Assert.True(import(new ImportExcelSql()));
            // [0] is the first column, the id. The expected values follow the order of the names
            // list, so the first name must have id 901 and the second 902.
            Assert.Equal(new object[] { 901, 902 }, names.Split(',').Select(name => CrudTests.Row(select(), column, name)[0]));
        }

        [Fact]
        public void Import_OfAMissingWorkbookFailsAndOfAMissingColumnThrows()
        {
            Assert.False(new ImportExcelSql().importCountries("Missing.xls"));
            // ThrowsAny accepts any exception type, including derived ones.
            Assert.ThrowsAny<Exception>(() => new ImportExcelSql().importCountries("MissingColumn.xls"));
        }
    }
}
