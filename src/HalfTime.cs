/*
 * Fills the half-time window by copying both teams' flags and score texts from UIManager and their
 * character sprites from Ready; index 0 is the player and index 1 the AI.
 */
using UnityEngine;
using UnityEngine.UI;

public class HalfTime : MonoBehaviour
{
    public static HalfTime share;

    public Image[] flags;
    public Text[] scores;
    public Image[] people;
    void Awake()
    {
        share = this;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetInfo()
    {
        for (int i = 0;i < 2;i++)
        {
            flags[i].sprite = UIManager.share.flags[i].sprite;
            scores[i].text = UIManager.share.scores[i].text;
            people[i].sprite = Ready.share.peoples[i];
        }
    }
}
