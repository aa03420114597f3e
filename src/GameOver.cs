/*
 * Drives the game-over offer. OnRemain requests a video through GameManager and starts a 10-second
 * countdown that opens the lose window at zero, unless GameManager.GetMessagesFromJava clears
 * isSendMessage first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    public static GameOver share;

    public Text CDNumber;
    public Text tips;
    public Text content;

    public GameObject btn_no;
    public GameObject btn_yes;

    public bool isSendMessage = false;
    /// <summary>
    /// Set by GameManager.OnPlayVideoToJava; once it is true, OnRemain returns at once, so the
    /// video is requested only once.
    /// </summary>
    public bool isDown = false;

    float timer = 5;

    public bool isRemain = true;

    void Awake()
    {
        share = this;
    }

    void Start()
    {
    }

    void Update()
    {
        if (isSendMessage)
        {
            timer -= Time.deltaTime;
            CDNumber.text = ((int)timer).ToString();
            if (timer <= 0)
            {
                CDNumber.text = "0";
                GameManager.share.loseWindow.SetActive(true);
            }
        }
    }

    public void OnRemain()
    {
        if (isDown)
        {
            return;
        }
        isSendMessage = true;
        btn_no.SetActive(false);
        btn_yes.SetActive(false);
        content.enabled = false;
        timer = 10;
        CDNumber.enabled = true;
        tips.text = "Loading Video...";
        GameManager.OnPlayVideoToJava();
        if (GameManager.share.isTest)
        {
            // No host replies in test mode, so a fake "true" arrives after 3 seconds.
            Invoke("Restart", 3);
        }
    }

    public void OnQuit()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    void Restart()
    {
        GameManager.share.GetMessagesFromJava("true");
    }
}
