/*
 * Keeps the scoreboard: two integer scores, index 0 for the player and 1 for the AI, mirrored into
 * the score texts. GameManager adds the points and reads them to decide the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager share;

    public Image[] flags;
    public Text[] teamNames;
    public Text[] scores;

    int[] scoreValues = new int[2];

    void Awake()
    {
        share = this;
    }

    /// <summary>
    /// Adds one point by default; the text is rebuilt from the stored total.
    /// </summary>
    public void AddPlayerScore(int value = 1)
    {
        scoreValues[0] += value;
        scores[0].text = scoreValues[0]+ string.Empty;
    }

    public void AddAIScore(int value = 1)
    {
        scoreValues[1] += value;
        scores[1].text = scoreValues[1] + string.Empty;
    }

    public int GetPlayerScore()
    {
        return scoreValues[0];
    }

    public int GetAIScore()
    {
        return scoreValues[1];
    }

    /// <summary>
    /// Zeroes both values and both texts; runs at each new match and from SetTeamInfo.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < 2;i++)
        {
            scores[i].text = "0";
            scoreValues[i] = 0;
        }
    }

    /// <summary>
    /// Resets both scores, reapplies the AI stats and skin and makes the team GameManager.AIId.
    /// Callers should only use i = 1 for the AI side.
    /// </summary>
    public void SetTeamInfo(int i,TeamInfo info)
    {
        flags[i].sprite = SelectManager.share.GetFlagsSpriteByTeamId(info.teamid);
        teamNames[i].text = info.teamName;
        GameManager.share.AIId = info.teamid;
        AI.share.SetAIInfo(info.WalkSpeed, info.jumpSpeed);
        AI.share.SetSkin(info.teamid);
        Reset();
    }
}
