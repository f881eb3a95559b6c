/*
 * Runs each table's data-access class through the same round trip against the database. It inserts
 * a row, finds it by a known column in the select(0) listing to learn its generated id, and
 * updates it. It then reads the row back by id and compares the whole ItemArray. Finally it
 * deletes the row and checks that select(id) is empty. Row is shared with the import tests, and
 * the ItemArray comparisons fix each table's column order.
 */
using System.Data;
using System.Linq;
using Travel_Object;
using Xunit;

namespace DataAccess.Tests
{
    public class CrudTests
    {
        /// <summary>The one row of a table whose column holds the value.</summary>
        internal static DataRow Row(DataTable table, string column, object value)
        {
            // The predicate overload of Assert.Single fails on zero or on several matches, so a
            // duplicate value already in the table fails the test. Equals(object, object) compares
            // boxed values, so an int cell matches an int value but not a long.
            return Assert.Single(table.Rows.Cast<DataRow>(), row => Equals(row[column], value));
        }

        [Fact]
        public void ConversationCategorySql_AddsChangesAndDeletes()
        {
            ConversationCategorySql categories = new ConversationCategorySql();
            Assert.True(categories.insert(new ConversationCategory { conversationCategoryName = "At the market" }));
            // select(0) serves as the full listing that the name is searched in, while a real id
            // narrows it to that row. The cast assumes the id column comes back as Int32.
            int id = (int)Row(categories.select(0), "CategoryName", "At the market")["CategoryId"];
            Assert.True(categories.update(new ConversationCategory { conversationCateogyId = id, conversationCategoryName = "At the bank" }));
            // ItemArray follows column order, so this also pins the table to exactly two columns:
            // id, then name.
            Assert.Equal(new object[] { id, "At the bank" }, Assert.Single(categories.select(id).Rows.Cast<DataRow>()).ItemArray);
            Assert.True(categories.delete(new ConversationCategory { conversationCateogyId = id }));
            Assert.Empty(categories.select(id).Rows);
        }

        [Fact]
        public void ConversationSql_ListsABatchByLanguageAndKeepsItsBatchOnUpdate()
        {
            ConversationSql conversations = new ConversationSql();
            Assert.True(conversations.insert(new Conversation { LanguageId = 2, CategoryId = 1, Content = "Bonjour", BatchId = 8001 }));
            Assert.True(conversations.insert(new Conversation { LanguageId = 1, CategoryId = 1, Content = "Hello", BatchId = 8001 }));
            DataTable batch = conversations.select(8001);
            // ConversationSql.select takes a batch id, not a row id. The expected order puts
            // language 1 before language 2, the reverse of insertion order.
            Assert.Equal(new object[] { "Hello", "Bonjour" }, batch.Rows.Cast<DataRow>().Select(r => r["Content"]));
            // Because of that ordering, Rows[1] is the LanguageId 2 row ("Bonjour").
            int id = (int)batch.Rows[1]["Id"];
            // BatchId 0 is passed on purpose: the check below still expects 8001, so update leaves
            // the batch column alone. LanguageId 3 keeps this row second behind language 1.
            Assert.True(conversations.update(new Conversation { ConversationId = id, LanguageId = 3, CategoryId = 2, Content = "Hallo", BatchId = 0 }));
            Assert.Equal(new object[] { id, 3, 2, "Hallo", 8001 }, conversations.select(8001).Rows[1].ItemArray);
            Assert.True(conversations.delete(new Conversation { ConversationId = id }));
            Assert.Equal("Hello", Assert.Single(conversations.select(8001).Rows.Cast<DataRow>())["Content"]);
        }

        [Fact]
        public void CountrySql_AddsChangesAndDeletes()
        {
            CountrySql countries = new CountrySql();
            // Each call closes the connection of the call before, so the pool of 100 never runs dry.
            for (int i = 0; i < 100; i++)
                countries.select(0);
            Assert.True(countries.insert(new Country { CountryName = "Chile", Flag = "cl.png", Description = null }));
            DataRow added = Row(countries.select(0), "CountryName", "Chile");
            // A null Description is stored as an empty string rather than DBNull, so it reads back
            // equal to "".
            Assert.Equal("", added["Description"]);
            int id = (int)added["CountryId"];
            Assert.True(countries.update(new Country { CountryId = id, CountryName = "Chile!", Flag = "cl2.png", Description = "Long" }));
            Assert.Equal(new object[] { id, "Chile!", "cl2.png", "Long" }, Assert.Single(countries.select(id).Rows.Cast<DataRow>()).ItemArray);
            Assert.True(countries.delete(new Country { CountryId = id }));
            Assert.Empty(countries.select(id).Rows);
        }

