// Stands in for src/ValtaRa.Droid/MyCompanion/Droid/Services/Call.cs: the screen says what the
// phone dials.
using System;
using MyCompanion.Services;
using ValtaRa.Droid;

namespace MyCompanion.Droid.Services
{
    class Call : ICall
    {
        public bool PhoneCall(string PhoneNumber)
        {
            // The number is escaped, so "+44 1" becomes "tel:%2B44%201".
            Platform.Notice("the phone dials tel:" + Uri.EscapeDataString(PhoneNumber));
            return true;
        }
    }
}
