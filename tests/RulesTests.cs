/*
 * Checks the rules the game rests on: team ids built from a group and a number, the chart's rounds
 * and the opponent each round hands to GameManager, the weighted draw of a group's winner, and the
 * clock text. Each test resets the shared scene first, and random draws are repeated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RulesTests
{
    [Fact]
    public void TeamIdsMapToGroupsOfSixAndNumbersWithinThem()
    {
        Play.Start();
        SelectManager select = SelectManager.share;
        // An id is the group times six plus the number, in two digits: group 1, number 2 gives 8,
        // so "08".
        Assert.Equal("08", select.GetTeamId(1, 2));
        Assert.Equal("23", select.GetTeamId(3, 5));
        // The group is the id divided by six, so 05 gives 0 and 06 gives 1.
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 3, 3 }, new[] { "00", "05", "06", "11", "12", "18", "23" }.Select(select.GetGroupIdByTeamId));
        Assert.Equal(2, select.GetNumberInGroupByTeamId("14"));
        Assert.Equal(5, select.GetNumberInGroupByTeamId("23"));
    }

    /// <summary>Round 1's slot k holds the winner of round 0's pair k: slots 0-2, 1-3, 4-6, 5-7.</summary>
    private static int Pair(int slot)
    {
        // Slot 6 gives 6 / 4 × 2 + 0 = 2, and slot 4 also gives 2, so those two slots meet.
        return slot / 4 * 2 + slot % 2;
    }

    /// <summary>
    /// Slots 2g and 2g+1 of round 0 hold group g's two teams. Draws are random, so each group's bracket
    /// is drawn many times.
    /// </summary>
    [Fact]
    public void ChartBracketPlacesThePlayerAndMeetsEachTeamOnce()
    {
        // These are the player's round 0 slot and its first opponent's slot for each group, so
        // group 3's team 21 sits in slot 7 and meets slot 5.
        int[] playerSlot = { 0, 2, 4, 7 }, partnerSlot = { 2, 0, 6, 5 };
        foreach (string team in new[] { "00", "08", "14", "21" })
        {
            for (int run = 0; run < 30; run++)
            {
                Play.Start();
                Play.Do("OnSelectTeamClick " + team);
                SelectManager select = SelectManager.share;
                Chart chart = Chart.share;
                int group = select.CurGroupId;
                chart.GetNextAIOnChart(group, select.CurNumber, 0);
                string[] round0 = chart.OutGame1.Select(i => i.sprite.name).ToArray();
                Assert.Equal(8, round0.Distinct().Count());
                Assert.Equal(Enumerable.Range(0, 8).Select(slot => slot / 2), round0.Select(select.GetGroupIdByTeamId));
                Assert.Equal(team, round0[playerSlot[group]]);
                Assert.Equal(round0[partnerSlot[group]], GameManager.share.AIId);
                List<string> met = new List<string> { team, GameManager.share.AIId };

                chart.GetNextAIOnChart(group, select.CurNumber, 1);
                string[] round1 = chart.OutGame2.Select(i => i.sprite.name).ToArray();
                // Each round 1 flag, mapped back through Pair from its round 0 slot, must give 0
                // to 3 in order.
                Assert.Equal(new[] { 0, 1, 2, 3 }, round1.Select(flag => Pair(Array.IndexOf(round0, flag))));
                Assert.Equal(team, round1[Pair(playerSlot[group])]);
                // XOR with 1 turns slot 0 into 1 and slot 2 into 3, the other side of the player's
                // pair.
                Assert.Equal(round1[Pair(playerSlot[group]) ^ 1], GameManager.share.AIId);
                Assert.DoesNotContain(GameManager.share.AIId, met);
                met.Add(GameManager.share.AIId);

                chart.GetNextAIOnChart(group, select.CurNumber, 2);
                string[] round2 = chart.OutGame3.Select(i => i.sprite.name).ToArray();
                // Groups 0 and 1 meet in slot 0 of round 2, and groups 2 and 3 in slot 1.
                Assert.Equal(team, round2[group / 2]);
                Assert.Equal(round2[1 - group / 2], GameManager.share.AIId);
                Assert.DoesNotContain(GameManager.share.AIId, met);
            }
        }
    }

    [Fact]
    public void ChartDrawsFollowTheTeamsRandWeights()
    {
        Play.Start();
        SelectManager select = SelectManager.share;
        int[] counts = new int[6];
        for (int draw = 0; draw < 3030; draw++)
        {
            Chart.share.groupsList[2].Clear();
            counts[select.GetNumberInGroupByTeamId(Chart.share.GetWinnerTeamIdByGroup(2))]++;
        }
        // Group 2's weights are 10, 15, 25, 20, 20, 10 of a draw from 0 to 100; 100 falls to the last team.
        int[] expected = { 300, 450, 750, 600, 600, 330 };
        for (int number = 0; number < 6; number++)
            Assert.InRange(counts[number], expected[number] - 100, expected[number] + 100);
    }

    [Fact]
    public void ClockSplitsTimeIntoMinutesAndSeconds()
    {
        Play.Match();
        Assert.Equal("1 : 29", Play.Clock);
        Play.Hold(5, 3);
        // 31 s on, the minute is used up.
        Play.Do("wait 31");
        Assert.Equal("0 : 59", Play.Clock);
        GameManager.share.ResetTime(60);
        Play.Do("wait 0.01");
        Assert.Equal("0 : 59", Play.Clock);
        GameManager.share.ResetTime(65);
        Play.Do("wait 1");
        // Seconds under ten are padded to two digits, but minutes are not.
        Assert.Equal("1 : 03", Play.Clock);
    }
}
