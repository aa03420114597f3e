/*
 * Shows the two teams on the pre-match screen. Start looks up the p1 and p2 child widgets into two
 * ReadyInfo holders. SetTeamInfo fills one side from a TeamInfo and keeps its idle sprite in
 * peoples for HalfTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ready : MonoBehaviour
{
    public static Ready share;

    ReadyInfo playerInfo = new ReadyInfo();
    ReadyInfo AIInfo = new ReadyInfo();

    public Sprite[] peoples=new Sprite[2];
    void Awake()
    {
        share = this;
    }

    // Use this for initialization
    void Start()
    {
        // These child paths must exist under this object, and Start must have run before
        // SetTeamInfo is called.
        playerInfo.icon = transform.Find("p1/icon").GetComponent<Image>();
        playerInfo.jump = transform.Find("p1/jumpBar").GetComponent<Slider>();
        playerInfo.walk = transform.Find("p1/speedBar").GetComponent<Slider>();
        playerInfo.teamName = transform.Find("p1/name").GetComponent<Text>();
        playerInfo.flags = transform.Find("p1/flags").GetComponent<Image>();

        AIInfo.icon = transform.Find("p2/icon").GetComponent<Image>();
        AIInfo.jump = transform.Find("p2/jumpBar").GetComponent<Slider>();
        AIInfo.walk = transform.Find("p2/speedBar").GetComponent<Slider>();
        AIInfo.teamName = transform.Find("p2/name").GetComponent<Text>();
        AIInfo.flags = transform.Find("p2/flags").GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetTeamInfo(int i, TeamInfo infos)
    {
        // The folder is "Human/0" plus the id, so team "07" reads "Human/007/idle"; the first
        // sprite found becomes the icon.
        Sprite[] sprites = Resources.LoadAll<Sprite>("Human/0"+infos.teamid+"/idle");
        if (i == 0)
        {
            playerInfo.icon.sprite = sprites[0];
            peoples[0] = sprites[0];
            // Float division: a jumpSpeed of 8 shows 0.8 on a 0 to 1 slider, and larger results
            // are clamped to the slider's range.
            playerInfo.jump.value = infos.jumpSpeed / 10;
            playerInfo.walk.value = infos.WalkSpeed / 15;
            playerInfo.teamName.text = infos.teamName;
            playerInfo.flags.sprite = SelectManager.share.GetFlagsSpriteByTeamId(infos.teamid);
        }
        else
        {
            AIInfo.icon.sprite = sprites[0];
            peoples[1] = sprites[0];
            AIInfo.jump.value = infos.jumpSpeed / 10;
            AIInfo.walk.value = infos.WalkSpeed / 15;
            AIInfo.teamName.text = infos.teamName;
            AIInfo.flags.sprite = SelectManager.share.GetFlagsSpriteByTeamId(infos.teamid);
        }
    }
}

public class ReadyInfo
{
    public Image icon;
    public Slider jump;
    public Slider walk;
    public Text teamName;
    public Image flags;
}
