/*
 * Holds the services a cover view works with: the SPIMDb service, app settings, custom events and
 * a memory-cache id group. All four are passed in through the constructor and are read-only
 * afterwards. Callers can also switch the busy state directly.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Media;
using System.Threading.Tasks;
using Windows.Networking;

namespace WhisperUI
{
    public class CoverControlViewModel : ViewModelBase
    {
        public CoverControlViewModel(ISPIMDbService sPIMDbService, IAppSettings appSettings, ICustomEvent customEvent, IMemCacheIDGroup memCacheIDGroup)
        {
            InitCommands();
            _service = sPIMDbService;
            AppSettings = appSettings;
            CustomEvent = customEvent;
            _memCacheIDGroup = memCacheIDGroup;
        }
        /// <summary>
        /// Returns the same instance the constructor stored.
        /// </summary>
        public ISPIMDbService Service => _service;
        public IAppSettings AppSettings { get; }
        public ICustomEvent CustomEvent { get; }

        /// <summary>
        /// Unlike the MakeBusy scope used in LoadAsync, which resets itself, this leaves IsBusy as
        /// set. A caller that passes true must later pass false.
        /// </summary>
        public void SetBusy(bool busy)
        {
            IsBusy = busy;
        }

        #region Private

        private readonly ISPIMDbService _service;
        private readonly IMemCacheIDGroup _memCacheIDGroup;

        public SimpleCommand AddWatchlistCommand;

        private void InitCommands()
        {
           
        }
        #endregion

        public override async Task LoadAsync()
        {
            using (MakeBusy())
            {
                try
                {
                
                }
                catch
                {

                }
                finally
                {
                    
                }
            }
        }
    }
}
