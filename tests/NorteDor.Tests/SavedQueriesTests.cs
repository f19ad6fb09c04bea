/*
 * Tests that SaveLoadQueries saves, lists and deletes searches without touching real user data.
 * The constructor makes a uniquely named temp folder and points XDG_DATA_HOME at it. Dispose
 * restores the earlier value and removes the folder. xUnit creates a fresh instance for each test,
 * so every test starts with empty storage.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Xunit;

namespace NorteDor.Tests
{
    public class SavedQueriesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "queries-" + Guid.NewGuid());
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the value before
        /// the constructor overwrites it. It may be null, and restoring null unsets the variable
        /// again.
        /// </summary>
        private readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public SavedQueriesTests()
        {
            // Under Mono, LocalApplicationData is XDG_DATA_HOME.
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
            // The delete is recursive, so files written by the saves are removed along with the
            // folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SearchesAreSavedOnceReadBackAndDeleted()
        {
            SaveLoadQueries queries = new SaveLoadQueries();
            Exportmodel export = new Exportmodel { ColumnSeparator = ",", ShowHeaders = false };
            SearchViewModel boat = new SearchViewModel { Obj = "boat", Tag = "a", Take = 10, TimerangeStart = "1/2/2020 10:00:00 AM", TimerangeEnd = "" };
            SearchViewModel car = new SearchViewModel { Obj = "car", Tag = "b", Take = 0 };

            queries.SaveQuery(boat, export, "boats", "temp,hum,");
            // Saving the same search under the same name a second time must not add a second
            // entry. The list below holds one "boats" line.
            queries.SaveQuery(boat, export, "boats", "temp,hum,");
            queries.SaveQuery(car, export, "cars", "");

            // Each stored line joins its fields with "¤": sensors first, then object, tag, take,
            // from, to, the column separator and other export settings, and the name near the end.
            // An empty field, such as the car's sensors, leaves two separators side by side.
            Assert.Equal(new[] { "temp,hum,¤boat¤a¤10¤1/2/2020 10:00:00 AM¤¤,¤¤yyyy-MM-ddTHH\\:mm\\:ss.zzz¤False¤boats¤", "¤car¤b¤0¤¤¤,¤¤yyyy-MM-ddTHH\\:mm\\:ss.zzz¤False¤cars¤" },
                queries.GetSavedQueriesList());
            ObservableCollection<SavedQueryModel> saved = queries.SavedQueriesToListView();
            Assert.Equal(2, saved.Count);
            Assert.Equal("boats", saved[0].Name);
            Assert.Equal("boat", saved[0].Object);
            Assert.Equal("a", saved[0].Tag);
            Assert.Equal("10", saved[0].Take);
            Assert.Equal("1/2/2020 10:00:00 AM", saved[0].From);
            Assert.Equal("", saved[0].To);
            Assert.Equal("temp,hum,", saved[0].Sensors);

            // Index 0 is the first saved entry, "boats", so only "cars" remains.
            queries.DeleteSelectedQuery(0);

            SavedQueryModel left = Assert.Single(queries.SavedQueriesToListView());
            Assert.Equal("cars", left.Name);
        }
    }
}
