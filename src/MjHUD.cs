/*
 * Runs the lobby HUD: it fills name, level, coin and gem labels from MjSave, and Init starts
 * server requests for check-in, mail, missions and the leaderboard. The mail callback refreshes
 * the profile picture and then asks the multiplayer network for an unfinished room, and a positive
 * reply starts a single match at once. The static instance set in Awake is used by the static
 * inLobby and by OnRoomCheck. It also credits offerwall gems, polls mail after a Tapjoy session,
 * reschedules a local notification, and reloads the scene after a long loss of focus or on logout.
 */
using UnityEngine;
using System.Collections;
using System;

public class MjHUD : MBehaviour
{
    public static MjHUD instance;
    public UITexture profilePic;
    public UILabel m_PlayerName, m_LevelValue;
    public UISprite m_TitleBack, m_TitleWord;
    public UILabel m_CoinValue;
    public UILabel m_StoneValue;
    public GameObject background, menu, mailPanel;
    public P5UI_125 titleChanger;
    public GameObject[] LobbyContents;
    public GameObject checkinPanel;
    public BattleRecordPanel battleRecordPanel;
    /// <summary>
    /// The background object follows this component's enabled state.
    /// </summary>
    void OnEnable() { background.SetActive(true); }
    void OnDisable() { background.SetActive(false); }
    void Awake()
    {
        instance = this;
        // The saved sensitivity setting is applied as the game speed; the same call is repeated
        // after check-in finishes.
        MjSave.SetGameSpeed(SystemSettings.SettingData.instance.sensitivity);//fix game speed
        OfferwallButton.SetGemCallback(OnOfferwallReward);
    }

    void OnOfferwallReward(int gem){

        // A reward of zero or less shows no notice and adds no currency.
        if (gem < 1)
            return;

        // The N0 format groups thousands with no decimals, so 1500 gems appear as "1,500" under a
        // culture that uses comma separators.
        TextEffect.Notice(TextLocalization.Language.text("earn")
            + ' ' + gem.ToString("N0") + ' ' + TextLocalization.Language.text("gem"));
        MjSave.earnCurrency(InGameCurrency.gem, gem);
    }

    public void Init()
    {
        gameObject.SetActive(true);
        m_PlayerName.text = MjSave.instance.playerName;
        m_LevelValue.text = MjSave.instance.level.ToString();
        // Without a saved title, titleChanger keeps whatever it shows already.
        if (MjSave.instance.playerTitle != null)
        {
            titleChanger.ChangeTitle(MjSave.instance.playerTitle);
        }
        // The close callback is registered before preloading, so closing the offerwall starts the
        // mail polling in OnTapjoyClosed.
        OfferwallButton.SetTapjoyCallback(OnTapjoyClosed);
        OfferwallButton.PreloadTapjoy();

        AndroidQuitDialog.SetActive(true);

        updateHUD();

        Texture2D picture = ZallaDexLogin.GameServer.ProfilePic;
        if (picture != null)
        {
            profilePic.mainTexture = picture;
        }

        MjSave.instance.FetchItem();
        MjSave.save();

        // With a check-in pending, the check-in panel opens and mail is fetched afterwards from
        // OnFinishCollect or FinishCheckin; otherwise mail is fetched right away.
        if (ZallaDexLogin.GameServer.playerInfo.canCheckin)
        {
            CheckinTab.firstOpen = true;
            OpenPanelButton.Open(checkinPanel);
        }
        else
        {
            ZallaDexLogin.GameServer.getMail(OnMailReceived);
        }
        // The mission and leaderboard callbacks are empty, so their results are not used in this
        // class.
        ZallaDexLogin.GameServer.missionQuery(MissionType.done, OnMissionLoaded);

        ZallaDexLogin.GameServer.retreiveLeaderboard("playerLvl", OnLeaderBoardLoaded);

        UpdateLocalNotifications();

        string appkey = (TextLocalization.Language.text("appkey") != "appkey") ? TextLocalization.Language.text("appkey") : "YOUR_ADS_APP_KEY_1";
        appkey = (TextLocalization.Language.text("appkey") != "appkey") ? TextLocalization.Language.text("appkey") : "YOUR_ADS_APP_KEY_2";

        ZallaDexAds.AdsController.init(appkey);
    }

    void OnLeaderBoardLoaded(string error, string message){
    }

