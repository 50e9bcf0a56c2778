/*
 * Builds the app's Autofac dependency container in two steps: RegisterCoreDependencies adds the
 * core registrations to a ContainerBuilder, then Publish builds that builder and stores the result
 * in the static Container, which other code reads to resolve services. Publish must run after all
 * registrations, because a built container does not see later builder changes, and Container stays
 * null until Publish runs. Services, repositories and file processors are shared singletons, while
 * view models get a new instance on each resolve.
 */
using Abfallratgeber.Excel;
using Abfallratgeber.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Managers;
using Abfallratgeber.Repositories;
using Abfallratgeber.Services;
using Abfallratgeber.ViewModels;
using Autofac;
using de.galmenex.service;

namespace Abfallratgeber
{
    public static class IoC
    {
        /// <summary>
        /// Null until Publish runs; calling Publish again replaces it with a new container whose
        /// singletons are separate instances.
        /// </summary>
        public static IContainer Container;

        /// <summary>
        /// Autofac allows Build only once per ContainerBuilder, so call this once, after every
        /// registration extension has run on that builder.
        /// </summary>
        public static void Publish(this ContainerBuilder builder)
        {
            Container = builder.Build();
        }

        public static void RegisterCoreDependencies(this ContainerBuilder builder)
        {
            // Registered by concrete type with Autofac's default lifetime, so each resolve creates
            // a new Executer and no interface maps to it.
            builder.RegisterType<Executer>();


            // AsImplementedInterfaces exposes each processor only through its interfaces, not its
            // concrete type, and PropertiesAutowired fills its settable public properties from the
            // container after construction. If two processors share an interface, a dependency on
            // a single instance of it gets the last registration, while an IEnumerable of it gets
            // all of them.
            builder.RegisterType<WasteAbcFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<RecyclingYardFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<ToxicWasteFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<StandardBinPickupFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<LargeBinPickupFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<AddressCodeFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<TrashbagPoSFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<DepotPoSFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<HtmlFileProcessor>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<GermanyHolidaysProvider>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();

            // Databases
            builder.RegisterType<RecyclingYardRepository>().As<IRecyclingYardRepository>().SingleInstance();
            // Repositories get constructor injection only, with no property autowiring, and
            // SingleInstance makes every consumer share one repository per container.
            builder.RegisterType<WasteAbcRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ToxicWasteCollectionRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<TrashbagPoSRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<SyncedExcelFileInfoRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<BinPickupRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<AddressCodeRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DepositContainerRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<HtmlDataRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<UserAddressRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<UserWasteTypeRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<UserReminderRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<AlarmNotificationRepository>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<UserCalendarRepository>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<DataSourceMappingProvider>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<FileDownloader>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FileService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<RemoteFileInfoProvider>().AsImplementedInterfaces().SingleInstance();
            // Services from here on use PropertiesAutowired, so property-injected dependencies are
            // set after the constructor returns and are not yet available inside it.
            builder.RegisterType<SyncDataService>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            // As restricts this service to the one named interface, so any other interface it
            // implements cannot be resolved from the container.
            builder.RegisterType<WasteTypeService>().As<IWasteTypeService>().PropertiesAutowired().SingleInstance();
            builder.RegisterType<UserAddressService>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<CalendarService>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<ReminderService>().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<GpsService>().As<IGpsService>().SingleInstance();
            builder.RegisterType<PlacesRepository>().As<IPlacesRepository>().SingleInstance();

            // A single AppStateManager per container, so any state it holds is visible to every
            // consumer.
            builder.RegisterType<AppStateManager>().AsImplementedInterfaces().SingleInstance();

            // View models are registered by concrete type with no lifetime, so each resolve yields
            // a new instance; those without PropertiesAutowired receive dependencies only through
            // their constructors.
            builder.RegisterType<OverviewPageViewModel>().PropertiesAutowired();
            builder.RegisterType<AddressDetailsViewModel>().PropertiesAutowired();
            builder.RegisterType<ClothesContainersViewModel>();
            builder.RegisterType<GlassContainersViewModel>();
            builder.RegisterType<RecyclingYardsViewModel>();
            builder.RegisterType<ToxicWastePlaceViewModel>();
            builder.RegisterType<TrashbagPoSViewModel>();
            builder.RegisterType<SplashPageViewModel>().PropertiesAutowired();
            builder.RegisterType<WebViewPageViewModel>().PropertiesAutowired();
            builder.RegisterType<SettingsPageViewModel>().PropertiesAutowired();
            builder.RegisterType<AddReminderPageViewModel>().PropertiesAutowired();
            builder.RegisterType<MainMenuViewModel>();
            builder.RegisterType<WasteCalendarViewModel>().PropertiesAutowired();
            builder.RegisterType<GlossaryListPageViewModel>().PropertiesAutowired();
            builder.RegisterType<GlossaryDetailPageViewModel>();
        }
    }
}
