/*
 * Image record kept as a SQLite row, holding user and congress ids, URLs, creation date and upload
 * flag, while Source and OrgImage stay in memory only through [Ignore].
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SQLite;
using Xamarin.Forms;

namespace MyCompanion.DataBase.Models
{
    public class ImageAssets : INotifyPropertyChanged
    {
        [IgnoreAttribute]
        string source { get; set; }
        int _id;
        /// <summary>
        /// SQLite sets Id on insert, so an unsaved object keeps 0.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public ImageAssets()
        {
            // Every new instance gets its own Guid before any insert, separate from Id.
            ImageId = Guid.NewGuid();
        }

        public string ApplicationUser_Id { get; set; }

        public string Congress_Id { get; set; }

        public string  Url { get; set; }

        public string Directory { get; set; }
        public string Blob_Url { get; set; }

        public DateTime DateCreated { get; set; }

        [Ignore]
        public ImageSource Source { get; set; } 

        public bool Uploaded { get; set; }

        public Guid ImageId { get; set; }

        [Ignore]
        public byte[] OrgImage { get; set; }




        /// <summary>
        /// Left empty, [CallerMemberName] passes the calling member's name.
        /// </summary>
        public void OnPropertyChange([CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;




    }
}
