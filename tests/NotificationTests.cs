/*
 * Checks how pinning outcomes become notifications: pins through EvleTixPinningApiWrapper against
 * a small cache setting, the message that reaches Presenter last, and the time-based
 * SuppressTimePolicy.
 */
using System.Threading;
using EvleTix.Notifications;
using EvleTix.Notifications.Policies;
using Intel.Calnotor.Pinning;
using Intel.Calnotor.Pinning.ShellExt;
using Xunit;

namespace EvleTix.Tests
{
    public class NotificationTests : ShellTestBase
    {
        [Fact]
        public void CacheFillIsNotifiedAndOnlyAFullCacheFailsThePin()
        {
            System.Environment.SetEnvironmentVariable("CALNOTOR_CACHE_BYTES", "1000");
            var pinningApi = new EvleTixPinningApiWrapper(loggingEnabled: false, listManager: new ItemsListManager());
            string tooBig = MakeFile("too-big.bin", 1001);
            string nearlyFull = MakeFile("nearly-full.bin", 950);

            // 1001 bytes exceed the 1000-byte capacity, so the service throws InsufficientMemory
            // and pins nothing; the wrapper reports failure with the 100% message.
            pinningApi.PinFilesDirectories(new[] { tooBig });
            Assert.False(pinningApi.LastActionSucceeded);
            Assert.Equal("Cache full in 100%", Presenter.Shown[Presenter.Shown.Count - 1].Message);

            // 950/1000 = 0.95 passes 0.9: the service keeps the pin, then throws
            // Cache90PercentErorr, which the wrapper treats as success with the 90% message.
            pinningApi.PinFilesDirectories(new[] { nearlyFull });
            Assert.True(pinningApi.LastActionSucceeded);
            Assert.Equal("Cache full in 90%", Presenter.Shown[Presenter.Shown.Count - 1].Message);
            // Shows the failed pin left nothing behind while the warned one stayed.
            var states = Service.GetFilesDirectoriesStatus(new[] { tooBig, nearlyFull });
            Assert.Equal(PinState.PinStateUnpinned, states[0].PinState);
            Assert.Equal(PinState.PinStatePinned, states[1].PinState);
        }

        [Fact]
        public void OtherPinErrorsFailThePinAndAreNotified()
        {
            var pinningApi = new EvleTixPinningApiWrapper(loggingEnabled: true, listManager: new ItemsListManager());

            // Deleted between the right-click and the click: the service cannot pin it.
            pinningApi.PinFilesDirectories(new[] { Dir + "/deleted.txt" });

            Assert.False(pinningApi.LastActionSucceeded);
            // A missing path makes the service throw InternalError, which surfaces as this generic
            // message.
            Assert.Equal("Pinninge error", Presenter.Shown[Presenter.Shown.Count - 1].Message);
        }

        [Fact]
        public void SuppressTimePolicyShowsOnePerLevelAndIntervalButImmediatelyLevelsAlways()
        {
            var policy = new SuppressTimePolicy();
            var info = new Notification { Level = NotificationLevel.Info };
            var error = new Notification { Level = NotificationLevel.Error };

            Assert.True(policy.ShouldShow(info));
            Assert.False(policy.ShouldShow(info));
            Assert.True(policy.ShouldShow(error));
            Assert.False(policy.ShouldShow(error));
            // Just over a second, after which a repeated Error level is shown again.
            Thread.Sleep(1100);
            Assert.True(policy.ShouldShow(error));
            // Immediately levels pass twice in a row without any wait.
            foreach (var level in new[] { NotificationLevel.WarningImmediately, NotificationLevel.ErrorImmediately })
            {
                Assert.True(policy.ShouldShow(new Notification { Level = level }));
                Assert.True(policy.ShouldShow(new Notification { Level = level }));
            }
        }
    }
}