        [Fact]
        public void LanguagesSql_AddsChangesAndDeletes()
        {
            LanguagesSql languages = new LanguagesSql();
            Assert.True(languages.insert(new Languages { LanguageName = "Lao", Flag = "la.png" }));
            int id = (int)Row(languages.select(0), "LanguageName", "Lao")["LanguageId"];
            Assert.True(languages.update(new Languages { LanguageId = id, LanguageName = "Laotian", Flag = "la2.png" }));
            Assert.Equal(new object[] { id, "Laotian", "la2.png" }, Assert.Single(languages.select(id).Rows.Cast<DataRow>()).ItemArray);
            Assert.True(languages.delete(new Languages { LanguageId = id }));
            Assert.Empty(languages.select(id).Rows);
        }

        [Fact]
        public void ProvincesSql_ListsTheProvincesOfACountry()
        {
            ProvincesSql provinces = new ProvincesSql();
            Assert.True(provinces.insert(new Provinces { ProvinceName = "Cusco", CountryId = 7001, Description = "Andes" }));
            // ProvincesSql.select takes a country id, so 7001 lists only that country's provinces.
            // Assert.Single requires that no other province already uses it.
            int id = (int)Assert.Single(provinces.select(7001).Rows.Cast<DataRow>())["ProvinceId"];
            Assert.True(provinces.update(new Provinces { ProvinceId = id, ProvinceName = "Lima", CountryId = 7002, Description = "Coast" }));
            // The update rewrote CountryId, which moves the row from the 7001 listing to 7002.
            Assert.Empty(provinces.select(7001).Rows);
            Assert.Equal(new object[] { id, "Lima", 7002, "Coast" }, Assert.Single(provinces.select(7002).Rows.Cast<DataRow>()).ItemArray);
            Assert.True(provinces.delete(new Provinces { ProvinceId = id }));
            Assert.Empty(provinces.select(7002).Rows);
        }

        [Theory]
        [InlineData("Hospitals")]
        [InlineData("Restaurants")]
        [InlineData("Hotels")]
        [InlineData("Landscapes")]
        [InlineData("Transportations")]
        public void PlaceSql_AddsChangesAndDeletesInEachTable(string table)
        {
            // One PlaceSql instance serves all five tables by name, since they share one column
            // layout.
            PlaceSql places = new PlaceSql();
            Place place = new Place { Address = "1 Road", Name = "Place in " + table, Description = "Old", PhoneNumber = "123", Fax = "456",
                X = 1.5, Y = -2.25, ProvinceId = 3, Image1 = "1.jpg", Image2 = "2.jpg", Image3 = "3.jpg", Image4 = "4.jpg", View = 9 };
            Assert.True(places.insert(place, table));
            // The generated id is written back into place so that the update and delete below
            // target the inserted row.
            place.Id = (int)Row(places.select(0, table), "Name", place.Name)["Id"];
            place.Description = "New";
            place.X = 10.125;
            place.View = 10;
            Assert.True(places.update(place, table));
            // The fourth column reads back as 0 although no property in the initializer supplies
            // it. 10.125 and -2.25 are exact in binary floating point, so comparing the doubles
            // without a tolerance holds.
            Assert.Equal(new object[] { place.Id, "1 Road", place.Name, 0, "New", "123", "456", 10.125, -2.25, 3, "1.jpg", "2.jpg", "3.jpg", "4.jpg", 10 },
                Assert.Single(places.select(place.Id, table).Rows.Cast<DataRow>()).ItemArray);
            Assert.True(places.delete(place, table));
            Assert.Empty(places.select(place.Id, table).Rows);
        }
    }
}
