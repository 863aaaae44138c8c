/*
 * Logs 200 info and 200 error lines from parallel threads, each tagged with a fresh GUID so that
 * lines left in the shared Brilerel.log by earlier runs are ignored. It then expects exactly 400
 * matching lines, each starting with a millisecond timestamp and its level.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brilerel.Infrastructure;
using Xunit;

public class LoggingTests
{
    [Fact]
    public void EveryCallFromEveryThreadAppendsOneTimestampedLine()
    {
        string marker = Guid.NewGuid().ToString("N");
        Parallel.For(0, 200, i =>
        {
            Logging.Info(marker + " info " + i);
            Logging.Error("{0} error {1}", marker, i);
        });
        string[] lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brilerel.log"))
            .Where(l => l.Contains(marker)).ToArray();
        Assert.Equal(400, lines.Length);
        Assert.Equal(200, lines.Count(l => l.Contains(" ERROR " + marker + " error ")));
        Assert.All(lines, l => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} (INFO|ERROR) " + marker, l));
    }
}
