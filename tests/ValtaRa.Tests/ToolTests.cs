/*
 * Runs the current congress's tools against the server: pdf downloads into the personal folder,
 * the city guide's map and place panel, notes and photos. Notes and photos are checked again after
 * LogIn, on a phone whose local tables are empty. Photos make a full round trip: a JPEG written
 * with SkiaSharp is taken, synchronized, brought back on the fresh device and deleted, and a stale
 * token then blocks the sync. Helpers read the local table, the server's list and the blob store
 * separately, so each side is checked on its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using ValtaRa.Droid;
using ValtaRa.ViewModels;
using Newtonsoft.Json;
using SkiaSharp;
using Xunit;

namespace ValtaRa.Tests
{
    /// <summary>The current congress's tools: maps, public transport, city guide, notes and photos.</summary>
    public class ToolTests
    {
        /// <summary>
        /// The folder where the pdf files are expected to be saved.
        /// </summary>
        static string Personal => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>From HOME, the current congress's menu, then the section.</summary>
        static string Open(string section)
        {
            // HOME shows once signing in is through, and the list is filled off the main thread
            // once the server answers: the finger waits for each as a user would.
            Phone.Do("wait inprogress.png");
            Phone.OpenCongress();
            return Phone.Do("tap " + section);
        }

        /// <summary>Signs in on a phone whose local tables are empty, as a fresh device.</summary>
        static void LogIn(string email)
        {
            Phone.StartSignedOut();
            Phone.Do($"type Email address={email}");
            Phone.Do("type Password=secret1");
            Phone.Do("tap LOGIN");
        }

        /// <summary>The thumbnails and the preview the screen shows.</summary>
        static int Images(string screen) => screen.Split("(image stream)").Length - 1;

        /// <summary>The command, then the screen once the photo page's work (Progress) is over.</summary>
        static string Finish(string command)
        {
            var photos = (CongressPhotosViewModel)Platform.TopPage.BindingContext;
            Phone.Do(command);
            // Waits until Progress on the photo view model is false, for at most thirty seconds,
            // and only then reads the screen.
            Platform.RunUntil(null, () => !photos.Progress, TimeSpan.FromSeconds(30));
            return Phone.Do("show");
        }

        /// <summary>
        /// Local photos of this user for congress "1" only.
        /// </summary>
        static ImageAssets[] LocalPhotos(string email) => ImageAssetController.Instance.FilterForUserAndCongress(email, "1").ToArray();

        /// <summary>
        /// The server's raw JSON list of the user's photos for congress 1; an empty list reads as
        /// [].
        /// </summary>
        static string ServerPhotos(string email) => Phone.Server.GetStringAsync($"api/ImagesAsset?applicationUser_Id={email}&congress_id=1").Result;

        /// <summary>
        /// Returns the status of a GET on the blob address, authorized with the access string the
        /// server gives for the current token.
        /// </summary>
        static HttpStatusCode InAzurite(string blobUrl)
        {
            var access = new HttpRequestMessage(HttpMethod.Get, "Api/BlobAccess");
            access.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TokenController.Instance.GetToken());
            // The reply is a JSON string, and only its part from the first ? onwards is appended
            // to the blob address.
            var sas = JsonConvert.DeserializeObject<string>(Phone.Server.Send(access).Content.ReadAsStringAsync().Result);
            return Phone.Server.GetAsync(blobUrl + sas.Substring(sas.IndexOf('?'))).Result.StatusCode;
        }

        [Theory]
        [InlineData("MAPS", "VenueMap.pdf")]
        [InlineData("PUBLIC TRANSPORT", "PublicTransport.pdf")]
        public void ThePdfIsDownloadedIntoThePersonalFolderAndShown(string section, string file)
        {
            Phone.SignUp(Phone.NewEmail());
            var path = Path.Combine(Personal, file);
            // The file is deleted first, so the size check below proves a fresh download.
            File.Delete(path);

            Open(section);

            // Waiting for the path makes sure the download has finished and the pdf is shown.
            var screen = Phone.Do("wait " + path);
            // The size shown must equal the size of the file on disk.
            Assert.Contains($"(pdf {path}, {new FileInfo(path).Length} bytes)", screen);
        }

        [Fact]
        public void CityGuidePinOpensThePlaceToDialBrowseAndClose()
        {
            Phone.SignUp(Phone.NewEmail());
            Open("CITY GUIDE");
            var map = Phone.Do("wait Company Garden Cafe");
            // The map must be centred on these coordinates with this radius, and each place must
            // be pinned with its address.
            Assert.Contains("(map at -33.9155, 18.4251, radius 1609 m)", map);
            Assert.Contains("(pin Company Garden Cafe, 19 Queen Victoria Street, Cape Town)", map);

            // Tapping a pin opens a panel with the place's kind, its upper-cased name and its
            // address.
            var panel = Phone.Do("pin Harbour Grill");
            Assert.Contains("RESTAURANT", panel);
            Assert.Contains("HARBOUR GRILL", panel);
            Assert.Contains("12 Dock Road, Cape Town", panel);
            // The number reaches the dialer percent-encoded, so + becomes %2B and spaces become
            // %20.
            Assert.Contains("(the phone dials tel:%2B27%2021%20555%200101)", Phone.Do("tap +27 21 555 0101"));
            Assert.Contains("(the browser opens https://harbour-grill.example)", Phone.Do("tap https://harbour-grill.example"));
            // Tapping the name in the panel closes the panel.
            Assert.DoesNotContain("RESTAURANT", Phone.Do("tap HARBOUR GRILL"));
        }

        [Fact]
        public void NoteIsSavedOnLeavingAndShownAgainOnAFreshDevice()
        {
            var email = Phone.NewEmail();
            // Quotes and backslashes check that the note is stored and shown unchanged.
            const string note = "Ask about \"apex\" locators \\ C:\\temp";
            Phone.SignUp(email);
            Assert.Contains("[editor: ]", Open("NOTES"));

            Phone.Do("type editor=" + note);
            // Leaving through the back icon is the step that saves the note.
            Phone.Do("tap fas-arrow-alt-circle-left");

            Assert.Equal(note, NotesController.Instance.GetForUserAndCongressId(email, "1").Comment);
            Assert.Contains($"[editor: {note}]", Phone.Do("tap NOTES"));
            // The new sign-in starts with empty local tables, so the note shown after it must come
            // from the server.
            LogIn(email);
            Open("NOTES");
            Assert.Contains($"[editor: {note}]", Phone.Do("wait " + note));
        }

        [Fact]
        public void PhotoIsTakenSyncedBroughtToAFreshDeviceAndDeletedEverywhere()
        {
            var email = Phone.NewEmail();
            Phone.SignUp(email);
            Open("PHOTOS");
            Phone.Do("photo");
            // With no file given to photo, TAKE A PICTURE reports that no camera is available.
            Assert.Contains("No camera available.", Phone.Do("tap TAKE A PICTURE"));
            Phone.Do("tap OK");

            // A small solid-colour JPEG in the temp folder serves as the camera's picture.
            var jpeg = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            using (var bitmap = new SKBitmap(64, 48))
            {
                bitmap.Erase(SKColors.Orange);
                File.WriteAllBytes(jpeg, SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90).ToArray());
            }
            Phone.Do("photo " + jpeg);
            // One thumbnail after the picture is taken, and two once it is tapped, because the
            // preview is counted too.
            Assert.Equal(1, Images(Phone.Do("tap TAKE A PICTURE")));
            Assert.Equal(2, Images(Phone.Do("tap stream")));

            // After the sync, the single local row is marked uploaded, listed by the server and
            // readable in the blob store.
            Finish("tap SYNCRONIZE");
            // The blob just uploaded is known by its address, so the pull does not fetch it again.
            var taken = Assert.Single(LocalPhotos(email));
            Assert.True(taken.Uploaded);
            Assert.Contains(taken.Blob_Url, ServerPhotos(email));
            Assert.Equal(HttpStatusCode.OK, InAzurite(taken.Blob_Url));

            LogIn(email);
            Open("PHOTOS");
            Finish("tap SYNCRONIZE");
            // Two syncs run on the fresh device, and the screen after the second must show exactly
            // one image.
            Assert.Equal(1, Images(Finish("tap SYNCRONIZE")));
            var brought = Assert.Single(LocalPhotos(email));
            Assert.Equal(taken.Blob_Url, brought.Blob_Url);
            // The pulled file must exist at the row's Directory joined with its Url.
            Assert.True(File.Exists(Path.Combine(brought.Directory, brought.Url)));

            // Holding the thumbnail asks for confirmation, and Accept deletes the photo locally,
            // on the server and in the blob store.
            Assert.Contains("Do you want Delete this element?", Phone.Do("hold stream"));
            Assert.Equal(0, Images(Finish("tap Accept")));
            Assert.Empty(LocalPhotos(email));
            Assert.Equal("[]", ServerPhotos(email));
            Assert.Equal(HttpStatusCode.NotFound, InAzurite(taken.Blob_Url));

            // A token the server no longer takes: the sync stops, and the photo waits for the next.
            Phone.Do("photo " + jpeg);
            Phone.Do("tap TAKE A PICTURE");
            // The token goes stale first, and PHOTOS is then reopened and synchronized with it.
            Phone.StaleToken();
            Open("PHOTOS");
            Finish("tap SYNCRONIZE");
            // Progress must end false even though the sync stopped, and the new photo stays not
            // uploaded.
            Assert.False(((CongressPhotosViewModel)Platform.TopPage.BindingContext).Progress);
            Assert.False(Assert.Single(LocalPhotos(email)).Uploaded);
        }

        [Fact]
        public void NotesAndPhotosAreKeptPerUserAndCongress()
        {
            // Only the local controllers are used here, with no sign-in.
            Phone.StartSignedOut();
            var notes = NotesController.Instance;
            notes.AddOrUpdate(new Notes { UserId = "a", CongressId = "1", Comment = "first" });
            // A second note for the same user and congress replaces the first, so three rows
            // remain.
            notes.AddOrUpdate(new Notes { UserId = "a", CongressId = "1", Comment = "second" });
            notes.AddOrUpdate(new Notes { UserId = "a", CongressId = "2", Comment = "other congress" });
            notes.AddOrUpdate(new Notes { UserId = "b", CongressId = "1", Comment = "other user" });
            var images = ImageAssetController.Instance;
            // One image for each user and congress pair; the filter must return only "a1".
            foreach (var (user, congress) in new[] { ("a", "1"), ("a", "2"), ("b", "1") })
                images.Add(new ImageAssets { ApplicationUser_Id = user, Congress_Id = congress, Blob_Url = user + congress });

            Assert.Equal(3, notes.GetAll().Count);
            Assert.Equal("second", notes.GetForUserAndCongressId("a", "1").Comment);
            Assert.Equal("a1", Assert.Single(images.FilterForUserAndCongress("a", "1")).Blob_Url);
        }
    }
}
