/*
 * Backs a page that lists the sessions of every workshop on one congress day and lets the user
 * join or leave a session. On navigation it reads those sessions from the local SQLite store and
 * shows them. When online, it then pulls the server's sessions and the user's joins through
 * UpdateLocalStore, reconciles the local store, and rebuilds DetailsWorkShop if anything changed.
 * JoinCommand remembers the chosen session in static state, opens a popup and sends the session
 * with "LoadWorkshop". A later "LoadJoinDetail" message carrying a positive minute count runs
 * JoinDetail, which changes the server record first and the device calendar after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Common;
using Xamarin.Forms;
using ValtaRa.Views.Popup;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Helper;
using MyCompanion.Models;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Prism.Navigation;

namespace ValtaRa.ViewModels
{
    public class WorkshopDetailViewModel : BaseViewModel, INavigationAware
    {
        /// <summary>
        /// The instance currently subscribed to "LoadJoinDetail"; it is the subscriber key, so each
        /// new instance can drop the previous instance's subscription before adding its own.
        /// </summary>
        static WorkshopDetailViewModel instance;
        INavigationService _navigationService;
        /// <summary>
        /// Guard flag read and written only inside FillListAll's background refresh.
        /// </summary>
        private bool IsExecuted;
        Command UpdateItemsCommand;
        private bool isBusy;
        private string _name;
        private string _dateFormat;
        private string _minuteSelected;
        /// <summary>
        /// IDWS of the session picked in JoinCommand; AddRowData, RemoveRowData, Save and
        /// RemoveEvent all act on it.
        /// </summary>
        private int IdDetail;
        private bool _joined;
        private List<WorkShopDetail> _detailsWorkShop;
        /// <summary>
        /// Set to true by UpdateLocalStore when an existing session was updated; nothing in this
        /// class clears it.
        /// </summary>
        internal bool detailHasChange;
        /// <summary>
        /// Static, so the session chosen in JoinCommand is shared across instances and later read
        /// by AddEvent for the calendar title and times.
        /// </summary>
        static WorkShopDetail selectElement;
        /// <summary>
        /// Reminder minutes from the last "LoadJoinDetail" message; passed to the calendar and also
        /// posted to the server as "reminder" by AddRowData.
        /// </summary>
        private int timeBefore;
        public WorkshopDetailViewModel()
        {
        }

        public WorkshopDetailViewModel(INavigationService navigationService)
          : base(navigationService)
        {
          _navigationService = navigationService;
          // The command parameter is a session Id, looked up in the list currently shown.
          JoinCommand = new Command<int>(async (obj) =>
          {
              if (!CheckInternetAccess())
              {
                  ShowAlert("Information", "Internet required to use this feature", "Ok");
                  return;
              }
              selectElement = DetailsWorkShop.FirstOrDefault((c => c.Id.Equals(obj)));
              Joined = selectElement.Joined;
              IdDetail = selectElement.IDWS;
              // The popup opens to leave a joined session or to join one that is not sold out; a
              // sold-out session the user has not joined does nothing.
              if ((selectElement.Joined || !selectElement.SouldOut))
              {
                  await PopupNavigation.Instance.PushAsync(new WorkshopPopUp(), true);
                  // The session is sent after the popup has been pushed, so the popup already
                  // exists when the message goes out.
                  MessagingCenter.Send(selectElement, "LoadWorkshop");
              }
          }
          );
          BackCommand = new Command(async () =>
          {
              await _navigationService.GoBackAsync();
          }
          );
          if (instance == null)
          {
              instance = this;
          }
          // On the first construction instance is this object, so the call has nothing to remove;
          // later it removes the older instance's handler, leaving only one to run JoinDetail.
          MessagingCenter.Unsubscribe<object>(instance, "LoadJoinDetail");
          instance = this;
          MessagingCenter.Subscribe<object>(instance, "LoadJoinDetail", (obj) =>
          {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The payload is parsed from its string form, so a non-numeric payload throws
                // here; zero or a negative count skips JoinDetail.
                timeBefore = int.Parse(obj.ToString());
                if (timeBefore > 0)
                {
                    JoinDetail(timeBefore);
                }
            });
          }, null);
        }

        /// <summary>
        /// Expects a WorkShop under the "workshop" key. The loading dialog stays up until the local
        /// list is shown, because LoadDataSync passes checkLocal as true.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            var workshop = (WorkShop)parameters["workshop"];
            WorkShopParent = workshop;
            // The page title comes from the congress currently selected in CongressController, not
            // from the workshop.
            Name = BaseController<Congress, CongressController>.Instance.ItemSelected.Name;
            // Joins the day text with the date as two-digit day, abbreviated month and four-digit
            // year.
            DateFormat = $"{workshop.Day} {workshop.DateWorkshop.ToString("dd MMM yyyy")}";
            UserDialogs.Instance.ShowLoading("Waiting...");
            await LoadDataSync(workshop);
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Only sets the parent workshop; nothing is loaded until LoadData, LoadDataSync or the
        /// refresh command runs.
        /// </summary>
        public void Workshop(WorkShop workShop)
        {
            WorkShopParent = workShop;
        }

        /// <summary>
        /// Shows the loading dialog at once; each path that follows hides it, either at once when
        /// offline or after the reload on the main thread.
        /// </summary>
        public void JoinDetail(int timeBefore)
        {
            UserDialogs.Instance.ShowLoading("Wating...");
            if (!CheckInternetAccess())
            {
                UserDialogs.Instance.HideLoading();
                ShowAlert("Information", "Internet required to use this feature", "Ok");
                return;
            }
            // Joined was captured when the popup opened, so it chooses leave or join; the server
            // change comes first and the calendar change after it (for a join, only once the
            // server took it).
            Device.BeginInvokeOnMainThread(async () => 
            {
              if (Joined)
              {
                  await RemoveRowData();
                  RemoveEvent();
              }
              else if (await AddRowData())
              {
                  AddEvent(timeBefore);
              }
              // The list is reloaded after either path, so the joined state shown reflects the
              // store after the change.
              await GetDataWaiting();
              UserDialogs.Instance.HideLoading();
            });
        }

        /// <summary>
        /// Checks calendar permission, asks for it once if it is missing, and adds the event only
        /// when permission ends up granted; exceptions inside the try are caught and ignored.
        /// </summary>
        private async void AddEvent(int timeBefore)
        {
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);

            try
            {
                if (status != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Calendar });
                    if (results[Permission.Calendar] == PermissionStatus.Granted)
                    {
                        status = PermissionStatus.Granted;
                    }
                }

                if (status == PermissionStatus.Granted)
                {
                    // The callback receives the new calendar event's id and hands it to Save, so
                    // the link to the session is stored only once the platform reports the event.
                    DependencyService.Get<ICalendarEvent>().AddEvent(selectElement.GetTitle,
                        selectElement.StartTime,
                        selectElement.EndTime,
                        timeBefore,
                        (o) =>
                        {
                            Save(o);
                        },
                        string.Empty);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Stores the pair of session IDWS and calendar id string, which is what RemoveEvent later
        /// looks up by IdDetail.
        /// </summary>
        private void Save(object o)
        {
            BaseController<WorkShopEvent, CalendarEventsController>.Instance.AddEvent(
                new WorkShopEvent
                {
                    WorkShopId = IdDetail,
                    CalendarId = o.ToString()
                });
        }

        /// <summary>
        /// If no calendar link is stored for the session, nothing is removed; otherwise the device
        /// event goes first and the local link after it.
        /// </summary>
        private void RemoveEvent()
        {
            var eventW = BaseController<WorkShopEvent, CalendarEventsController>.Instance.GetEvent(IdDetail);
            if (eventW != null)
            {
                DependencyService.Get<ICalendarEvent>().RemoveEvent(eventW.CalendarId);
                BaseController<WorkShopEvent, CalendarEventsController>.Instance.DeleteEvent(eventW);
            }
        }

        private bool IsBackCommandExecuting { get; set; }

        /// <summary>
        /// Posts user, idDetail and reminder as a form; a null user name is sent as an empty
        /// string. On success the body is read as the new record's id (0 if it does not parse) and
        /// the join is saved locally. The returned success flag decides whether JoinDetail adds the
        /// calendar event.
        /// </summary>
        private async Task<bool> AddRowData()
        {
            var baseObj = new UserWorkShop()
            {
                IdDetailWorkShop = IdDetail,
                UserName = BaseController<Login, LoginController>.Instance.CurrentLogin.UserName
            };

            HttpContent content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>() { 
                    new KeyValuePair<string, string>("user", baseObj.UserName ??  ""),
                    new KeyValuePair<string, string>("idDetail", $"{baseObj.IdDetailWorkShop}"),
                    new KeyValuePair<string, string>("reminder", $"{timeBefore}") });
            // client comes from the base view model.
            using (HttpResponseMessage response = await client.PostAsync(Constantes.ServiceUserWorkShop, content))
            {
                if (response.IsSuccessStatusCode)
                {
                    var idText = await response.Content.ReadAsStringAsync();
                    int.TryParse(idText, out var idUserWS);
                    baseObj.IDWS = idUserWS;
                    baseObj.IdUser = baseObj.UserName;
                    BaseController<WorkShop, WorkShopsController>.Instance.JoinWorkShop(baseObj);
                }
                return response.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// For each local join record of the current user on this session, posts an empty form to
        /// the service URL ending in the record's IDWS. The local join is removed only when that
        /// request succeeds.
        /// </summary>
        private async Task RemoveRowData()
        {
            var IdElement = BaseController<WorkShop, WorkShopsController>.Instance.GetUserWorkShop(BaseController<Login, LoginController>.Instance.CurrentLogin.UserName, IdDetail);
            foreach (var item in IdElement)
            {
                if (IdElement != null)
                {
                    var uri = $"{Constantes.ServiceUserWorkShop}/{item.IDWS}";
                    HttpContent content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>());
                    using (HttpResponseMessage response = await client.PostAsync(uri, content))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            BaseController<WorkShop, WorkShopsController>.Instance.DisjoinWorkShop(BaseController<Login, LoginController>.Instance.CurrentLogin.UserName, 0, IdDetail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On iOS the reload is queued on the main thread; elsewhere it starts on the thread pool.
        /// In both cases the returned task finishes before GetDataWaiting does: StartNew with an
        /// async lambda yields a task that completes at the lambda's first await.
        /// </summary>
        internal async Task LoadData()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await GetDataWaiting();
                });
            }
            else
                await Task.Factory.StartNew(async () =>
                {
                    await GetDataWaiting();
                }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
        }

        /// <summary>
        /// Used on navigation: sets the parent, then loads with checkLocal true, so the page is
        /// marked busy during that load.
        /// </summary>
        internal async Task LoadDataSync(WorkShop workShop)
        {
            WorkShopParent = workShop;
            await GetDataWaiting(true);
        }


        /// <summary>
        /// Gathers the stored sessions of every workshop sharing the parent's date and congress and
        /// sorts them by start time. An IsBusy check stops a second load from starting while one is
        /// running.
        /// </summary>
        private async Task GetDataWaiting(bool checkLocal = false)
        {
            if (IsBusy)
                return;

            var workShopSQLITE = BaseController<WorkShop, WorkShopsController>.Instance.GetWorkShopsOfDay(WorkShopParent.Date, WorkShopParent.CongressId);

            List<WorkShopDetail> valuesSQLITE = new List<WorkShopDetail>();

            foreach (var ws in workShopSQLITE)
            {
                var itemsSQLITE = BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.GetWSDetails(ws.IDWS);
                if (itemsSQLITE != null && itemsSQLITE.Any())
                {
                    valuesSQLITE.AddRange(itemsSQLITE.ToList());
                }
            }

            var WorkshopDetailsSQLITE = valuesSQLITE.OrderBy(a => a.StartTime).ToList();
            // Example: with checkLocal false and three stored sessions, hasShowLocal is true and
            // IsBusy stays false, so refresh stays enabled. With checkLocal true, or with no
            // stored sessions, the page is busy until FillListAll returns.
            var hasShowLocal = !checkLocal && WorkshopDetailsSQLITE.Any();
            IsBusy = !hasShowLocal;
            // Raises CanExecuteChanged so the refresh command's enabled state follows IsBusy.
            GetLatestItemsCommand.ChangeCanExecute();
            await FillListAll(WorkshopDetailsSQLITE);
            IsBusy = false;
            GetLatestItemsCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Replaces the shown list with the stored one only when HasAnyChange finds a difference.
        /// When online, it then syncs with the server: it awaits the sync directly if nothing is
        /// stored, otherwise it starts it in the background.
        /// </summary>
        private async Task FillListAll(List<WorkShopDetail> WorkshopDetailsSQLITE)
        {
            if (HasAnyChange(WorkshopDetailsSQLITE))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DetailsWorkShop = WorkshopDetailsSQLITE;
                });
            }

            if (CheckInternetAccess())
            {
                if (!WorkshopDetailsSQLITE.Any())
                {
                    await GetDetails();
                }
                else
                {
                    await Task.Factory.StartNew(async () =>
                    {
                        if (!IsExecuted)
                        {
                            // IsExecuted is set back to false right after the refresh is queued on
                            // the main thread, not when GetDetails finishes, so it only blocks
                            // overlap within this block.
                            IsExecuted = true;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await GetDetails();
                            });
                            IsExecuted = false;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Null input counts as no change and an empty current list counts as a change. Otherwise
        /// it stops at the first stored session that is missing from the current list by IDWS or
        /// that HasChanges reports as different. Current entries absent from the input are not
        /// checked.
        /// </summary>
        private bool HasAnyChange(List<WorkShopDetail> ItemsSQLITE)
        {
            if (ItemsSQLITE == null)
            {
                return false;
            }

            if (DetailsWorkShop == null)
            {
                return true;
            }
            bool hasChange = false;

            foreach (var item in ItemsSQLITE)
            {
                var itemDetail = DetailsWorkShop.FirstOrDefault(a => a.IDWS == item.IDWS);
                if (itemDetail == null)
                {
                    hasChange = true;
                }
                else
                {
                    hasChange = WorkShopsDetailController.HasChanges(item, itemDetail);
                }

                if (hasChange)
                {
                    break;
                }
            }
            return hasChange;
        }

        /// <summary>
        /// Rebuilds and shows the list only when at least one workshop's sync changed the local
        /// store.
        /// </summary>
        private async Task GetDetails()
        {
            // A day can hold several workshops (the calendar groups them): each one is synced.
            var changed = false;
            foreach (var dayWorkShop in BaseController<WorkShop, WorkShopsController>.Instance.GetWorkShopsOfDay(WorkShopParent.Date, WorkShopParent.CongressId))
                changed = await UpdateLocalStore(dayWorkShop) || changed;
            if (changed)
            {
                // The day's workshops are read again because the syncs above may have added or
                // removed stored sessions.
                var workShop = BaseController<WorkShop, WorkShopsController>.Instance.GetWorkShopsOfDay(WorkShopParent.Date, WorkShopParent.CongressId);

                List<WorkShopDetail> values = new List<WorkShopDetail>();

                foreach (var ws in workShop)
                {
                    var items = BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.GetWSDetails(ws.IDWS);
                    if (items != null && items.Any())
                    {
                        values.AddRange(items.ToList());
                    }
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    DetailsWorkShop = values.OrderBy(a => a.StartTime).ToList();
                });
            }
        }

        /// <summary>
        /// When localWS is given it replaces WorkShopParent, so after GetDetails the parent is the
        /// last workshop of the day. The server's session Ids are collected as they are processed
        /// so that stale local sessions can be deleted at the end.
        /// </summary>
        internal async Task<bool> UpdateLocalStore(WorkShop localWS = null)
        {
            WorkShopParent = localWS ?? WorkShopParent;
            bool haschange = false;

            var IDsDetailsServer = new List<int>();
            var AllDetailsInSQLITE = BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.GetWorkShopDetails();
            var url = $"{Constantes.ServiceWorkShopDetail}/{WorkShopParent.IDWS}";
            // The URL ends in the parent workshop's IDWS, so only that workshop's sessions come
            // back.
            var valuesArray = await this.GetDataWS<WorkShopDetail>(url);

            foreach (var item in valuesArray)
            {
                IDsDetailsServer.Add(item.Id);
                //chechar si hay en sqlite
                var itemDetail = AllDetailsInSQLITE.FirstOrDefault(a => a.IDWS == item.Id);
                // Server type codes are mapped to the app's event types; Stand and Workshops both
                // become Workshops, and other codes keep their value.
                switch ((WorkShopType)item.TypeOfEvent)
                {
                    case WorkShopType.Stand:
                        item.TypeOfEvent = EventType.Workshops;
                        break;
                    case WorkShopType.Workshops:
                        item.TypeOfEvent = EventType.Workshops;
                        break;
                    case WorkShopType.PreCongress:
                        item.TypeOfEvent = EventType.PreCongress;
                        break;
                    case WorkShopType.LectureSessions:
                        item.TypeOfEvent = EventType.LectureSessions;
                        break;
                    default:
                        break;
                }

                if (itemDetail == null)
                {
                    // A new session stores its server Id as IDWS, which is the key the earlier
                    // lookup matches on.
                    item.IDWS = item.Id;
                    BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.AddWSDetail(item);
                    haschange = true;
                }
                else
                {
                    // UpdateWSDetail's result is treated as whether the stored row actually
                    // changed.
                    var update = BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.UpdateWSDetail(item, itemDetail);
                    if (update)
                    {
                        detailHasChange = true;
                    }
                    haschange = update || haschange;
                }
            }

            //JOIN O DISJOIN SERVIDOR
            var IDsServer = new List<int>();
            var CurrentLogin = BaseController<Login, LoginController>.Instance.CurrentLogin;
            var AllUserWorkshops = await BaseController<WorkShop, WorkShopsController>.Instance.GetUserWorkShops();
            // With no current login the query becomes "?id=" with an empty value.
            var userWorkShopsUrl = $"{Constantes.ServiceUserWorkShop}?id={CurrentLogin?.UserName}";
            var values = await this.GetDataWS<UserWorkShop>(userWorkShopsUrl);
            foreach (var item in values)
            {
                IDsServer.Add(item.Id);
                var userWS = AllUserWorkshops.FirstOrDefault(c => c.IdUser == BaseController<Login, LoginController>.Instance.CurrentLogin.UserName && c.IdDetailWorkShop == item.IdDetailWorkShop);
                if (userWS == null)
                {
                    item.IDWS = item.Id;
                    item.IdUser = BaseController<Login, LoginController>.Instance.CurrentLogin.UserName;
                    // A server join is saved locally only when its user name matches the current
                    // user. The change flag is raised for any server row with no local match, even
                    // when nothing was saved.
                    if (item.UserName != null && item.UserName == BaseController<Login, LoginController>.Instance.CurrentLogin.UserName)
                    {
                        BaseController<WorkShop, WorkShopsController>.Instance.JoinWorkShop(item);
                    }

                    haschange = true;
                }
            }

            // Any local join whose IDWS is not among the server's ids is removed, whichever user
            // it belongs to.
            foreach (var localUWS in AllUserWorkshops.ToList())
            {
                if (!IDsServer.Any(a => a == localUWS.IDWS))
                {
                    BaseController<WorkShop, WorkShopsController>.Instance.DisjoinWorkShop(localUWS.IdUser, 0, localUWS.IdDetailWorkShop);
                    haschange = true;
                }
            }

            // Only this workshop's stored sessions are compared, so sessions of other workshops
            // are kept even though they are not in this server response.
            foreach (var localUWSD in BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.GetWorkShopDetails().Where(a => a.IdWorkShop == WorkShopParent.IDWS))
            {
                if (!IDsDetailsServer.Any(a => a == localUWSD.IDWS))
                {
                    BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.DeleteWSDetail(localUWSD);
                    haschange = true;
                }
            }
            // True when anything was added, updated or removed locally; GetDetails rebuilds the list
            // only in that case.
            return haschange;
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Created on first access; it can run only while IsBusy is false.
        /// </summary>
        public Command GetLatestItemsCommand
        {
            get { return UpdateItemsCommand ?? (UpdateItemsCommand = new Command(ExecuteGetLatestCommand, () => { return !IsBusy; })); }
        }

        /// <summary>
        /// async void, so exceptions from the reload are not returned to the command.
        /// </summary>
        async void ExecuteGetLatestCommand()
        {
            await GetDataWaiting();
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        public string DateFormat
        {
            get { return _dateFormat; }
            set
            {
                _dateFormat = value;
                RaisePropertyChanged("DateFormat");
            }
        }
        /// <summary>
        /// Not filled or read anywhere in this class.
        /// </summary>
        public ObservableCollection<string> Minutes { get; set; }
        public string MinuteSelected
        {
            get { return _minuteSelected; }
            set
            {
                _minuteSelected = value;
                RaisePropertyChanged("MinuteSelected");
            }
        }
        public WorkShop WorkShopParent { get; set; }

        public List<WorkShopDetail> DetailsWorkShop
        {
            // Each read returns a new list sorted by start time, so changes made to that list do
            // not reach the stored field.
            get { return _detailsWorkShop?.OrderBy(c => c.StartTime).ToList(); }
            set
            {
                _detailsWorkShop = value;
                RaisePropertyChanged("DetailsWorkShop");
            }
        }

        public Command BackCommand { get; set; }
        public Command JoinCommand { get; set; }
        public bool Joined
        {
            get { return _joined; }
            set
            {
                _joined = value;
                RaisePropertyChanged("Joined");
            }
        }
        /// <summary>
        /// Shows "DISJOIN?" when the user has already joined the chosen session and "JOIN?"
        /// otherwise.
        /// </summary>
        public string DetailConfirmationQuestion { get { return $"{(Joined ? "DISJOIN" : "JOIN")}?"; } }
    }

}
