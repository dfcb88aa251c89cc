/*
 * Manages the photos and one note that the current user keeps for the selected congress. The
 * constructor takes the congress id from the shared selected congress, then loads the note and the
 * local image rows for that user and congress. Taking a photo saves its original bytes as a new
 * database row and shows a 200x200 thumbnail. Removing a photo first asks for an access signature,
 * then deletes the row locally, in blob storage and on the server. Sync pushes notes and photos,
 * then reloads both from the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Helper;
using MyCompanion.Models;
using MyCompanion.Services;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Prism.Navigation;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    public class CongressPhotosViewModel : BaseViewModel
    {
        private ICommand _cameraCommand;
        private ICommand _previewImageCommand;
        private ImageSource _previewImage;

        public ImageSource PreviewImage
        {
            get => _previewImage;
            set
            {
                _previewImage = value;
                RaisePropertyChanged("PreviewImage");
            }
        }

        /// <summary>
        /// Rows read by LoadLocal for the current user and congress. TakePhotoLogic appends new
        /// photos here so that it stays in step with Images.
        /// </summary>
        private List<ImageAssets> localImage;
        private string congressId;
        private string _note;
        private bool _isNoteView;
        private bool _isPictureView;
        private bool _isViewerVisible;
        private ImageSource _fullImage;

        /// <summary>
        /// Starts empty; LoadLocal replaces it with a new collection.
        /// </summary>
        private ObservableCollection<ImageAssets> _images = new ObservableCollection<ImageAssets>();

        public CongressPhotosViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            // Only an alert is shown; construction goes on and local data still loads without a
            // connection.
            if (!CheckInternetAccess())
            {
                ShowAlert("Information", "An internet connection is required", "Ok");
            }

            // Must come before GetNote and LoadLocal, because both filter by congressId. It reads
            // ItemSelected, which CongressViewModel sets before it navigates, and it throws if no
            // congress was selected.
            congressId = BaseController<Congress, CongressController>.Instance.ItemSelected.IdWS.ToString();
            Notes note = GetNote();
            LoadLocal();

            if (note != null)
            {
                Note = note.Comment;
            }

            RemoveCommand = new Command<ImageAssets>(async image =>
            {
                // The blob URL is read before the row is deleted, so it can still be used for the
                // remote deletes afterwards.
                string url = image.Blob_Url;
                Progress = true;
                var accessToken = await GenerateSas();
                // Without an access signature (the server refused the token) the photo is kept.
                if (accessToken == null)
                {
                    Progress = false;
                    return;
                }
                // Removing from the observable collection updates the bound list at once, before
                // the slower remote deletes finish.
                Images.Remove(image);
                // The token arrives wrapped in quotes, so "\"abc\"" becomes "abc". Url must be set
                // before Init.
                DependencyService.Get<IAzureBlob>().Url = accessToken.Replace("\"", "");
                DependencyService.Get<IAzureBlob>().Init();
                BaseController<ImageAssets, ImageAssetController>.Instance.Delete(image);
                // When Blob_Url is null, only the list entry and the local row are removed.
                if (url != null)
                {
                    await DependencyService.Get<IAzureBlob>().Delete(url);
                    await GetString($"{Constantes.DeleteImage}?url={url}", false);
                }

                Progress = false;
            });

            // A null path becomes "", and the string converts implicitly to a file ImageSource.
            OpenViewer = new Command<string>(obj =>
            {
                IsViewerVisible = true;
                FullImage = obj ?? "";
            });

            TakePhoto = new Command(TakePhotoLogic);

            CloseViewer = new Command(() => { IsViewerVisible = false; });

            // After SaveNotesPhotos the list and the note are reloaded from the database, so both
            // show the stored state after the sync.
            Sync = new Command(async () =>
            {
                Progress = true;
                await SaveNotesPhotos();
                LoadLocal();
                Note = GetNote()?.Comment;
            });

            BackCommand = new Command(async () => await BackNavigate());
        }

        /// <summary>
        /// Rebuilds Images from scratch each time, so removed rows disappear and repeated calls add
        /// no duplicates. Thumbnails are resized to 200x200 from the file at Directory/Url.
        /// </summary>
        private void LoadLocal()
        {
            Images = new ObservableCollection<ImageAssets>();
            localImage = BaseController<ImageAssets, ImageAssetController>.Instance.FilterForUserAndCongress(
                BaseController<Login, LoginController>.Instance.CurrentLogin.UserName, congressId);
            if (localImage.Any())
            {
                // The Where is evaluated lazily, so the Any check sees images added earlier in
                // this same loop. With two rows whose Url is "a.jpg", only the first one is added.
                foreach (ImageAssets img in localImage.Where(img => !Images.Any(c => c.Url == img.Url)))
                {
                    Images.Add(img);
                }

                foreach (var o in Images)
                {
                    var thumbnail = DependencyService.Get<IGalleryViewer>()
                        .ResizeImage(null, 200, 200, Path.Combine(o.Directory, o.Url));
                    // The lambda makes a new MemoryStream over the same thumbnail bytes each time
                    // the image source is read.
                    o.Source = ImageSource.FromStream(() => new MemoryStream(thumbnail));
                }

                RaisePropertyChanged(nameof(Images));
            }
        }

        private Notes GetNote()
        {
            return BaseController<Notes, NotesController>.Instance
                .GetForUserAndCongressId(BaseController<Login, LoginController>.Instance.CurrentLogin.UserName,
                    congressId);
        }

        public string Note
        {
            get => _note;
            set
            {
                _note = value;
                RaisePropertyChanged(nameof(Note));
            }
        }

        public bool IsNoteView
        {
            get => _isNoteView;
            set
            {
                _isNoteView = value;
                RaisePropertyChanged(nameof(IsNoteView));
            }
        }

        public bool IsPictureView
        {
            get => _isPictureView;
            set
            {
                _isPictureView = value;
                RaisePropertyChanged(nameof(IsPictureView));
            }
        }

        /// <summary>
        /// The setter raises no change; callers such as LoadLocal and TakePhotoLogic raise "Images"
        /// themselves.
        /// </summary>
        public ObservableCollection<ImageAssets> Images
        {
            get => _images;
            set => _images = value;
        }

        public bool IsViewerVisible
        {
            get => _isViewerVisible;
            set
            {
                _isViewerVisible = value;
                RaisePropertyChanged(nameof(IsViewerVisible));
            }
        }

        public ImageSource FullImage
        {
            get => _fullImage;
            set
            {
                _fullImage = value;
                RaisePropertyChanged(nameof(FullImage));
            }
        }

        public ICommand Sync { get; set; }
        public ICommand TakePhoto { get; set; }

        public ICommand RemoveCommand { get; set; }

        public Command BackCommand { get; set; }
        public ICommand CloseViewer { get; set; }
        public ICommand OpenViewer { get; set; }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // On each visit, a 720x720 preview of the first image is built through
            // PreviewImageCommand.
            if (Images != null && Images.Any())
            {
                PreviewImageCommand.Execute(Images.FirstOrDefault().ImageId);
            }
        }

        /// <summary>
        /// Because this is async void, the command returns at the first await, and errors are not
        /// passed back to it. The file name is "mycompanion" plus a new GUID plus ".jpg", so names
        /// do not repeat. If the user cancels, file is null and nothing is stored.
        /// </summary>
        private async void TakePhotoLogic()
        {
            string identify = Guid.NewGuid().ToString();

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                ShowAlert("No Camera", "No camera available.", "OK");
                return;
            }

            var fileName = $"mycompanion{identify}.jpg";

            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                Name = fileName,
            });

            if (file == null) return;

            var imageSource = ImageSource.FromStream(() => file.GetStream());
            var imageAssets = new ImageAssets
            {
                ApplicationUser_Id = BaseController<Login, LoginController>.Instance.CurrentLogin.UserName,
                Congress_Id = BaseController<Congress, CongressController>.Instance.ItemSelected.IdWS.ToString(),
                DateCreated = DateTime.Now,
                Url = fileName,
                Directory = Path.GetDirectoryName(file.Path)
            };

            // The full-size bytes are kept in OrgImage. The thumbnail, by contrast, is read again
            // from the saved file path.
            byte[] bytes = null;
            using (MemoryStream ms = new MemoryStream())
            using (Stream stream = file.GetStream())
            {
                stream.CopyTo(ms);

                bytes = ms.ToArray();
            }

            var resizer = DependencyService.Get<IGalleryViewer>();
            imageSource = ImageSource.FromStream(() => new MemoryStream(
                resizer.ResizeImage(null, 200, 200, Path.Combine(imageAssets.Directory, imageAssets.Url))));
            imageAssets.OrgImage = bytes;

            // The row is stored before Source is set; the list then gets the same object, with its
            // thumbnail attached.
            BaseController<ImageAssets, ImageAssetController>.Instance.Add(imageAssets);
            imageAssets.Source = imageSource;

            localImage.Add(imageAssets);
            Images.Add(imageAssets);
            RaisePropertyChanged("Images");
        }

        public ICommand PreviewImageCommand => _previewImageCommand ?? new Command<Guid>(img =>
        {
            // Single throws if no image, or more than one image, has this ImageId.
            ImageAssets image = Images.Single(x => x.ImageId == img);

            PreviewImage = ImageSource.FromStream(() =>
                new MemoryStream(DependencyService.Get<IGalleryViewer>()
                    .ResizeImage(null, 720, 720, Path.Combine(image.Directory, image.Url))));
        });
    }
}