    /// <summary>
    /// Rolls three pooled dice, yields each frame until all three report done, and sends the sum of
    /// their faces to the server check-in; faces 2, 5 and 6 send 13. The dice are released 0.4
    /// seconds after the request goes out, without waiting for the reply. Time.timeScale is set to
    /// 1 first so the scaled WaitForSeconds runs at its nominal length.
    /// </summary>
    IEnumerator checkinSequence()
    {
        Time.timeScale = 1;
        menu.SetActive(false);
        //reward it!
        TextEffect.Notice(TextLocalization.Language.text("checkinReward"));
        DiceRoll dice1 = ObjectPool.instance.GetObj<DiceRoll>("dice");
        DiceRoll dice2 = ObjectPool.instance.GetObj<DiceRoll>("dice");
        DiceRoll dice3 = ObjectPool.instance.GetObj<DiceRoll>("dice");
        dice1.roll(new Vector3(0, 10, -4));
        dice2.roll(new Vector3(-2, 10, -7));
        dice3.roll(new Vector3(2, 10, -7));
        while (!dice1.isDone || !dice2.isDone || !dice3.isDone)
        {
            yield return null;
        }
        int sum = dice1.face + dice2.face + dice3.face;
        ZallaDexLogin.GameServer.checkInMJ(sum, OnFinishCollect);
        yield return new WaitForSeconds(0.4f);
        dice1.Release();
        dice2.Release();
        dice3.Release();

    }

    /// <summary>
    /// On success the server-reported check-in reward is shown and added to the local coin balance;
    /// on error only the reward is skipped, while the menu, mail fetch and game speed are restored
    /// in both cases.
    /// </summary>
    void OnFinishCollect(string error, string message)
    {
        if (error == null)
        {
            TextEffect.Notice(TextLocalization.Language.text("getCoin") + StringFunction.MjCoinString(ZallaDexLogin.GameServer.playerInfo.checkinRewardO));
            MjSave.earnCurrency(InGameCurrency.coin, (int)ZallaDexLogin.GameServer.playerInfo.checkinRewardO);
        }
        menu.SetActive(true);
        ZallaDexLogin.GameServer.getMail(OnMailReceived);
        MjSave.SetGameSpeed(SystemSettings.SettingData.instance.sensitivity);//fix game speed
    }

    /// <summary>
    /// Carries out the follow-up half of OnFinishCollect, with no reward and no change to the menu.
    /// </summary>
    public void FinishCheckin()
    {
        ZallaDexLogin.GameServer.getMail(OnMailReceived);
        MjSave.SetGameSpeed(SystemSettings.SettingData.instance.sensitivity);//fix game speed
    }

    public void updateHUD()
    {
            m_CoinValue.text = StringFunction.MjCoinString(MjSave.instance.coin);
            m_StoneValue.text = MjSave.instance.gem.ToString();
    }
    public void ReturnToMenu(){
        
        DarkTonic.MasterAudio.MasterAudio.ChangePlaylistByName("menuTheme");
        // The level is taken from the server's playerLvl stat and written back to MjSave before it
        // is displayed.
        MjSave.instance.level = ZallaDexLogin.GameServer.playerStats["playerLvl"].AsInt;
        m_LevelValue.text = MjSave.instance.level.ToString();
        updateHUD();

        gameObject.SetActive(true);
        // This uses OnMailRechecked, which opens the mail panel, instead of OnMailReceived, so
        // returning from a game does not check for an unfinished room.
        ZallaDexLogin.GameServer.getMail(OnMailRechecked);

        ZallaDexLogin.GameServer.missionQuery(MissionType.done, OnMissionLoaded);

    }
    void OnMailRechecked(string error, string message)
    {
        Texture2D picture = ZallaDexLogin.GameServer.ProfilePic;
        if (picture != null)
        {
            profilePic.mainTexture = picture;
        }

        // The mail panel opens once if at least one mail is unread; break stops at the first
        // unread one.
        for(int i=0; i < ZallaDexLogin.GameServer.Mail.Length; i++){
            if (!ZallaDexLogin.GameServer.Mail[i].isRead)
            {
                OpenPanelButton.Open(mailPanel);
                break;
            }
        }
    }
    void OnMailReceived(string error, string message)
    {
        Texture2D picture = ZallaDexLogin.GameServer.ProfilePic;
        if (picture != null)
        {
            profilePic.mainTexture = picture;
        }

        ZalladexConnection.MultiplayerNetwork.instance.CheckForUnfinishedRoom(OnRoomCheck);
    }
    void OnRoomCheck(SimpleJSON.JSONClass response)
    {
        // An action value of 1 starts a single match directly; any other value leaves the lobby as
        // it is.
        if (response["action"].AsInt == 1)
        {
            MjGameControl.GameMode = GameMode.SingleMatch;
            MainHall.godMode = 0;
            int hasLine = 0;
            // hasLine counts consecutive point levels, up to 38, that the current coin covers at
            // 50 times their value; if levels 1 and 2 fit but level 3 does not, extraStage becomes
            // 2.
            while (hasLine < 38 && MjSave.instance.coin >= MjConfig.PointValue(hasLine + 1) * 50)
            {
                ++hasLine;
            }
            MainHall.extraStage = hasLine;
            MainHall.eStageDiff = 19;
            MainHall.xUp = System.String.Empty;
            MainHall.cUp = System.String.Empty;
            OpenPanelButton.Open(null);
            instance.SetActive(false);
            MjGameControl.instance.StartGame();
        }

    }

