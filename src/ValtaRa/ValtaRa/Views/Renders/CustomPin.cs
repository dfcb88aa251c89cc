/*
 * Holds a map Pin together with the contact and location details that IDetailPlace requires, and
 * an Action callback that takes a place, two strings and a TypePlace.
 */
using System;
using Xamarin.Forms.Maps;
using Common.Interfaces;

using MyCompanion.DataBase.Models;

namespace ValtaRa.Views.Renders
{
    public class CustomPin : IDetailPlace
    {
        public Pin Pin { get ; set ; }
        public Action<IDetailPlace, string, TypePlace, string> Action { get; set; }



        public string Id { get; set; }
        public string Phone { get; set ;}
        public string Url { get; set; }
        public string Address { get; set; }
        public string ImagePlace { get; set; }
        public TypePlace TypePlace { get ; set; }


    }
}
