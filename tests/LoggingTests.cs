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
        string file = Logging.LogFile;
        Logging.LogFile = Path.GetTempFileName();
        try
        {
            Parallel.For(0, 200, i =>
            {
                Logging.Info("info " + i);
                Logging.Error("error {0} {1}", i, "x");
            });
            string[] lines = File.ReadAllLines(Logging.LogFile);
            Assert.Equal(400, lines.Length);
            Assert.Equal(200, lines.Count(l => l.Contains(" ERROR error ") && l.EndsWith(" x")));
            Assert.All(lines, l => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} (INFO|ERROR) ", l));
        }
        finally
        {
            File.Delete(Logging.LogFile);
            Logging.LogFile = file;
        }
    }
}
