/*
 * Handles team choice and the opponent list. Start loads the flag sprites, parses the team XML
 * into lookups by id and by flag name, then selects team "00". Team ids are two-digit numbers in
 * four groups of six, and helpers convert between id, group and position in the group.
 * SetPlayerInfo records the player's team and builds the list of the other five teams in its
 * group, which GameManager works through with RemoveMemberInList and GetMemberTeamInfoInList.
 * SetAiInfo picks the first opponent from the same group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;


//设定：第一组0-5，第二组6-11，第三组12-17,第四组18-23
public class SelectManager : MonoBehaviour
{
    public static SelectManager share;

    public Image[] flags;
    Sprite[] myFlagsSprites;

    public Image PlayerIcon;

    public Text teamName;

    public Slider speedBar;
    public Slider jumpBar;

    public TextAsset teamInfoXml;

    public string CurTeamId = "00";
    public int CurGroupId;
    public int CurNumber;

    /// <summary>
    /// The team last shown by SetPlayerInfo.
    /// </summary>
    TeamInfo teamInfos = new TeamInfo();
    Dictionary<string, TeamInfo> myDictById = new Dictionary<string, TeamInfo>();
    Dictionary<string, TeamInfo> myDictByFlag = new Dictionary<string, TeamInfo>();

    public List<string> AllMemberInCurGroup = new List<string>();
    public List<string>[] AllMemberINAllGroup = new List<string>[4];

    void Awake()
    {
        share = this;
	}
	
	// Use this for initialization
	void Start () {
        InitFlags();
        InitDict();
        SetPlayerInfo("00");
        SetAiInfo("00");
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void InitFlags()
    {
        // Sprites are assigned in load order, so flags needs at least as many entries as the Flags
        // folder holds.
        myFlagsSprites = Resources.LoadAll<Sprite>("Flags");
        for(int i = 0;i< myFlagsSprites.Length; i++)
        {
            flags[i].sprite = myFlagsSprites[i];
        }
    }

    /// <summary>
    /// SetPlayerInfo runs first because SetAiInfo picks from the CurGroupId it sets.
    /// </summary>
    public void OnSelectTeamClick(string teamId)
    {
        SetPlayerInfo(teamId);
        SetAiInfo(teamId);
    }

    public void OnSetTeamClick()
    {
        gameObject.SetActive(false);
    }

    public void OnBackMainClick()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    public void SetPlayerInfo(string teamId)
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>("Human/0" + teamId + "/idle");
        PlayerIcon.sprite = sprites[0];
        teamInfos = GetTeamInfoById(teamId);
        teamName.text = teamInfos.teamName;
        jumpBar.value = teamInfos.jumpSpeed / 10;
        speedBar.value = teamInfos.WalkSpeed / 15;

        CurTeamId = teamId;
        CurGroupId = GetGroupIdByTeamId(teamId);
        CurNumber = GetNumberInGroupByTeamId(teamId);

        Ready.share.SetTeamInfo(0, teamInfos);

        UIManager.share.flags[0].sprite = GetFlagsSpriteByTeamId(teamId);
        UIManager.share.teamNames[0].text = teamInfos.teamName;

        // Rebuilds the group's six ids and removes the player's own, leaving the five opponents
        // that SetNextAI works through.
        AddMemberToList(CurGroupId);
        AllMemberInCurGroup.Remove(teamId);

        GameManager.share.PlayerId = teamId;
        Player.share.SetInfo(GetTeamInfoById(teamId));
    }

    void AddMemberToList(int groupId)
    {
        AllMemberInCurGroup.Clear();
        for (int i = 0;i < 6; i++)
        {
            string curTeamId = GetTeamId(groupId, i);
            AllMemberInCurGroup.Add(curTeamId);
        }
    }

    public void RemoveMemberInList(string teamId)
    {
        AllMemberInCurGroup.Remove(teamId);
    }

    public TeamInfo GetMemberTeamInfoInList()
    {
        // Empty gives null, which GameManager.SetNextAI treats as the end of the group; otherwise
        // the first remaining team, until RemoveMemberInList drops it.
        if (AllMemberInCurGroup.Count <= 0)
        {
            return null;
        }
        else
        {
            TeamInfo info = GetTeamInfoById(AllMemberInCurGroup[0]);
            return info;
        }
    }

    void PrintAllMember(List<string> list)
    {
        string s = "剩下了：";
        for(int i=0;i<list.Count;i++)
        {
            s += list[i]+" ";
        }
        print(s);
    }

    /// <summary>
    /// num starts at 0, so random numbers are drawn only when the player is number 0 in the group.
    /// For example, player "08" (number 2) always gets "06", while player "06" gets a random team
    /// from 07 to 11.
    /// </summary>
    public void SetAiInfo(string teamId)
    {
        int num = 0;
        while (num == GetNumberInGroupByTeamId(teamId))  ///取随机数
        {
            num = Random.Range(0, 6);
        }
        string AITeamId = GetTeamId(CurGroupId, num);
        TeamInfo info = GetTeamInfoById(AITeamId);
        Ready.share.SetTeamInfo(1, info);

        UIManager.share.flags[1].sprite = GetFlagsSpriteByTeamId(AITeamId);
        UIManager.share.teamNames[1].text = info.teamName;

        GameManager.share.AIId = AITeamId;
        AI.share.SetAIInfo(info.WalkSpeed, info.jumpSpeed);
        AI.share.SetSkin(AITeamId);
    }

    /// <summary>
    /// The id is groupId * 6 + num, padded to two digits: group 1, num 3 gives 9, returned as "09";
    /// group 2, num 4 gives "16".
    /// </summary>
    public string GetTeamId(int groupId, int num)
    {
        string teamId = string.Empty;
        int i = groupId * 6 + num;
        if (i < 10)
        {
            teamId = "0" + i;
        }
        else
        {
            teamId = i + string.Empty;
        }
        return teamId;
    }

    public int GetGroupIdByTeamId(string teamId)
    {
        int result = 0;
        int id = int.Parse(teamId);
        // Six ids per group, and any id of 18 or more falls into group 3. int.Parse throws on text
        // that is not a number.
        if (id < 6)
        {
            result = 0;
        }
        else if (id >= 6 && id < 12)
        {
            result = 1;
        }
        else if (id >= 12 && id < 18)
        {
            result = 2;
        }
        else
        {
            result = 3;
        }
        return result;
    }

    public int GetNumberInGroupByTeamId(string teamId)
    {
        int result = 0;
        int groupId = GetGroupIdByTeamId(teamId);
        // Position inside the group: "14" is in group 2, so 14 - 12 = 2.
        result = (int.Parse(teamId) - 6 * groupId);
        return result;
    }

    public Sprite GetFlagsSpriteByTeamId(string teamId)
    {
        // Flag sprites are loaded by the id itself, so sprite names under Flags must match team
        // ids.
        Sprite sp = Resources.Load<Sprite>("Flags/" + teamId);
        return sp;
    }

    /// <summary>
    /// Sprite.ToString gives the name, a space, then the type in brackets, so the first word is
    /// taken as the flag name. A name not in the table leaves info null, and reading teamid then
    /// throws.
    /// </summary>
    public string GetTeamIdByFlag(Sprite sprite)
    {
        TeamInfo info;
        print(sprite.ToString());
        string[] names = sprite.ToString().Split(' ');
        string spriteName = names[0];
        print(spriteName);
        myDictByFlag.TryGetValue(spriteName, out info);
        return info.teamid;
    }

    /// <summary>
    /// Reads the id, speed, jump, teamName, flagName and rand attributes of each /Infos/Info
    /// element. Dictionary.Add throws if two elements share an id or a flag name, and Parse throws
    /// on missing or non-numeric numbers.
    /// </summary>
    private void InitDict()
    {
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(teamInfoXml.text);
        XmlElement rootElement = xmldoc.DocumentElement;
        XmlNodeList Info = rootElement.SelectNodes("/Infos/Info");
        foreach (XmlElement e in Info)
        {
            TeamInfo info = new TeamInfo();
            info.teamid = e.GetAttribute("id");
            info.WalkSpeed = float.Parse(e.GetAttribute("speed"));
            info.jumpSpeed = float.Parse(e.GetAttribute("jump"));
            info.teamName = e.GetAttribute("teamName");
            info.flagName = e.GetAttribute("flagName");
            info.rand = int.Parse(e.GetAttribute("rand"));
            myDictById.Add(info.teamid, info);
            myDictByFlag.Add(info.flagName, info);
        }
    }

    public TeamInfo GetTeamInfoById(string id)
    {
        TeamInfo info;
        // Gives null for an id not in the XML.
        myDictById.TryGetValue(id, out info);
        
        return info;
    }
}

/// <summary>
/// One Info element of the team XML.
/// </summary>
public class TeamInfo
{
    public string teamName;
    public string flagName;
    public string teamid;
    public float jumpSpeed;
    public float WalkSpeed;
    public int rand;        ///控制概率
}
