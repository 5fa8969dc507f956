using Business.Services;
using Core;
using System;

namespace Business.Services
{
    /// <summary>
    /// This factory class should be used to obtain instances of services that should have a
    /// single shared connection for a single user session.
    /// </summary>
    public sealed class ServiceManager
    {
        public static ServiceManager Instance { get { return _lazy.Value; } }

        /// <summary>
        /// Thread-safe lazy creation; the settings service below is not, so the manager expects a
        /// single user session.
        /// </summary>
        private static readonly Lazy<ServiceManager> _lazy
            = new Lazy<ServiceManager>(() => new ServiceManager(), true);

        /// <summary>
        /// Created on first use so nothing opens before a database filename is set.
        /// </summary>
        private Lazy<CustomSettingsService> _customSettingsService = 
            new Lazy<CustomSettingsService>(() => new CustomSettingsService(), false);

        private ServiceManager()
        {
        }

        public CustomSettingsService SharedCustomSettingsService
        {
            get
            {
                // There are two possible values for an empty TemporaryDatabaseFilename.  If we're on the login screen, the
                // TemporaryDatabaseFilename will have never been populated; however, if we've exited the database, it will
                // be an empty string.
                if (String.IsNullOrEmpty(GlobalSettings.TemporaryDatabaseFilename))
                {
                    // Callers must handle null while no working database is open.
                    return null;
                }
                else
                {
                    // If the filename of the service doesn't match the filename of the settings, close down the old connection
                    // and open a new one for the new filename (and its corresponding settings).
                    if (_customSettingsService.Value.DatabaseFilename != GlobalSettings.TemporaryDatabaseFilename)
                    {
                        // The _customsettings service will be disposed by the garbage collector here.
                        _customSettingsService = new Lazy<CustomSettingsService>(() => new CustomSettingsService(), false);
                    }

                    // The same instance is returned until the working database filename changes or
                    // connections are closed.
                    return _customSettingsService.Value;
                }
            }
        }

        public void CloseDatabaseConnections()
        {
            // The _customSettingsService will be disposed of by the garbage collector
            _customSettingsService = new Lazy<CustomSettingsService>(() => new CustomSettingsService(), false);
        }
    }
}