    void OnMissionLoaded(string error, string message)
    {

    }
    int mailRetry;
    /// <summary>
    /// Resets the retry count, preloads the offerwall again and checks mail after 6 seconds. Invoke
    /// looks the method up by its string name, so renaming mailrefresh stops the polling without a
    /// compile error.
    /// </summary>
    void OnTapjoyClosed()
    {
        mailRetry = 0;
        OfferwallButton.PreloadTapjoy();
        Invoke("mailrefresh", 6);
    }

    void mailrefresh()
    {
        ZallaDexLogin.GameServer.getMail(OnMailRefreshed);
    }

    /// <summary>
    /// Polling stops on an error or when an unread mail is found. Otherwise mailRetry is raised
    /// before the check, so the retries run while it counts 1 to 10: ten retries 8 seconds apart,
    /// eleven requests in all.
    /// </summary>
    void OnMailRefreshed(string error, string message)
    {
        if (error != null)
            return;

        if (ZallaDexLogin.GameServer.Mail.Length > 0)
        {
            for (int i = 0; i < ZallaDexLogin.GameServer.Mail.Length; i++)
            {
                if (!ZallaDexLogin.GameServer.Mail[i].isRead)
                {
                    TextEffect.Notice(TextLocalization.Language.text("tapjoyReward"));
                    return;
                }
            }
        }
        ++mailRetry;
        if (mailRetry <= 10)
        {
            Invoke("mailrefresh", 8);
        }

    }

    /// <summary>
    /// Pending local notifications are cancelled first; if cancelling throws, the two PlayerPrefs
    /// keys of the Android notification manager are deleted.
    /// </summary>
    public void UpdateLocalNotifications()
    {
        try
        {
            SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();
        }
        catch
        {
            if (PlayerPrefs.HasKey("AndroidNotificationManagerKey"))
            {
                PlayerPrefs.DeleteKey("AndroidNotificationManagerKey");
            }

            if (PlayerPrefs.HasKey("AndroidNotificationManagerKey_ID"))
            {
                PlayerPrefs.DeleteKey("AndroidNotificationManagerKey_ID");
            }
        }

        int Timetoend = 30 * 60 + 5;


        // Any exception while scheduling is swallowed, so a notification failure never interrupts
        // Init.
        try
        {
            double total = 5d;

            if (total > Timetoend)
                total = Timetoend;
            else if (total <= 0)
                total = 1800;

            SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(TextLocalization.Language.text("gameName"), TextLocalization.Language.text("comeBack"), (int)total);
        }
        catch
        {
        }
    }

    bool restartInit;
    DateTime suspendTime;
    /// <summary>
    /// Unity passes true when the app gains focus, so after the negation a true pauseStatus means
    /// focus was lost and the time is recorded. On regaining focus the scene restarts only if a
    /// loss was recorded and more than 15 minutes have passed.
    /// </summary>
    void OnApplicationFocus(bool pauseStatus)
    {
        pauseStatus = !pauseStatus;

        if (pauseStatus)
        {
            restartInit = true;
            suspendTime = System.DateTime.Now;
        }
        else
        {

            if (!restartInit)
                return;

            // Losing focus at 10:00 and returning at 10:16 gives 16 minutes and a restart; exactly
            // 15 minutes does not restart.
            double total = (System.DateTime.Now - suspendTime).TotalMinutes;

            if (total > 15)
            {
                Restart();
            }

        }

    }

    public void Logout()
    {
        // The confirmation text depends on whether a Google or Facebook ID longer than one
        // character is linked.
        if (ZallaDexLogin.GameServer.playerInfo.googleID.Length > 1
            || ZallaDexLogin.GameServer.playerInfo.fbID.Length > 1)
            ConfirmationWindow.Create(TextLocalization.Language.text("confirmLogout"), OnConfirmLogout);
        else
            ConfirmationWindow.Create(TextLocalization.Language.text("confirmLogout2"), OnConfirmLogout);
    }

    void OnConfirmLogout(bool confirm)
    {
        if (confirm)
        {
            // The stored "log" preference is removed before the scene reloads.
            if (PlayerPrefs.HasKey("log"))
                PlayerPrefs.DeleteKey("log");
            Restart();

            battleRecordPanel.ClearAllRecord();
        }
    }

    /// <summary>
    /// Releases text effects, resets MjSave and loads scene index 2.
    /// </summary>
    void Restart()
    {
        TextEffect.Release();
        MjSave.Reset();
        Application.LoadLevel(2);
    }

    /// <summary>
    /// Needs instance to be set by Awake first; before that the loop throws a
    /// NullReferenceException.
    /// </summary>
    public static void inLobby(bool enable)
    {
        for (int i = 0; i < instance.LobbyContents.Length; i++)
        {
            instance.LobbyContents[i].SetActive(enable);
        }
    }
}
