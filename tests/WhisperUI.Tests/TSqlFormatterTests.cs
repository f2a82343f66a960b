using WhisperUI.Views;
using Xunit;

namespace WhisperUI.Tests;

public class TSqlFormatterTests
{
    [Fact]
    public void Format_PutsMajorClausesOnTheirOwnLines()
    {
        var formatter = new SimpleTSqlFormatter("    ", true, 1);
        var result = formatter.Format("select a, b from t where a = 1 order by b");
        var lines = result.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0).ToArray();
        Assert.Contains(lines, l => l.TrimStart().StartsWith("SELECT"));
        Assert.Contains(lines, l => l.TrimStart().StartsWith("FROM"));
        Assert.Contains(lines, l => l.TrimStart().StartsWith("WHERE"));
        Assert.Contains(lines, l => l.TrimStart().StartsWith("ORDER BY"));
    }
}
