/*
 * Icon names for join states, and a random file name for images.
 */
using System;

namespace MyCompanion.Helper
{
    public static class NewsHelper
    {
        public const string Join = "fas-user-plus";

        public const string DisJoin = "fas-user-minus";

        public const string SoldOut = "fas-calendar-times";

        public static string GetRandomNameImage()
        {
            // Removing the dashes leaves 32 hex characters, so the name is 32 characters plus
            // ".jpg".
            string guid = Guid.NewGuid().ToString().Replace("-","");

            return $"{guid}.jpg";
        }
    }

}
