/*
 * Builds a sorted list of distinct English country names from all the locales the device offers.
 */
using Common.Interfaces;
using Java.Util;
using MyCompanion.Services;
using System;
using System.Collections.Generic;
using System.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(MyCompanion.Droid.Services.Countries))]
namespace MyCompanion.Droid.Services
{
    class Countries : ICountry
    {
        public List<string> GetAllNames()
        {
            var countries =  Locale.GetAvailableLocales().ToList();
            List<string> names = new List<string>();
            foreach (var country in countries)
            {
                var name = country.GetDisplayCountry(Locale.English);
                // Locales that have no region, such as plain "en", give an empty name and are
                // skipped. A country shared by several locales, such as en_US and es_US, is added
                // once.
                if (!name.Trim().Equals(string.Empty) && !names.Contains(name))
                {
                    names.Add(name);
                }
            }
            names.Sort();
            return names;
        }
    }
}
