/*
 * Shows the workshops of the selected congress as one calendar entry per day. The constructor
 * copies the congress name and date format and runs RefreshCommand. That shows a loading dialog,
 * syncs the local workshops and their sessions with the web service in UpdateLocalStore, then
 * reads the store and folds workshops of the same day into one entry. Picking an entry opens the
 * workshop detail page.
 */
using Acr.UserDialogs;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Helper;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
namespace ValtaRa.ViewModels
{
    public class WorkshopCalendarViewModel : BaseViewModel
    {
        INavigationService _navigationService;
        private string _name;
        private string _dateFormat;
        private WorkShop _workShopSelected;
        private List<WorkShop> _workShops;
        /// <summary>
        /// Backing value for IsBusy, set while LoadLocalData runs.
        /// </summary>
        bool isBusy { get; set; }
        public WorkshopCalendarViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // The constructor needs a selected congress, since its name and date format are read
            // without a null check.
            Name = CongressController.Instance.ItemSelected.Name;
            DateFormat = CongressController.Instance.ItemSelected.DateFormat;


            Back = new Command(async() =>
            {


                await _navigationService.GoBackAsync();
            });

            RefreshCommand = new Command(async()=> {
                await LoadLocalData();
            });
            // Runs at once; the command starts the async load and returns before it ends.
            RefreshCommand.Execute(null);


        }
        private async Task LoadLocalData()
        {
            UserDialogs.Instance.ShowLoading("Waiting...");
            // The loading dialog and the busy flag are cleared even when the sync throws.
            try
            {
                IsBusy = true;
                await UpdateLocalStore();

                WorkShops = await WorkShopsController.Instance.GetWorkShops();
                if (WorkShops != null && WorkShops.Count() > 0)
                {
                    // Workshops with equal Month, Date and MonthYear share a calendar day. Each
                    // member gets the day's total EventCount as Count, and SouldOut only when all
                    // are sold out; then only the first member is kept. Example: two workshops on
                    // one day with EventCount 2 and 3, one sold out and one not, give one entry
                    // with Count 5 and SouldOut false.
                    var WorkShopList = WorkShops.GroupBy(c => new { c.Month, c.Date, c.MonthYear }).ToList();

               
                    foreach (var item in WorkShopList)
                    {
                        foreach (var wsCount in item)
                        {
                            wsCount.Count = item.Sum(c => c.EventCount);
                            wsCount.SouldOut = item.All(c => c.SouldOut);
                        }

                    }
                    WorkShops = WorkShopList.Select(c => c.FirstOrDefault()).ToList();

                }
            }
            finally
            {
                IsBusy = false;
                UserDialogs.Instance.HideLoading();
            }

        }

        /// <summary>
        /// Syncs workshops of the selected congress with the server and refreshes each one's
        /// sessions. The result always reports a change when at least one workshop exists locally.
        /// </summary>
        private async Task<bool> UpdateLocalStore()
        {
            // Without a selected congress nothing is synced or deleted.
            if (CongressController.Instance.ItemSelected == null)
                return false;

            bool haschange = false;
            List<WorkShop> IDsServer = new List<WorkShop>();
            string service = string.Format("{0}?idCongress={1}",Constantes.ServiceWorkShop, CongressController.Instance.ItemSelected.IdWS);
            List<WorkShop> TaskWorkShopWS = await GetDataWS<WorkShop>(service);
            // One detail view model is reused for every workshop, and Workshop(itemWS) is set on
            // it before each session update.
            WorkshopDetailViewModel workshopDetailViewModel = new WorkshopDetailViewModel();
            foreach (WorkShop itemWS in TaskWorkShopWS)
            {
                var itemLocal = WorkShopsController.Instance.GetWorkShop(itemWS.Id);
                {
                    itemWS.IDWS = itemWS.Id;
                    // Congress is read without a null check, so each server workshop must carry
                    // its congress.
                    itemWS.CongressId = itemWS.Congress.Id;
                    IDsServer.Add(itemWS);
                if (itemLocal == null)
                {
                    WorkShopsController.Instance.AddWorkShop(itemWS);
                    // Re-reads after insert so the session update below gets the stored row.
                    itemLocal = WorkShopsController.Instance.GetWorkShop(itemWS.IDWS);
                    haschange = true;
                }
                else
                {
                    bool update = WorkShopsController.Instance.UpdateWorkShop(itemWS, itemLocal);
                    haschange = update || haschange;
                }
                // Sessions are refreshed for every stored workshop that the server sends, changed
                // or not.
                if (itemLocal != null)
                {
                    //Download the sessions if those were updated
                    workshopDetailViewModel.Workshop(itemWS);
                    await workshopDetailViewModel.UpdateLocalStore(itemLocal);

                    haschange = true;
                }
                }
            }

            //Verificar si quedaron registros que antes estan en el server y ahora no
            foreach (WorkShop localWS in (await WorkShopsController.Instance.GetWorkShops()).ToList())
            {
                // A local workshop is kept only when the server sent its IDWS and some server
                // workshop belongs to the selected congress; any other is deleted. Example: the
                // server sends 10 and 11 and local holds 10 and 12, so 12 is deleted. An empty
                // server reply deletes every workshop that GetWorkShops returns.
                if(IDsServer.Any(a => a.IDWS == localWS.IDWS))
                { 
                    if (CongressController.Instance.ItemSelected == null)
                        continue;
                    if (IDsServer.Any(c => c.Congress.Id == CongressController.Instance.ItemSelected.IdWS))
                        continue;
                }
                

                WorkShopsController.Instance.DeleteWS(localWS);
                
                haschange = true;
            }
            return haschange;
        }
        
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string DateFormat
        {
            get
            {
                return _dateFormat;
            }
            set
            {
                _dateFormat = value;
                RaisePropertyChanged(nameof(DateFormat));
            }
        }

        public WorkShop WorkShopSelected
        {
            get
            {
                return _workShopSelected;
            }
            set
            {
                // Null is ignored, so clearing the selection keeps the last workshop and opens
                // nothing. A non-null value opens WorkshopDetail with it under the key "workshop",
                // without waiting for the navigation.
                if (value != null)
                {
                    _workShopSelected = value;
                    _navigationService.NavigateAsync("WorkshopDetail",new NavigationParameters() { { "workshop", _workShopSelected } });
                    RaisePropertyChanged(nameof(WorkShopSelected));
                }
            }
        }

        public List<WorkShop> WorkShops
        {
            get
            {
                return _workShops;
            }
            set
            {
                _workShops = value;
                RaisePropertyChanged(nameof(WorkShops));
            }
        }
        public Command RefreshCommand { get; set; }
        public Command Back { get; set; }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
    }
}
