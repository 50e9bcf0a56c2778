using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Abfallratgeber.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class AppTests : IClassFixture<DataServerFixture>
    {
        [Fact]
        public async Task SplashShowsATipSyncsPrunesAndOpensTheOverviewAfterFourSeconds()
        {
            TestHome.Use();
            using var app = TestApp.Start();
            await app.Sync.ProcessAsync();
            await app.AlarmItems.AddAsync(new AlarmNotificationItem { NotificationDate = DateTime.Now.AddDays(-1), Status = AlarmNotificationStatus.Active });

            var clock = Stopwatch.StartNew();
            Ui.Load(() => new App());
            var splash = Assert.IsType<SplashPage>(Ui.Current);
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage, 30));

            Assert.True(clock.ElapsedMilliseconds >= 4000);
            var tip = (SplashPageViewModel)splash.BindingContext;
            Assert.True(tip.HasDataToShowDuringLoading);
            Assert.EndsWith("...", tip.LoadingTextTitle);
            Assert.IsType<MainMenuPage>(Application.Current.MainPage);
            Assert.Empty(await app.AlarmItems.GetAllAsync());
        }
    }
}
