/*
 * Drives the game scene end to end through the Play helper. Each test starts a scene or a match,
 * issues button and input commands by name, and advances simulated time with wait commands. It
 * then asserts on the singleton managers' fields and on the Engine log of music, sound and host
 * calls. Tests share static state through the share singletons, Time.timeScale and Engine.log, so
 * each begins with Play.Start or Play.Match and clears the log before checking an exact sequence.
 * Several tests check that going back to a menu replaces a singleton with a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the scene that the example builds, driven by its commands.</summary>
public class JobTests
{
    /// <summary>
    /// Reads the Text of a child of the Ready panel by transform path, such as p1/name;
    /// Transform.Find returns null for a missing path, so a wrong path ends the test with a
    /// NullReferenceException rather than a failed assertion.
    /// </summary>
    private static string Shown(string path)
    {
        return Ready.share.transform.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void TeamSelectFillsThePanelsPicksAGroupOpponentConfirmsAndGoesBack()
    {
        Play.Start();
        // Mexico is number 0 in group 2, so the opponent's number is drawn again until it differs.
        Play.Do("OnSelectTeamClick 12");
        SelectManager select = SelectManager.share;
        Assert.Equal("Mexico", select.teamName.text);
        Assert.Equal("012_idle", select.PlayerIcon.sprite.name);
        // Each bar is the stat over a fixed maximum: walk 3.3 of 15 gives 0.22 and jump 5.4 of 10
        // gives 0.54; precision 4 absorbs float rounding.
        Assert.Equal(3.3f / 15, select.speedBar.value, 4);
        Assert.Equal(5.4f / 10, select.jumpBar.value, 4);
        Assert.Equal(5.4f, Player.share.jumpSpeed, 4);
        // The selection grid holds 24 flags named by the two-digit ids 00 to 23 in order, while
        // the in-game player flag takes the chosen id 12.
        Assert.Equal(Enumerable.Range(0, 24).Select(i => i.ToString("00")), select.flags.Select(f => f.sprite.name));
        Assert.Equal("12", UIManager.share.flags[0].sprite.name);
        Assert.Equal("Mexico", Shown("p1/name"));
        string opponent = GameManager.share.AIId;
        Assert.NotEqual("12", opponent);
        Assert.Equal(2, select.GetGroupIdByTeamId(opponent));
        Assert.Equal(select.GetTeamInfoById(opponent).teamName, Shown("p2/name"));
        Assert.Equal(opponent, UIManager.share.flags[1].sprite.name);
        // AI sprites carry an extra leading zero before the id, so opponent 13 would give
        // 013_walk.
        Assert.Equal("0" + opponent + "_walk", AI.share.anima_forward[0].name);
        // The current group list leaves out the chosen team: for Mexico's group it holds 13 to 17,
        // without 12.
        Assert.Equal(new[] { "13", "14", "15", "16", "17" }, select.AllMemberInCurGroup);

        // The short wait lets the menu reload finish; afterwards SelectManager.share is a new
        // instance showing Brazil, so the earlier choice does not carry over.
        Play.Do("OnBackMainClick", "wait 0.1");
        Assert.NotSame(select, SelectManager.share);
        Assert.Equal("Brazil", SelectManager.share.teamName.text);

        Play.Do("OnSelectTeamClick 12", "OnSetTeamClick");
        // Confirming the team hides the selection panel and shows the Ready panel.
        Assert.False(SelectManager.share.gameObject.activeInHierarchy);
        Assert.True(Ready.share.gameObject.activeInHierarchy);
    }

    [Fact]
    public void DifficultySetsTheAIsSpeedJumpAndReach()
    {
        Play.Start();
        // Japan meets Mexico: walk 3.3, jump 5.4.
        foreach ((int mode, float multiple, float reach) in new[] { (0, 1f, 0.7f), (1, 1.1f, 0.5f), (2, 1.15f, 0.3f) })
        {
            Play.Do("OnSetGameModeClick " + mode, "OnSelectTeamClick 14");
            // Walk is the opponent's walk times the mode's multiple plus 1: mode 1 gives 3.3 × 1.1
            // + 1 = 4.63, and mode 2 gives 3.3 × 1.15 + 1 = 4.795.
            Assert.Equal(3.3f * multiple + 1, AI.share.waklSpeed, 4);
            // Jump is capped at 6: mode 1 gives 5.4 × 1.1 = 5.94, but mode 2's 5.4 × 1.15 = 6.21
            // is cut to 6.
            Assert.Equal(Math.Min(6, 5.4f * multiple), AI.share.jumpSpeed, 4);
            // The reach shrinks as the mode rises, from 0.7 to 0.5 to 0.3.
            Assert.Equal(reach, AI.share.dis_ball_min, 4);
        }
        // SetLevle is called by its own name; level 3 gives walk 3.5 and level 20 gives walk 5.5,
        // with jump at 6 in both.
        Play.Do("SetLevle 3");
        Assert.Equal((3.5f, 6f), (AI.share.waklSpeed, AI.share.jumpSpeed));
        Play.Do("SetLevle 20");
        Assert.Equal((5.5f, 6f), (AI.share.waklSpeed, AI.share.jumpSpeed));
    }

    [Fact]
    public void StartGamePlaysWithFreshScoresAServedBallAndMusic()
    {
        Play.Start();
        Play.Do("OnSelectTeamClick 14", "OnSetTeamClick");
        // A point is scored before StartGame so the test can see StartGame reset both scores to 0.
        UIManager.share.AddAIScore();
        Play.Do("StartGame");
        Assert.Equal(GameManager.GameState.GAME, GameManager.share.gameState);
        Assert.Equal(new[] { "0", "0" }, UIManager.share.scores.Select(s => s.text));
        Assert.True(Play.Heard("music bgm_inGame"));
        // The player's idle sprite follows the chosen team, here 014 for team 14.
        Assert.Equal("014_idle", Player.share.anima_idle[0].name);
        float x = Play.Ball.transform.position.x;
        // The served ball appears between 4.5 and 5 units from the centre, on either side.
        Assert.InRange(Math.Abs(x), 4.5f, 5);
        Play.Do("wait 0.5");
        // Half a second later it must have moved at least 0.5 units towards the centre, but not
        // inside ±3.
        Assert.InRange(Math.Abs(Play.Ball.transform.position.x), 3, Math.Abs(x) - 0.5f);
    }

    [Fact]
    public void ClockRunsToHalfTimeThenFullTimeAndTheScoreDecides()
    {
        Play.Match();
        GameManager manager = GameManager.share;
        Play.Hold(5, 3);
        Play.Do("wait 10.5");
        Assert.Equal("1 : 19", Play.Clock);

        Play.Do("wait 35");
        Assert.True(manager.halfTimeWindow.activeInHierarchy);
        // The clock stops at 0 : 45 when the half-time window opens and Time.timeScale is 0, so
        // the further 3 s wait below leaves it unchanged.
        Assert.Equal("0 : 45", Play.Clock);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Heard("host halfh(1)"));
        // The half-time window mirrors the in-game flags and scores.
        Assert.Equal(UIManager.share.flags.Select(f => f.sprite), HalfTime.share.flags.Select(f => f.sprite));
        Assert.Equal(UIManager.share.scores.Select(s => s.text), HalfTime.share.scores.Select(s => s.text));
        Play.Do("wait 3");
        Assert.Equal("0 : 45", Play.Clock);

        Play.Do("OnHalfTimeContinueClick");
        Play.Hold(5, 3);
        Assert.False(manager.halfTimeWindow.activeInHierarchy);
        Assert.Equal("0 : 43", Play.Clock);
        Play.Do("wait 44.5");
        // Full time shows its text and stops time again; no goals have been scored, so the result
        // is a draw.
        Assert.True(manager.fullTime.enabled);
        Assert.Equal("Full Time", manager.fullTime.text);
        Assert.Equal(0, Time.timeScale);
        // A draw: overtime, and a second later 30 s more.
        Play.Do("wait 2");
        Assert.True(manager.overTimeWindow.activeInHierarchy);
        Play.Do("wait 1");
        Play.Hold(5, 3);
        Assert.False(manager.overTimeWindow.activeInHierarchy);
        Assert.Equal("0 : 29", Play.Clock);

        // A player goal in overtime breaks the draw, so when the extra time runs out the win
        // window opens and the win host call is logged.
        UIManager.share.AddPlayerScore();
        Play.Do("wait 31", "wait 2.1");
        Assert.True(manager.winWindow.activeInHierarchy);
        Assert.True(Play.Heard("host winh(1)"));

        // With the score at 1 to 3, calling GameResult directly shows the game-over window, so
        // GameResult decides from the current scores.
        UIManager.share.AddAIScore(2);
        Play.Do("GameResult");
        Assert.True(manager.gameOverWindow.activeInHierarchy);
    }

    [Fact]
    public void PlayerJumpsDragsWithinBoundsHeadsAndLosesThePointOnTheFourthTouch()
    {
        Play.Match();
        Player player = Player.share;
        Play.Hold(-5, 3);
        // The player stands at (2.8, -3), on screen at (534, 96).
        Play.Do("mouse down 534 96", "wait 0.2");
        Assert.False(player.isGroud);
        Assert.True(player.transform.position.y > -2.5f);
        Play.Do("wait 1.5");
        Assert.True(player.isGroud);
        float x = player.transform.position.x;
        Play.Do("mouse drag 582 96");
        // Dragging moves the player by screen distance: the 48 pixels from 534 to 582 move it one
        // world unit.
        Assert.Equal(x + 1, player.transform.position.x, 3);
        Play.Do("mouse drag 790 96");
        // A drag to 790 would carry the player well past 4.8 and the drag to 100 well past 1, so
        // both clamp, keeping x within [1, 4.8].
        Assert.Equal(4.8f, player.transform.position.x, 3);
        Play.Do("mouse drag 100 96");
        Assert.Equal(1f, player.transform.position.x, 3);
        Play.Do("mouse up 100 96", "mouse drag 300 96");
        // After mouse up, further drags no longer move the player.
        Assert.Equal(1f, player.transform.position.x, 3);

        Play.Hold(1, 0);
        Play.Ball.useGravity = true;
        // The ball falls from (1, 0) under gravity; the loop steps at most 60 frames of 0.01 s,
        // stopping once the player's first header is counted.
        for (int frame = 0; frame < 60 && player.hitCount == 0; frame++)
            Play.Do("wait 0.01");
        // Each touch updates the player's tip: 1 in white, then 2 in yellow and 3 in red.
        Assert.Equal(("1", Color.white), (Play.Tips(player).text, Play.Tips(player).color));
        // The header sends the ball towards negative x, the AI's side, faster than 1.5.
        Assert.True(Play.Ball.velocity.x < -1.5f);
        Play.Touch(player);
        Assert.Equal(("2", Color.yellow), (Play.Tips(player).text, Play.Tips(player).color));
        Play.Touch(player);
        Assert.Equal(("3", Color.red), (Play.Tips(player).text, Play.Tips(player).color));
        Play.Touch(player);
        // A fourth touch shows Full at size 30, gives the AI the point and takes control from the
        // player; the tip clears within 0.6 s.
        Assert.Equal(("Full", 30), (Play.Tips(player).text, Play.Tips(player).fontSize));
        Assert.Equal(1, UIManager.share.GetAIScore());
        Assert.False(player.canControl);
        Play.Do("wait 0.6");
        Assert.Equal("", Play.Tips(player).text);
    }

    [Fact]
    public void AIChasesJumpsAndHeadsOnItsHalfIdlesOtherwiseAndThreeHitsGiveThePoint()
    {
        Play.Match();
        AI ai = AI.share;
        // With the ball at (-1, 1) on the AI's half, the AI approaches in the BACK state with
        // positive x velocity.
        Play.Hold(-1, 1);
        Play.Do("wait 0.1");
        Assert.Equal(AI.AIState.BACK, ai.state);
        Assert.True(ai.GetComponent<Rigidbody>().velocity.x > 0);
        Play.Do("wait 1.5");
        // The AI settles within 0.7 of the ball's x, the easy mode's reach from the difficulty
        // test: -1 ± 0.7.
        Assert.InRange(ai.transform.position.x, -1.7f, -0.3f);

        Vector3 at = ai.transform.position;
        // A ball 1.2 above and 0.1 ahead of the AI makes it jump on the next frame and head the
        // ball towards positive x within 0.2 s.
        Play.Hold(at.x + 0.1f, at.y + 1.2f);
        Play.Do("wait 0.01");
        Assert.Equal(AI.AIState.JUMP, ai.state);
        Assert.True(ai.isJump);
        Play.Do("wait 0.2");
        Assert.Equal(1, ai.hitCount);
        Assert.Equal("1", Play.Tips(ai).text);
        Assert.True(Play.Ball.velocity.x > 0);

        Play.Hold(3, 1);
        Play.Do("wait 0.01");
        // Once the ball is on the player's half at x = 3, the AI idles and its hit count resets to
        // 0.
        Assert.Equal((AI.AIState.IDLE, 0), (ai.state, ai.hitCount));

        Play.Do("wait 1.5");
        // After three touches the count is 3, and the header from the same placement as before
        // gives the player the point instead of a fourth hit.
        Play.Touch(ai);
        Play.Touch(ai);
        Play.Touch(ai);
        Assert.Equal(("3", 3), (Play.Tips(ai).text, ai.hitCount));
        at = ai.transform.position;
        Play.Hold(at.x + 0.1f, at.y + 1.2f);
        Play.Do("wait 0.01");
        Assert.Equal(1, UIManager.share.GetPlayerScore());
    }

    [Fact]
    public void BallScoresOnItsFirstLandingServesAgainAndBouncesOffTheBlock()
    {
        Play.Match();
        // A ball landing at x = -4.5 on the AI's side scores for the player and plays the goal
        // sound.
        Play.Hold(-4.5f, -3);
        Play.Ball.useGravity = true;
        Play.Do("wait 0.4");
        Assert.Equal((1, 0), (UIManager.share.GetPlayerScore(), UIManager.share.GetAIScore()));
        Assert.True(Play.Heard("sound goal"));
        Play.Do("wait 1");
        // The next serve starts beyond x = 4; after the AI scores with a landing at 4.5, the serve
        // starts beyond -4.
        Assert.True(Play.Ball.transform.position.x > 4);

        Play.Hold(4.5f, -3);
        Play.Ball.useGravity = true;
        Play.Do("wait 0.4");
        Assert.Equal((1, 1), (UIManager.share.GetPlayerScore(), UIManager.share.GetAIScore()));
        Play.Do("wait 1");
        Assert.True(Play.Ball.transform.position.x < -4);

        // Held on the player's head for 1.5 s, the ball gives the AI the point and is hidden.
        Vector3 head = Player.share.transform.position;
        Play.Hold(head.x, head.y + 0.9f);
        // With canMove false the ball stays on the head; the score is still 1 at 1.4 s and 2 at
        // 1.6 s.
        Ball.share.canMove = false;
        Play.Do("wait 1.4");
        Assert.Equal(1, UIManager.share.GetAIScore());
        Play.Do("wait 0.2");
        Assert.Equal(2, UIManager.share.GetAIScore());
        Assert.Equal(0, Ball.share.GetComponent<SpriteRenderer>().color.a);

        Play.Do("wait 1");
        Play.Hold(-0.2f, -1.5f);
        Play.Ball.useGravity = true;
        // Dropped at (-0.2, -1.5), the ball falls onto the block; across 40 frames of 0.01 s the
        // block shows block_left0 at least once, is back to block at the end, and the ball moves
        // upward at some point.
        SpriteRenderer block = GameObject.Find("Block").GetComponent<SpriteRenderer>();
        HashSet<string> seen = new HashSet<string>();
        bool rose = false;
        for (int frame = 0; frame < 40; frame++)
        {
            Play.Do("wait 0.01");
            seen.Add(block.sprite.name);
            rose |= Play.Ball.velocity.y > 0;
        }
        Assert.Contains("block_left0", seen);
        Assert.Equal("block", block.sprite.name);
        Assert.True(rose);
        // The shadow follows the ball at a local x offset of 0.1.
        Assert.Equal(Ball.share.transform.localPosition.x + 0.1f, Ball.share.mShadow.transform.localPosition.x, 4);
    }

    [Theory]
    [InlineData("03")]
    [InlineData("08")]
    [InlineData("14")]
    [InlineData("21")]
    public void GroupThenChartRoundsThenWinnerThenBackToMenu(string team)
    {
        Play.Start();
        Play.Do("OnSelectTeamClick " + team, "OnSetTeamClick", "StartGame");
        SelectManager select = SelectManager.share;
        List<string> met = new List<string>();
        // Each pass is one match won by a single player goal: passes 0 to 4 are group matches, and
        // 5 to 7 are chart rounds.
        for (int match = 0; match < 8; match++)
        {
            string opponent = GameManager.share.AIId;
            met.Add(opponent);
            Assert.Equal("0" + opponent + "_idle", AI.share.anima_idle[0].name);
            Assert.Equal(select.GetTeamInfoById(opponent).teamName, UIManager.share.teamNames[1].text);
            if (match < 5)
                Assert.Equal(select.CurGroupId, select.GetGroupIdByTeamId(opponent));
            UIManager.share.AddPlayerScore();
            Play.Do("GameResult");
            // The eighth win opens the winner window instead of the win window, so the loop stops
            // before SetNextAI.
            if (match == 7)
                break;
            Assert.True(GameManager.share.winWindow.activeInHierarchy);
            Play.Do("SetNextAI");
            // From the fifth win on, SetNextAI enables the background, and the next match is
            // started after a 0.6 s wait.
            Assert.Equal(match >= 4, GameManager.share.bg.enabled);
            if (match >= 4)
                Play.Do("wait 0.6", "StartGame");
        }
        // Five group matches, then three chart rounds against three other teams.
        Assert.Equal(5, met.Take(5).Distinct().Count());
        Assert.Equal(3, met.Skip(5).Distinct().Count());
        // The player's own team is drawn as an opponent in none of the eight matches.
        Assert.DoesNotContain(team, met);
        Assert.True(GameManager.share.winnerWindow.activeInHierarchy);
        Chart chart = Chart.share;
        Assert.Equal(team, chart.Winner.sprite.name);
        // Comparing ToString output checks that the chart is back at the origin at the precision
        // ToString prints, without an exact float comparison.
        Assert.Equal(new Vector3(0, 0, 0).ToString(), chart.transform.localPosition.ToString());
        // The first chart column lists eight distinct teams, and the player's team also appears in
        // the second and third columns.
        Assert.Equal(8, chart.OutGame1.Select(i => i.sprite.name).Distinct().Count());
        Assert.Contains(team, chart.OutGame2.Select(i => i.sprite.name));
        Assert.Contains(team, chart.OutGame3.Select(i => i.sprite.name));
        // The final's opponent was drawn after two chart wins: its stats grow by 1.2 and 1.05 (easy mode).
        TeamInfo last = select.GetTeamInfoById(met[7]);
        Assert.Equal(last.WalkSpeed * 1.2f, AI.share.waklSpeed, 4);
        Assert.Equal(System.Math.Min(6, last.jumpSpeed * 1.05f), AI.share.jumpSpeed, 4);

        // Leaving the winner window gives a new Chart instance, resets winCount to 0 and shows the
        // selection panel.
        Play.Do("OnWinnerBackClick", "wait 0.1");
        Assert.NotSame(chart, Chart.share);
        Assert.Equal(0, GameManager.share.winCount);
        Assert.True(SelectManager.share.gameObject.activeInHierarchy);
    }

    [Fact]
    public void RewardedVideoCountsDownWithoutAnAnswerAndTryAgainFollowsTheTestModeAnswer()
    {
        Play.Match();
        GameManager manager = GameManager.share;
        UIManager.share.AddAIScore();
        Play.Do("GameResult");
        Assert.True(manager.gameOverWindow.activeInHierarchy);
        Engine.log.Clear();
        // Two clicks on OnRemain log a single playVideo host call.
        Play.Do("OnRemain", "OnRemain");
        Assert.Equal(new[] { "host playVideo(1)" }, Engine.log);
        Assert.Equal("Loading Video...", GameOver.share.tips.text);
        // With no answer from the host the countdown runs, reading 4 after 5 s and 0 after 10.1 s;
        // then the lose window opens instead of try again.
        Play.Do("wait 5");
        Assert.Equal("4", GameOver.share.CDNumber.text);
        Assert.False(manager.loseWindow.activeInHierarchy);
        Play.Do("wait 5.1");
        Assert.Equal("0", GameOver.share.CDNumber.text);
        Assert.True(manager.loseWindow.activeInHierarchy);
        Assert.False(manager.tryAgainWindow.activeInHierarchy);
        Play.Do("OnQuit", "wait 0.1");
        Assert.NotSame(manager, GameManager.share);

        manager = GameManager.share;
        // With isTest set, OnRemain makes no host call and opens the try-again window within 3.1
        // s.
        manager.isTest = true;
        Engine.log.Clear();
        Play.Do("OnSelectTeamClick 14", "StartGame");
        UIManager.share.AddAIScore();
        Play.Do("GameResult", "OnRemain", "wait 3.1");
        Assert.False(Play.Heard("host playVideo(1)"));
        Assert.True(manager.tryAgainWindow.activeInHierarchy);
        Assert.False(manager.gameOverWindow.activeInHierarchy);
        // Try again closes the window, resumes play and clears the AI's goal.
        Play.Do("OnTryAgainClick");
        Assert.False(manager.tryAgainWindow.activeInHierarchy);
        Assert.Equal(GameManager.GameState.GAME, manager.gameState);
        Assert.Equal(0, UIManager.share.GetAIScore());
        // The video is used: the next loss goes straight to the lose window.
        UIManager.share.AddAIScore();
        Play.Do("GameResult");
        Assert.True(manager.loseWindow.activeInHierarchy);
        Assert.False(manager.gameOverWindow.activeInHierarchy);
    }

    [Fact]
    public void PauseMusicMenuMoreAndExit()
    {
        Play.Start();
        Assert.True(Play.Heard("host starth(1)"));
        Play.Do("OnSelectTeamClick 14", "StartGame", "OnPauseClick");
        GameManager manager = GameManager.share;
        Assert.True(manager.pauseWindow.activeInHierarchy);
        Assert.True(Play.Heard("host pasueh(1)"));
        string clock = Play.Clock;
        Vector3 ball = Play.Ball.transform.position;
        // While paused, 2 s of waiting changes neither the clock nor the ball's printed position.
        Play.Do("wait 2");
        Assert.Equal(clock, Play.Clock);
        Assert.Equal(ball.ToString(), Play.Ball.transform.position.ToString());
        Play.Do("OnResumeClick");
        Assert.False(manager.pauseWindow.activeInHierarchy);
        Assert.Equal(1, Time.timeScale);

        Engine.log.Clear();
        Play.Do("OnMusicClick");
        Assert.Equal("music_off", manager.btn_music.sprite.name);
        Assert.Equal(new[] { "music stopped" }, Engine.log);
        // With music off, the goal below adds no sound entry to the log, so muting silences sound
        // effects as well.
        Play.Hold(-4.5f, -3);
        Play.Ball.useGravity = true;
        Play.Do("wait 0.4");
        Assert.Equal(1, UIManager.share.GetPlayerScore());
        Assert.Equal(new[] { "music stopped" }, Engine.log);
        Play.Do("OnMusicClick", "OnMoreGameClick", "OnExitClick");
        // Turning music back on restarts the in-game track, and each button logs its click sound
        // after its own action: after the music, the more call and the exit call.
        Assert.Equal(new[] { "music stopped", "music bgm_inGame", "sound btn", "host moreh(1)", "sound btn", "host exith(1)", "sound btn" }, Engine.log);

        // Going to the menu from pause gives a new GameManager, restores timeScale to 1 and starts
        // the menu music.
        Play.Do("OnPauseClick", "OnMenuClick", "wait 0.1");
        Assert.NotSame(manager, GameManager.share);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Heard("music bgm_menu"));
    }
}
