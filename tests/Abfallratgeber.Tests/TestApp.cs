using System;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Services;
using Autofac;

namespace Abfallratgeber.Tests
{
    /// <summary>The app's data layer in one container, wired by properties as the app wires it.</summary>
    public sealed class TestApp : IDisposable
    {
        public IContainer Container { get; private set; }
        public RecordingAlarms Alarms { get; } = new RecordingAlarms();

        public static TestApp Start()
        {
            var app = new TestApp();
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(SyncDataService).Assembly)
                .Where(t => t.Namespace != null && (t.Namespace.StartsWith("Abfallratgeber.Repositories")
                    || t.Namespace.StartsWith("Abfallratgeber.Services") || t.Namespace.StartsWith("Abfallratgeber.Excel")))
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsNested)
                .AsSelf().AsImplementedInterfaces().PropertiesAutowired().SingleInstance();
            builder.RegisterInstance(app.Alarms).As<IAlarmNotificationService>();
            app.Container = builder.Build();
            return app;
        }

        public T Resolve<T>() => Container.Resolve<T>();
        public ISyncDataService Sync => Resolve<ISyncDataService>();

        public void Dispose() => Container.Dispose();
    }

    /// <summary>Stands where the Android alarm service will: counts the calls.</summary>
    public class RecordingAlarms : IAlarmNotificationService
    {
        public int ProcessPendingsCalls { get; private set; }
        public Task ProcessPendings() { ProcessPendingsCalls++; return Task.CompletedTask; }
        public Task ReSetActive() => Task.CompletedTask;
    }
}
