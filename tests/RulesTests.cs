using System.Linq;
using Xunit;

public class RulesTests
{
    [Fact]
    public void TeamIdsMapToGroupsOfSixAndNumbersWithinThem()
    {
        Play.Start();
        SelectManager select = SelectManager.share;
        Assert.Equal("08", select.GetTeamId(1, 2));
        Assert.Equal("23", select.GetTeamId(3, 5));
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 3, 3 }, new[] { "00", "05", "06", "11", "12", "18", "23" }.Select(select.GetGroupIdByTeamId));
        Assert.Equal(2, select.GetNumberInGroupByTeamId("14"));
        Assert.Equal(5, select.GetNumberInGroupByTeamId("23"));
    }
}
