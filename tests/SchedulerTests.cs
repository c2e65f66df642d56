/*
 * Checks that a subscribed method runs once when subscribed and stays idle while its interval
 * reads zero. It then runs every interval once the interval is positive, and stops after the
 * scheduler is disposed.
 */
using DRAVETIA.Helper;
using Xunit;

namespace DRAVETIA.Tests;

[Collection("sdk")]
public class SchedulerTests
{
    [Fact]
    public void RunsAMethodEachIntervalWhileItIsAboveZero()
    {
        var scheduler = new Scheduler();
        int calls = 0;
        int interval = 0;
        scheduler.SuscribeMethodToScheduler(new ScheduleMethod { method = () => calls++, refToSchedulesSeconds = new Ref<int>(() => interval, null) }, 0);
        Assert.Equal(1, calls);

        Sdk.RunUntil(() => false, 1.5);
        Assert.Equal(1, calls);

        // The Ref getter reads this local, so the new interval takes effect without subscribing
        // again.
        interval = 1;
        Assert.True(Sdk.RunUntil(() => calls == 3, 5));

        scheduler.Dispose();
        Sdk.RunUntil(() => false, 1.5);
        Assert.Equal(3, calls);
    }
}
