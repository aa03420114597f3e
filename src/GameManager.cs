/*
 * Runs a two-sided match through a singleton. A countdown clock ticks in Update only while
 * gameState is GAME. It pauses once for half time, and at zero it plays a Full Time animation that
 * calls GameResult. Goals arrive through SetGameWin and SetGameLose, which update the UIManager
 * scores and serve the ball again after a second. GameResult opens the win, draw or loss window; a
 * won match moves on to the next AI team from SelectManager until the group runs out and the chart
 * is shown. Sounds, music and calls into the Android activity also go through here, reached via
 * the static share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; the static PlaySound and the ...ToJava methods read it, so this
    /// object must exist before they are called.
    /// </summary>
    public static GameManager share;

    public GameState gameState;
    public GameMode gameMode;

    public enum GameState
    {
        GAME,
        WIN,
        LOSE,
        PAUSE
    }

    public enum GameMode
    {
        EASY,
        MID,
        HARD
    }

    public string PlayerId = "00";
    public string AIId = "01";

    public Text text_time;
    /// <summary>
    /// Clock split into whole minutes m and seconds s; InitTime fills them from time, and
    /// TimeManager counts s down.
    /// </summary>
    private float m = 0, s = 0;
    /// <summary>
    /// Length in seconds, converted by InitTime; after that the clock runs from m and s, not from
    /// this field.
    /// </summary>
    public float time = 90;

    public bool isMusic = true;

    public bool isEasy = true;

    /// <summary>
    /// When true, every ...ToJava call returns early and GameOver fakes the video reply, so the
    /// game runs without the Android host.
    /// </summary>
    public bool isTest = false;

    public Text fullTime;
    private Tween tween_fullTime;

    public GameObject winWindow;
    public GameObject winnerWindow;
    public GameObject loseWindow;
    public GameObject gameOverWindow;
    public GameObject overTimeWindow;
    public GameObject tryAgainWindow;
    public GameObject pauseWindow;
    public GameObject halfTimeWindow;
    public DOTweenAnimation chartWindow;

    public Image bg;
    public Image btn_Chart_back;

    public int winCount = 0;

    public AudioSource _audioSource;
    public AudioSource _bgmSource;

    public AudioClip bgm_inGame;
    public AudioClip bgm_menu;
    public AudioClip btn_sound;
    public AudioClip goal_sound;
    public AudioClip miss_sound;
    public AudioClip win_sound;
    public AudioClip lose_sound;
    public AudioClip saozi_sound;
    public AudioClip[] ball_sound;

    public Image btn_music;
    public Sprite[] btn_music_sprites;

    void Awake()
    {
        share = this;
    }

    void Start()
    {
        // Starting in PAUSE keeps the clock and scoring idle until StartGame or SetAITeamInfo sets
        // GAME.
        gameState = GameState.PAUSE;
        InitTime();

        OnStartClickToJava();

        // Cleared on each scene load, so a video watched in an earlier match does not send the
        // next first loss straight to the lose window.
        GameSetting.isVideo = false;
    }

    /// <summary>
    /// Moves whole minutes out of time, leaving s in (0, 60]. For example, 90 with m at 0 gives m =
    /// 1 and s = 30, while exactly 60 gives m = 0 and s = 60. It adds to m and never clears it.
    /// </summary>
    private void InitTime()
    {
        while(time > 60)
        {
            time -= 60;
            m++;
        }
        s = time;
    }

    void Update()
    {
        // The clock only ticks in GAME, so it stands still during the one-second pause after each
        // point and while a result or half-time window is up.
        if (gameState == GameState.GAME)
        {
            TimeManager();
        }
    }

    /// <summary>
    /// Counts s down by frame time and borrows a minute when s goes negative. For example, m = 1
    /// and s = 0.2 with a 0.3 s frame becomes m = 0, s = 60.
    /// </summary>
    private void TimeManager()
    {
        s -= Time.deltaTime;
        // In the last minute m is pinned at 0 and s may fall below zero, which the full-time
        // branch catches.
        if (m < 1)
        {
            m = 0;
        }
        else
        {
            if (s < 0 && m > 0)
            {
                m--;
                s = 60;
            }
        }
        // Pads single-digit seconds, so m = 0 and s = 7.6 show as 0 : 07; the cast truncates
        // rather than rounds.
        if (s < 10)
        {
            text_time.text = m + " : 0" + (int)s;
        }
        else
        {
            text_time.text = m + " : " + (int)s;
        }

        // Fires when the whole seconds read 45; from a 90-second start that is 0 : 45. Setting
        // PAUSE stops TimeManager from running again, so this fires only once.
        if((int)s == 45)
        {
            gameState = GameState.PAUSE;
            halfTimeWindow.SetActive(true);
            OnHalfTimeToJava();
            HalfTime.share.SetInfo();
            Time.timeScale = 0;
            PlaySound(saozi_sound);
        }
        else if (s <= 0 && m == 0)
        {
            // The clock has run out in the last minute.
            PlaySound(saozi_sound);
            gameState = GameState.PAUSE;
            fullTime.enabled = true;
            fullTime.text = "Full Time";
            // Pulses the text to 1.05 scale, 10 loops of 0.2 s each. SetUpdate(true) runs the
            // tween on unscaled time, so it still plays once timeScale is 0, and GameResult runs
            // about two seconds later when the last loop ends.
            tween_fullTime = fullTime.rectTransform.DOScale(new Vector3(1.05f, 1.05f, 0), 0.2f);
            tween_fullTime.SetLoops(10, LoopType.Yoyo);
            tween_fullTime.SetUpdate(true);
            tween_fullTime.OnComplete(GameResult);
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Restores timeScale first, because the coroutines and the Invoke started from the result
    /// windows wait in scaled time.
    /// </summary>
    public void GameResult()
    {
        Time.timeScale = 1;
        fullTime.enabled = false;
        int a = UIManager.share.GetPlayerScore();
        int b = UIManager.share.GetAIScore();
        if (a > b)
        {
            // Once winCount has reached 3, the final winner window is shown instead of the normal
            // win window, the chart's Winner flag is set, and no win message goes to the host.
            if (winCount >= 3)
            {
                winnerWindow.SetActive(true);
                Chart.share.GetNextAIOnChart(SelectManager.share.CurGroupId, SelectManager.share.CurNumber, 3);
            }
            else
            {
                winWindow.gameObject.SetActive(true);
                OnYouWinClickToJava();
            }
            PlaySound(win_sound);
        }
        else if (a == b)
        {
            // A draw grants extra time: after a one-second notice, waitRestTime restarts play.
            overTimeWindow.SetActive(true);
            StartCoroutine(waitRestTime());
        }
        else
        {
            // The first loss shows the game-over window with the video offer. After a rewarded
            // video (isVideo true), a further loss goes straight to the lose window and sends the
            // lose message to the host.
            if (!GameSetting.isVideo)    ///防止视频因为跳转会直接发送信息
            {
                gameOverWindow.SetActive(true);
            }
            else
            {
                loseWindow.SetActive(true);
                OnYouLoseClickToJava();
            }
            PlaySound(lose_sound);
        }
    }

    /// <summary>
    /// m is already 0 after full time, so ResetTime(30) gives 0 : 30, and the half-time check at 45
    /// cannot trigger during extra time.
    /// </summary>
    IEnumerator waitRestTime()
    {
        yield return new WaitForSeconds(1f);
        overTimeWindow.SetActive(false);
        ResetTime(30);
        gameState = GameState.GAME;
        Ball.share.Reset(Random.Range(0, 2));
    }

    /// <summary>
    /// Setting the clock to 0 : 44 rather than 0 : 45 keeps the (int)s == 45 check from firing
    /// again at once. Players and ball are reset for a fresh serve.
    /// </summary>
    public void OnHalfTimeContinueClick()
    {
        PlaySound(btn_sound);
        Time.timeScale = 1;
        halfTimeWindow.SetActive(false);
        ResetTime(44);
        Player.share.Reset();
        AI.share.Reset();
        Ball.share.Reset(Random.Range(0, 2));
        gameState = GameState.GAME;
    }

    /// <summary>
    /// Called from the win window. It drops the beaten team from SelectManager's remaining list and
    /// plays the next one, or ends the run with the chart when none remain.
    /// </summary>
    public void SetNextAI()
    {
        winWindow.gameObject.SetActive(false);
        SelectManager.share.RemoveMemberInList(AIId);
        TeamInfo infos = SelectManager.share.GetMemberTeamInfoInList();
        // Null means every opponent in the player's group has been played.
        if(infos == null)
        {
            OnOutGame();
        }
        else
        {
            SetAITeamInfo(infos);
            ResetTime(90);
        }
    }

    /// <summary>
    /// Starts a match against the given team: hides the background, sets GAME, resets all three
    /// actors and the scoreboard, and applies the team's stats and skin to the AI.
    /// </summary>
    public void SetAITeamInfo(TeamInfo info)
    {
        bg.enabled = false;
        gameState = GameState.GAME;
        Player.share.Reset();
        AI.share.Reset();
        Ball.share.Reset(Random.Range(0, 2));
        AIId = info.teamid;
        UIManager.share.Reset();
        UIManager.share.SetTeamInfo(1, info);
    }

    /// <summary>
    /// Stops play, shows the chart window with the current winCount, and puts 90 seconds on the
    /// clock.
    /// </summary>
    private void OnOutGame()
    {
        gameState = GameState.PAUSE;
        Player.share.Reset();
        AI.share.Reset();
        Ball.share.Reset(Random.Range(0, 2));
        bg.enabled = true;
        btn_Chart_back.gameObject.SetActive(false);
        int groupId = SelectManager.share.CurGroupId;
        int num = SelectManager.share.CurNumber;
        Chart.share.GetNextAIOnChart(groupId, num, winCount);
        chartWindow.DOPlayForward();
        ResetTime(90);
    }

    public void ResetTime(int t)
    {
        time = t;
        InitTime();
    }

    public void SetGameWin()   ///玩家赢
    {
        // Only the first goal of a rally counts: the state leaves GAME here and returns to it only
        // in ReStartGameBallWhenIsGround.
        if (gameState != GameState.GAME)
            return;

        UIManager.share.AddPlayerScore();
        gameState = GameState.WIN;
        StartCoroutine(WaitToReGame());
        PlaySound(goal_sound);
    }

    public void SetGameLose()   ///玩家输
    {
        if (gameState != GameState.GAME)
            return;

        UIManager.share.AddAIScore();
        gameState = GameState.LOSE;
        StartCoroutine(WaitToReGame());
        PlaySound(miss_sound);
    }

    /// <summary>
    /// Waits one second of scaled time, then serves again unless something has set PAUSE in the
    /// meantime.
    /// </summary>
    IEnumerator WaitToReGame()
    {
        yield return new WaitForSeconds(1f);
        if (gameState != GameState.PAUSE)      //结束判断
        {
            ReStartGameBallWhenIsGround();
        }
    }

    /// <summary>
    /// The serve side follows the last point: 1 after a player goal (WIN), 0 after an AI goal
    /// (LOSE), otherwise a random 0 or 1, since integer Random.Range excludes the upper bound.
    /// </summary>
    public void ReStartGameBallWhenIsGround()
    {
        if (gameState == GameState.WIN)
        {
            Ball.share.Reset(1);
        }
        else if (gameState == GameState.LOSE)
        {
            Ball.share.Reset(0);
        }
        else
        {
            Ball.share.Reset(Random.Range(0, 2));
        }
        gameState = GameState.GAME;
        Player.share.Reset();
        AI.share.Reset();
    }

    public void StartGame()
    {
        gameState = GameState.GAME;
        AI.share.SetSkin(AIId);
        Player.share.SetSkin(PlayerId);
        UIManager.share.Reset();
        Player.share.Reset();
        AI.share.Reset();
        Ball.share.Reset(Random.Range(0, 2));
        PlayBgM(bgm_inGame);
    }

    public void OnMusicClick()       ///音乐开关按键
    {
        // Sprite 1 marks music off and sprite 0 marks it on. The click sound plays after the
        // toggle, so it is heard only when music is switched back on.
        if (isMusic)
        {
            btn_music.sprite = btn_music_sprites[1];
            isMusic = false;
            _bgmSource.Stop();
        }
        else
        {
            btn_music.sprite = btn_music_sprites[0];
            isMusic = true;
            _bgmSource.Play();
        }
        PlaySound(btn_sound);
    }

    public void OnMoreGameClick()
    {
        OnMoreClickToJava();
        PlaySound(btn_sound);
    }

    public void OnExitClick()
    {
        OnExitClickToJava();
        PlaySound(btn_sound);
    }

    public void OnPauseClick()
    {
        pauseWindow.SetActive(true);
        // With timeScale 0, Time.deltaTime is 0, so the clock holds even though gameState stays
        // GAME.
        Time.timeScale = 0;
        OnPauseClickToJava();
        PlaySound(btn_sound);
    }

    public void OnResumeClick()
    {
        pauseWindow.SetActive(false);
        Time.timeScale = 1;
        PlaySound(btn_sound);
    }

    public void OnMenuClick()
    {
        // timeScale is engine-wide and survives scene loads, so it is set back to 1 here.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Time.timeScale = 1;
        PlaySound(btn_sound);
        PlayBgM(bgm_menu);
    }

    public void OnWinnerBackClick()
    {
        Chart.share.Reset();
        winCount = 0;
        ResetTime(60);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        PlaySound(btn_sound);
    }

    public void OnSetGameModeClick(int mode)
    {
        // Values other than 0, 1 or 2 leave gameMode unchanged.
        switch(mode)
        {
            case 0:
                gameMode = GameMode.EASY;
                break;
            case 1:
                gameMode = GameMode.MID;
                break;
            case 2:
                gameMode = GameMode.HARD;
                break;
        }
    }

    public void OnPlayBtnSound()
    {
        PlaySound(btn_sound);
    }

    /// <summary>
    /// Static so any script can play a clip. It does nothing while music is off, which silences
    /// effects as well as the background track.
    /// </summary>
    public static void PlaySound(AudioClip _sound)
    {
        if (share.isMusic)
        {
            share._audioSource.PlayOneShot(_sound);
        }
    }

    /// <summary>
    /// When music is off the clip is not assigned, so switching music back on later replays
    /// whichever clip the source already held.
    /// </summary>
    public void PlayBgM(AudioClip clip)
    {
        if (isMusic)
        {
            _bgmSource.clip = clip;
            _bgmSource.Play();
        }
        else
        {
            _bgmSource.Stop();
        }
    }

    /// <summary>
    /// Replays the match from 0 - 0 with 90 seconds. gameState is still PAUSE from full time, so
    /// the serve side is random and play resumes in GAME.
    /// </summary>
    public void OnTryAgainClick()
    {
        ResetTime(90);
        UIManager.share.Reset();
        ReStartGameBallWhenIsGround();
        tryAgainWindow.SetActive(false);
    }

    
    /// <summary>
    /// Reply from the Android side, or from GameOver in test mode. Only the exact string "true"
    /// acts: it stops GameOver's countdown, swaps the game-over window for the try-again window and
    /// sets isVideo.
    /// </summary>
    public void GetMessagesFromJava(string s)
    {
        if (s.Equals("true"))
        {
            GameOver.share.isSendMessage = false;
            share.gameOverWindow.SetActive(false);
            tryAgainWindow.SetActive(true);    ///规定玩家只能选择一次。。。。
            GameSetting.isVideo = true;
        }
    }

    /// <summary>
    /// isDown is set before the test check, so GameOver.OnRemain ignores later presses even in test
    /// mode.
    /// </summary>
    public static void OnPlayVideoToJava()
    {
        GameOver.share.isDown = true;
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            // Each ...ToJava method reaches the current activity through
            // UnityPlayer.currentActivity and calls the named Java method with the int 1; nothing
            // is sent off Android or in test mode.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("playVideo", 1);
        }
    }

    public static void OnPauseClickToJava()
    {
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("pasueh", 1);
        }
    }

    public static void OnExitClickToJava()
    {
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("exith", 1);
        }
    }

    public static void OnStartClickToJava()
    {
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("starth", 1);
        }
    }

    public static void OnMoreClickToJava()
    {
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("moreh", 1);
        }
    }

    public static void OnYouWinClickToJava()
    {
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("winh", 1);
        }
    }

    public static void OnYouLoseClickToJava()
    {
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("loseh", 1);
        }
    }

    public static void OnHalfTimeToJava()
    {
        if (share.isTest)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("halfh", 1);
        }
    }
}
