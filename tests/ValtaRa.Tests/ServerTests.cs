/*
 * Signs up a new account and checks that home opens and that a token is stored with about fourteen
 * days left before it expires.
 */
using System;
using MyCompanion.DataBase;
using ValtaRa.Droid;
using ValtaRa.Views;
using Xunit;

namespace ValtaRa.Tests
{
    public class ServerTests
    {
        [Fact]
        public void SignUpRegistersOnTheServerAndKeepsItsFourteenDayToken()
        {
            Phone.SignUp(Phone.NewEmail());

            Assert.IsType<HomeView>(Platform.TopPage);
            Assert.NotNull(TokenController.Instance.GetToken());
            var daysLeft = (TokenController.Instance.GetDateExpiration() - DateTime.Now).TotalDays;
            Assert.InRange(daysLeft, 13.9, 14);
        }
    }
}
