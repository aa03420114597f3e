/*
 * Runs the knockout bracket shown between matches: eight first-round flag slots, four second-round
 * slots, two final slots and a winner image. GetNextAIOnChart gets the player's group, their team
 * number and the stage reached. It reveals that stage, fills flags from weighted random draws or
 * from the previous stage, and puts the player's flag in their group's place. It then sends the
 * next opponent to Ready and UIManager and raises GameManager.winCount. groupsList records each
 * group's drawn numbers, and a draw matching one is replaced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Chart : MonoBehaviour {

    public static Chart share;

    #region OutGame

    /// <summary>
    /// OutGame1 needs eight slots. When OutGame2 is filled they pair as 0/2, 1/3, 4/6 and 5/7, each
    /// pair feeding one of OutGame2's four places. OutGame3 holds the two finalists.
    /// </summary>
    public Image[] OutGame1;

    public Image[] OutGame2;

    public Image[] OutGame3;

    #endregion 

    #region Winner

    public Image Winner;

    #endregion

    private void Awake()
    {
        share = this;
    }

    /// <summary>
    /// Hides every stage; index 3 matches no stage and does nothing. groupsList's lists are created
    /// here, so GetNextAIOnChart and GetWinnerTeamIdByGroup must not run before Start.
    /// </summary>
    void Start() {

        for (int i = 0; i < 4; i++)
        {
            SetOutGame(i, false);
        }

        for (int i = 0; i < groupsList.Length; i++)
        {
            groupsList[i] = new List<int>(2);
        }
    }

    /// <summary>
    /// One list per group of team numbers (0 to 5) already placed, indexed by group ID.
    /// </summary>
    public List<int>[] groupsList=new List<int>[4];

    /// <summary>
    /// outNumber 0, 1 and 2 select OutGame1, OutGame2 and OutGame3; other values do nothing.
    /// </summary>
    public void SetOutGame(int outNumber,bool a)
    {
        if (outNumber == 0)
        {
            for (int i = 0; i < OutGame1.Length; i++)
            {
                OutGame1[i].gameObject.SetActive(a);
            }
        }
        else if (outNumber == 1)
        {
            for (int i = 0; i < OutGame2.Length; i++)
            {
                OutGame2[i].gameObject.SetActive(a);
            }
        }
        else if (outNumber == 2)
        {
            for (int i = 0; i < OutGame3.Length; i++)
            {
                OutGame3[i].gameObject.SetActive(a);
            }
        }
        else { }
    }

    /// <summary>
    /// outNumber is the stage to show: 0 first round, 1 second round, 2 final, 3 winner. groupId is
    /// the player's group, and number is their team's number within it.
    /// </summary>
    public void GetNextAIOnChart(int groupId,int number,int outNumber)
    {
        SetOutGame(outNumber, true);

        switch (outNumber)
        {
            case 0:

                TeamInfo info=new TeamInfo();
                string id=string.Empty;
                // Recording the player's own number first steers their group's random draws away
                // from it.
                groupsList[groupId].Add(number);
                switch (groupId)
                {
                    case 0:

                        // The player takes their group's slot in the bracket: group 0 slot 0, 1
                        // slot 2, 2 slot 4, 3 slot 7. The other slots draw from the remaining
                        // groups.
                        OutGame1[0].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);

                        OutGame1[1].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(0));
                        OutGame1[2].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(1));
                        OutGame1[3].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(1));
                        OutGame1[4].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(2));
                        OutGame1[5].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(2));
                        OutGame1[6].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(3));
                        OutGame1[7].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(3));

                        // groupsList[1] was empty before slot 2's draw, so its first entry is that
                        // team, which becomes the next opponent.
                        id=SelectManager.share.GetTeamId(1, groupsList[1][0]);
                        info = SelectManager.share.GetTeamInfoById(id);
                        Ready.share.SetTeamInfo(1,info);
                        UIManager.share.SetTeamInfo(1,info);

                        break;
                    case 1:

                        OutGame1[0].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(0));
                        OutGame1[1].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(0));
                        OutGame1[2].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);
                        OutGame1[3].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(1));
                        OutGame1[4].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(2));
                        OutGame1[5].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(2));
                        OutGame1[6].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(3));
                        OutGame1[7].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(3));

                        // groupsList[0] starts empty here, so its first entry is the team drawn
                        // for slot 0.
                        id = SelectManager.share.GetTeamId(0, groupsList[0][0]);
                        info = SelectManager.share.GetTeamInfoById(id);
                        Ready.share.SetTeamInfo(1, info);
                        UIManager.share.SetTeamInfo(1, info);

                        break;
                    case 2:

                        OutGame1[0].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(0));
                        OutGame1[1].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(0));
                        OutGame1[2].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(1));
                        OutGame1[3].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(1));
                        OutGame1[4].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);
                        OutGame1[5].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(2));
                        OutGame1[6].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(3));
                        OutGame1[7].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(3));

                        // groupsList[3] was empty before slot 6's draw, so index 0 is that team.
                        id = SelectManager.share.GetTeamId(3, groupsList[3][0]);
                        info = SelectManager.share.GetTeamInfoById(id);
                        Ready.share.SetTeamInfo(1, info);
                        UIManager.share.SetTeamInfo(1, info);

                        break;
                    case 3:

                        OutGame1[0].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(0));
                        OutGame1[1].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(0));
                        OutGame1[2].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(1));
                        OutGame1[3].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(1));
                        OutGame1[4].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(2));
                        OutGame1[5].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(2));
                        OutGame1[6].sprite = SelectManager.share.GetFlagsSpriteByTeamId(GetWinnerTeamIdByGroup(3));
                        OutGame1[7].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);

                        // groupsList[2] was empty before slots 4 and 5 were drawn, so index 1 is
                        // slot 5's team.
                        id = SelectManager.share.GetTeamId(2, groupsList[2][1]);
                        info = SelectManager.share.GetTeamInfoById(id);
                        Ready.share.SetTeamInfo(1, info);
                        UIManager.share.SetTeamInfo(1, info);

                        break;
                    default:
                        break;
                }

                // Stages 0 to 2 each add one to GameManager.winCount, which AI.SetInfoByMode reads
                // to toughen the AI from two wins on.
                GameManager.share.winCount++;
                break;
            case 1:

                string id1= string.Empty;

                // Index of the OutGame1 slot holding the next opponent; the opponent's team ID is
                // read back from that slot's flag sprite.
                int slot = 0;
                                
                switch(groupId)
                {
                    case 0:

                        OutGame2[0].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);

                        // Random.Range(0, 2) yields 0 or 1, so each pick is a coin flip between
                        // the two slots feeding a place.
                        if (Random.Range(0, 2) == 1)
                        {
                            slot = 1;
                        }
                        else
                        {
                            slot = 3;
                        }

                        // The player at OutGame2[0] meets the team taken from slot 1 or 3, which
                        // goes to OutGame2[1].
                        OutGame2[1].sprite = OutGame1[slot].sprite;
                        id1 = SelectManager.share.GetTeamIdByFlag(OutGame1[slot].sprite);
                        SetNextAITeamInfo(SelectManager.share.GetTeamInfoById(id1));

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[2].sprite = OutGame1[4].sprite;
                        }
                        else
                        {
                            OutGame2[2].sprite = OutGame1[6].sprite;  
                        }

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[3].sprite = OutGame1[7].sprite;
                        }
                        else
                        {
                            OutGame2[3].sprite = OutGame1[5].sprite;
                        }

                        break;
                    case 1:

                        OutGame2[0].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[1].sprite = OutGame1[1].sprite;
                            slot = 1;
                        }
                        else
                        {
                            OutGame2[1].sprite = OutGame1[3].sprite;
                            slot = 3;
                        }
                        id1 = SelectManager.share.GetTeamIdByFlag(OutGame1[slot].sprite);
                        SetNextAITeamInfo(SelectManager.share.GetTeamInfoById(id1));

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[2].sprite = OutGame1[4].sprite;
                        }
                        else
                        {
                            OutGame2[2].sprite = OutGame1[6].sprite; 
                        }

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[3].sprite = OutGame1[5].sprite;
                        }
                        else
                        {
                            OutGame2[3].sprite = OutGame1[7].sprite;
                        }

                        break;
                    case 2:

                        // Players from groups 2 and 3 sit at OutGame2[2] or [3] and meet the team
                        // from the other place in that half: slots 5/7 or 4/6.
                        OutGame2[2].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[0].sprite = OutGame1[0].sprite;
                        }
                        else
                        {
                            OutGame2[0].sprite = OutGame1[2].sprite;
                        }

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[1].sprite = OutGame1[1].sprite;
                        }
                        else
                        {
                            OutGame2[1].sprite = OutGame1[3].sprite;
                        }

                        if (Random.Range(0, 2) == 1)
                        {
                            slot = 5;
                            OutGame2[3].sprite = OutGame1[5].sprite;
                        }
                        else
                        {
                            slot = 7;
                            OutGame2[3].sprite = OutGame1[7].sprite;
                        }
                        id1 = SelectManager.share.GetTeamIdByFlag(OutGame1[slot].sprite);
                        SetNextAITeamInfo(SelectManager.share.GetTeamInfoById(id1));

                        break;
                    case 3:

                        OutGame2[3].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[0].sprite = OutGame1[0].sprite;
                        }
                        else
                        {
                            OutGame2[0].sprite = OutGame1[2].sprite;
                        }

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[1].sprite = OutGame1[1].sprite;
                        }
                        else
                        {
                            OutGame2[1].sprite = OutGame1[3].sprite;
                        }

                        if (Random.Range(0, 2) == 1)
                        {
                            OutGame2[2].sprite = OutGame1[4].sprite;
                            slot = 4;
                        }
                        else
                        {
                            OutGame2[2].sprite = OutGame1[6].sprite;
                            slot = 6;
                        }
                        id1 = SelectManager.share.GetTeamIdByFlag(OutGame1[slot].sprite);
                        SetNextAITeamInfo(SelectManager.share.GetTeamInfoById(id1));

                        break;
                    default:
                        break;
                }

                GameManager.share.winCount++;


                break;
            case 2:

                string id2 = string.Empty;

                // Groups 0 and 1 take the first final slot and meet OutGame2[2] or [3], drawn by
                // Range(2, 4). Groups 2 and 3 take the second slot and meet OutGame2[0] or [1].
                if (groupId == 0 || groupId == 1)
                {
                    OutGame3[0].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);
                    OutGame3[1].sprite = OutGame2[Random.Range(2, 4)].sprite;

                    // GetTeamIdByFlag maps the chosen flag sprite back to a team ID, so the shown
                    // flag and the opponent match.
                    id2 = SelectManager.share.GetTeamIdByFlag(OutGame3[1].sprite);
                    SetNextAITeamInfo(SelectManager.share.GetTeamInfoById(id2));
                }
                else
                {
                    OutGame3[1].sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);
                    OutGame3[0].sprite = OutGame2[Random.Range(0, 2)].sprite;

                    id2 = SelectManager.share.GetTeamIdByFlag(OutGame3[0].sprite);
                    SetNextAITeamInfo(SelectManager.share.GetTeamInfoById(id2));
                }

                GameManager.share.winCount++;
                break;
            case 3:
                // Stage 3 only shows the player's flag as winner; winCount is not raised here.
                Winner.sprite = SelectManager.share.GetFlagsSpriteByTeamId(SelectManager.share.CurTeamId);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Sends the opponent to both the ready screen and the in-game UI at index 1.
    /// </summary>
    private void SetNextAITeamInfo(TeamInfo info)
    {
        Ready.share.SetTeamInfo(1, info);
        UIManager.share.SetTeamInfo(1, info);
    }


    /// <summary>
    /// 获取赢者队ID（根据组号，随机中组内一个队）
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public string GetWinnerTeamIdByGroup(int groupId)
    {
        // Draws a weighted team number and swaps it if already recorded. It records the number
        // while the group holds fewer than two, then maps group and number to a team ID. A later
        // draw still returns an ID but is not recorded.
        string id = string.Empty;

        int number = RandTeam(groupId);// 获取组内6个队伍中的一个
        // A number names a team only within its group, so the draw is checked against its own group.
        if (groupsList[groupId].Contains(number))
        {
            number = RandTeamAgain(number);
        }
        if (groupsList[groupId].Count < 2)
        {
            groupsList[groupId].Add(number);
        }

        // 根据组内队伍号，确定球队ID
        id = SelectManager.share.GetTeamId(groupId, number);

        // Builds a log line of the group's recorded numbers, e.g. 0组:31 when 3 and 1 are stored.
        string s = string.Empty;
        for (int j = 0; j < groupsList[groupId].Count; j++)
        {
            s += groupsList[groupId][j] + string.Empty;
        }
        print(groupId + "组:" + s);

        return id;
    }

    /// <summary>
    /// 若当前队已存在，换成一个不同的队伍号
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    private int RandTeamAgain(int number)
    {
        // Returns the lowest number from 0 to 5 that differs from the input: 0, or 1 when the
        // input is 0.
        int x = 0;

        for (; x < 6; x++)
        {
            if (number != x)
            {
                number = x;
                break;
            }
        }

        return number;
    }

    /// <summary>
    /// 获取某组内的队伍的率
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    private List<int> GetRandByGroup(int groupId)
    {
        // Running totals of the six teams' rand weights: weights 30, 20, 20, 10, 10, 10 give 30,
        // 50, 70, 80, 90, 100.
        List<int> list = new List<int>();

        int curRand = 0;
        for (int i = 0; i < 6; i++)
        {
            string id = SelectManager.share.GetTeamId(groupId, i);
            TeamInfo info = SelectManager.share.GetTeamInfoById(id);

            curRand += info.rand;

            list.Add(curRand);
        }

        return list;
    }

    /// <summary>
    /// 根据组种队伍的率，随机拿出一个队伍
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    private int RandTeam(int groupId)
    {
        // Integer Range excludes its maximum, so draw is 0 to 100. With the totals above, draw 55
        // falls in [50, 70) and returns 2. Any draw at or above the fifth total returns 5.
        int draw = Random.Range(0, 101);

        List<int> list = GetRandByGroup(groupId);

        if (draw < list[0])
        {
            return 0;
        }
        else if (draw >= list[0] && draw < list[1])
        {
            return 1;
        }
        else if (draw >= list[1] && draw < list[2])
        {
            return 2;
        }
        else if (draw >= list[2] && draw < list[3])
        {
            return 3;
        }
        else if (draw >= list[3] && draw < list[4])
        {
            return 4;
        }
        else
            return 5;

    }

    /// <summary>
    /// Hides the three bracket stages, as Start does.
    /// </summary>
    public void Reset()
    {
        SetOutGame(0, false);
        SetOutGame(1, false);
        SetOutGame(2, false);
    }

}
