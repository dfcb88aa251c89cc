/*
 * Checks on a signed-out phone that the congress table keeps one row per server id, updating that
 * row in place, and that pruning against a server list drops every other row.
 */
using System;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using Xunit;

namespace ValtaRa.Tests
{
    public class CongressControllerTests
    {
        /// <summary>
        /// Start and end dates are fixed, so only the server id and the name differ between rows.
        /// </summary>
        static Congress Row(int idWs, string name) =>
            new Congress { IdWS = idWs, Name = name, StartDate = new DateTime(2026, 1, 2), EndDate = new DateTime(2026, 1, 4) };

        [Fact]
        public void AddOrUpdateKeepsOneRowPerServerIdAndDeletesTheMissing()
        {
            Phone.StartSignedOut();
            var congresses = CongressController.Instance;

            congresses.AddOrUpdateCongress(Row(7, "Old name"));
            congresses.AddOrUpdateCongress(Row(8, "Other"));
            var first = congresses.GetCongress().Find(c => c.IdWS == 7);
            congresses.AddOrUpdateCongress(Row(7, "New name"));
            congresses.DeleteCongressIfNotExist(new[] { Row(7, "New name") });

            var left = Assert.Single(congresses.GetCongress());
            // The local Id is unchanged, so the second add for server id 7 updated the row instead
            // of inserting one.
            Assert.Equal(first.Id, left.Id);
            Assert.Equal("New name", left.Name);
        }
    }
}
