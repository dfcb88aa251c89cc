/*
 * Gives a cached image two actions. LongTap asks the user to confirm, then removes this image from
 * its grandparent ImageGallery and removes its matching ImageAssets entry from the
 * CongressPhotosViewModel bound there. ShowPreview runs the command of the image's first gesture
 * recognizer.
 */
using System;
using System.IO;
using System.Linq;
using ValtaRa.ViewModels;
using FFImageLoading.Forms;
using MyCompanion.DataBase.Models;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace ValtaRa.Views.Renders
{
    public partial class CustomImage : CachedImage
    {
        public async void LongTap()
        {
            var model = (CongressPhotosViewModel)Parent?.Parent?.BindingContext;
            if (await UserDialogs.Instance.ConfirmAsync("", "Do you want Delete this element?", "Accept", "Cancel"))
            {
                ImageGallery galleryComp = (ImageGallery)Parent.Parent;
                // Matches children by Source, so the first child sharing this source is removed;
                // every child must be a CustomImage, or the cast throws.
                var last = galleryComp.Children.FirstOrDefault(c => ((CustomImage)c).Source == Source);
                ImageAssets img;

                galleryComp.Children.Remove(last);


                // Stream images match an asset by the same source object; file images match when
                // the asset's Directory combined with its Url equals the file path.
                if (Source.GetType() == typeof(StreamImageSource))
                    img = model.Images.FirstOrDefault(c => c.Source == Source);
                else
                    img = model.Images.FirstOrDefault(c => Path.Combine(c.Directory, c.Url) == ((FileImageSource)Source).File);

                model.PreviewImage = null;
                model.Images.Remove(img);
                model.RemoveCommand.Execute(img);
            }
        }

        public void ShowPreview()
        {
            // Expects the first recognizer to be a TapGestureRecognizer, and runs its Command with
            // its own CommandParameter.
            var gesture = (TapGestureRecognizer)GestureRecognizers.FirstOrDefault();
            gesture.Command.Execute(gesture.CommandParameter);
        }
    }
}
