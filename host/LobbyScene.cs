// Scene 2, the lobby, built as the scene holds it (shared/scenes.md J1-J19).
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// Builds the lobby: HUD, menu, panels and login. Panels start inactive and open from the menu.
/// </summary>
public static class LobbyScene
{
    public static void Create()
    {
        Transform root = Go("Lobby").transform;
        var sceneTemp = Go("SceneTemp", root).Add<SceneTemp>();
        GameObject managers = Go("SceneManager", root);
        var sceneManager = managers.Add<MySceneManagerInstance>();
        var refresh = managers.Add<RefreshComponents>();

        // The HUD: name, level, title, balances.
        GameObject hudGo = Go("HUD", root);
        var hud = hudGo.Add<MjHUD>();
        hud.profilePic = Add<UITexture>(hudGo.transform, "ProfilePic");
        hud.m_PlayerName = Label(hudGo.transform, "PlayerName");
        hud.m_LevelValue = Label(hudGo.transform, "Level");
        hud.m_CoinValue = Label(hudGo.transform, "Coin");
        hud.m_StoneValue = Label(hudGo.transform, "Gem");
        hud.m_TitleBack = Sprite(hudGo.transform, "TitleBack", "TitleBack");
        hud.m_TitleWord = Sprite(hudGo.transform, "TitleWord", "");
        hud.titleChanger = hudGo.Add<P5UI_125>();
        hud.titleChanger.title = hud.m_TitleWord;
        hud.background = Sprite(root, "Background", "LobbyBackground").gameObject;
        hud.mailPanel = Go("MailPanel", root, false);

        // Check-in: 28 days; pressing a day shows its tooltip, releasing today's claims it.
        hud.checkinPanel = Go("CheckinPanel", root, false);
        var checkin = hud.checkinPanel.Add<CheckinTab>();
        checkin.dayLabel = Label(hud.checkinPanel.transform, "Day");
        Transform days = Go("Days", hud.checkinPanel.transform).transform;
        // The number of days comes from the length of CheckinTab.buttons. Names run from Day1, one
        // more than the index.
        for (int i = 0; i < checkin.buttons.Length; i++)
            checkin.buttons[i] = Reward(days, "Day" + (i + 1));
        ScriptButton(hud.checkinPanel.transform, "Close", "關閉", hud.checkinPanel, "SetActive", false);

        // The game modes: against the computer at three levels, or two players.
        GameObject menu = Go("Menu", hudGo.transform);
        hud.menu = menu;
        // levels, costs and the three labels are matched by index. Level 3, for instance, needs 50
        // coins.
        int[] levels = { 1, 3, 5 };
        int[] costs = { 20, 50, 100 };
        for (int i = 0; i < levels.Length; i++)
        {
            // SetDifficulty is added before AdditiveLoad. The difficulty is stored before scene 3
            // loads over the lobby.
            var single = ScriptButton(menu.transform, "Single" + levels[i], new[] { "初級", "中級", "高級" }[i], sceneTemp, "SetDifficulty", levels[i]);
            single.ClickEvent.AddPersistentListener(sceneManager, "AdditiveLoad", 3);
            single.ClickEvent.AddPersistentListener(menu, "SetActive", false);
            single.gameObject.Add<ConditionButton>().coinCondition = costs[i];
        }
        // The two-player button loads the same scene 3 with mode 1 and carries no coin condition.
        var two = ScriptButton(menu.transform, "TwoPlayers", "雙人對戰", sceneTemp, "SetMode", 1);
        two.ClickEvent.AddPersistentListener(sceneManager, "AdditiveLoad", 3);
        two.ClickEvent.AddPersistentListener(menu, "SetActive", false);
        // Both holders are inactive. Prefabs stay asleep, and pooled objects parked here stay
        // hidden.
        Transform prefabs = Go("Prefabs", root, false).transform;
        Transform hidden = Go("PoolHolder", root, false).transform;

        // Battle records: one row a saved record, newest first; a row replays its game.
        GameObject records = Go("BattleRecordPanel", root, false);
        hud.battleRecordPanel = records.Add<BattleRecordPanel>();
        var row = Sprite(prefabs, "Record", "RecordRow").gameObject.Add<BattleRecordButton>();
        row.PlayerName1 = Label(row.transform, "Player1");
        row.PlayerName2 = Label(row.transform, "Player2");
        row.time = Label(row.transform, "Time");
        row.result = Label(row.transform, "Result");
        row.button = row.gameObject.Add<ButtonScript>();
        // The chosen record is stored before NextScene. The panel and the menu are then hidden.
        row.button.ClickEvent.AddPersistentListener(row, "ChageSceneTempRecord");
        row.button.ClickEvent.AddPersistentListener(row, "NextScene");
        row.button.ClickEvent.AddPersistentListener(records, "SetActive", false);
        row.button.ClickEvent.AddPersistentListener(menu, "SetActive", false);
        hud.battleRecordPanel.pool = Add<GameObjectPool>(records.transform, "Pool")
            .Set("Prefab", row.gameObject).Set("usingTrans", Go("Rows", records.transform).transform).Set("usableTrans", hidden);
        // The record pool does not fill itself on Start. ItemPool leaves that setting at the
        // pool's default.
        hud.battleRecordPanel.pool.executeOnStart = false;
        hud.battleRecordPanel.scrollView = records.Add<UIScrollView>();
        ScriptButton(records.transform, "Close", "關閉", records, "SetActive", false);
        Button(menu.transform, "BattleRecords", "對戰紀錄").Add<OpenPanelButton>().panel = records;

        // The looks the player has equipped. The character is the lobby's contents: hidden while a
        // panel is open, it reads the equipment again when shown.
        UISprite head = Sprite(hudGo.transform, "PlayerHead", "");
        var headUpdate = hudGo.Add<PlayerHeadUpdate>().Set("HeadSprite", head);
        UISprite character = Sprite(hudGo.transform, "Character", "");
        character.gameObject.Add<DecorationScript>().Set("sprite", character).Set("equipType", ChessItem.Equipment.EquipType.Character);
        // Only the character counts as the lobby's contents.
        hud.LobbyContents = new[] { character.gameObject };

        // Store and inventory: one block an item, on tabs by kind.
        var atlas = Go("AllGoodAtlas", prefabs).Add<UIAtlas>();
        var block = Go("Item", prefabs).Add<ItemBlock>();
        GameObject use = Button(block.transform, "Use", "");
        GameObject owned = Sprite(block.transform, "Owned", "ButtonGrey").gameObject;
        block.Set("itemCode", Label(block.transform, "Name")).Set("itemSprite", Sprite(block.transform, "Picture", ""))
            .Set("itemQty", Label(block.transform, "Qty")).Set("ClickableButton", use)
            .Set("ClickableButtonLabel", use.GetComponentInChildren<UILabel>(true)).Set("UnclickableButton", owned)
            .Set("UnclickableButtonLabel", Label(owned.transform, "Label")).Set("button", use.Add<ButtonScript>());
        use.GetComponent<ButtonScript>().ClickEvent.AddPersistentListener(block, "ItemUse");
        // Each tab's name is both its label and the argument to Refresh. The store adds a Coin tab
        // that the inventory lacks.
        string[] tabs = { "ChessBase", "Chessboard", "Character", "Font", "PlayerHead" };

        GameObject storePanel = Go("StorePanel", root, false);
        var store = storePanel.Add<StoreManager>();
        // Store and inventory each get their own pool. Both are built from the same block prefab
        // and park in the same holder.
        store.itemBlockPool = ItemPool(storePanel.transform, block.gameObject, hidden);
        store.itemListScrollView = storePanel.Add<UIScrollView>();
        store.goodAtlas = atlas;
        store.width = 120;
        Transform storeTabs = Go("Tabs", storePanel.transform).transform;
        foreach (string tab in tabs.Concat(new[] { "Coin" }))
            ScriptButton(storeTabs, tab, tab, store, "Refresh", tab);
        ScriptButton(storePanel.transform, "Close", "關閉", storePanel, "SetActive", false);
        Button(menu.transform, "Store", "商店").Add<OpenPanelButton>().panel = storePanel;

        GameObject inventoryPanel = Go("InventoryPanel", root, false);
        var inventory = inventoryPanel.Add<InventoryManager>();
        inventory.itemBlockPool = ItemPool(inventoryPanel.transform, block.gameObject, hidden);
        inventory.itemListScrollView = inventoryPanel.Add<UIScrollView>();
        inventory.atlasList = new[] { atlas };
        inventory.width = 120;
        // The inventory shares the PlayerHeadUpdate that the head panel's confirm refreshes.
        inventory.playerHead = headUpdate;
        Transform inventoryTabs = Go("Tabs", inventoryPanel.transform).transform;
        foreach (string tab in tabs)
            ScriptButton(inventoryTabs, tab, tab, inventory, "Refresh", tab);
        ScriptButton(inventoryPanel.transform, "Close", "關閉", inventoryPanel, "SetActive", false);
        Button(menu.transform, "Inventory", "背包").Add<OpenPanelButton>().panel = inventoryPanel;

        // The avatar: pick a head and confirm it.
        GameObject headPanel = Go("ChangeHeadPanel", root, false);
        var changeHead = headPanel.Add<ChangeHeadPanel>();
        var heads = new UISprite[3];
        for (int i = 0; i < heads.Length; i++)
        {
            // Heads PlayerHead000 to PlayerHead002, 120 apart along x: 0, 120, 240.
            heads[i] = Sprite(headPanel.transform, "PlayerHead00" + i, "PlayerHead00" + i);
            heads[i].transform.localPosition = new Vector3(120 * i, 0, 0);
            heads[i].gameObject.Add<ButtonScript>().ClickEvent.AddPersistentListener(changeHead, "Select");
        }
        changeHead.Set("currentPlayerHead", head).Set("selectableHeads", heads)
            .Set("selectHalo", Sprite(headPanel.transform, "SelectHalo", "SelectHalo"));
        var confirm = ScriptButton(headPanel.transform, "Confirm", "確定", changeHead, "Confirm");
        // Confirm runs first, then the HUD head rereads it, then the panel closes.
        confirm.ClickEvent.AddPersistentListener(headUpdate, "Refresh");
        confirm.ClickEvent.AddPersistentListener(headPanel, "SetActive", false);
        ScriptButton(headPanel.transform, "Close", "關閉", headPanel, "SetActive", false);
        Button(menu.transform, "ChangeHead", "更換頭像").Add<OpenPanelButton>().panel = headPanel;

        // Daily missions: one row a mission, cloned from the first.
        GameObject dailyPanel = Go("DailyPanel", root, false);
        var daily = dailyPanel.Add<DailyPanel>();
        // The one mission row is built inside Rows. DailyPanel holds it as button.
        var mission = Go("Mission", Go("Rows", dailyPanel.transform).transform).Add<DailyButt>();
        mission.rewardSprite = Reward(mission.transform, "Reward");
        mission.desLabel = Label(mission.transform, "Description");
        mission.collectButton = Button(mission.transform, "Collect", "").GetComponent<UISprite>();
        mission.collectLabel = mission.collectButton.GetComponentInChildren<UILabel>(true);
        mission.collectButton.gameObject.Add<ButtonScript>().ClickEvent.AddPersistentListener(mission, "Collect");
        daily.button = mission;
        ScriptButton(dailyPanel.transform, "Close", "關閉", dailyPanel, "SetActive", false);
        Button(menu.transform, "DailyMissions", "每日任務").Add<OpenPanelButton>().panel = dailyPanel;
        Button(menu.transform, "Checkin", "簽到").Add<OpenPanelButton>().panel = hud.checkinPanel;

        // The profile, with the wins achievement and the weekly rank in sprite digits.
        GameObject profilePanel = Go("ProfilePanel", root, false);
        var profile = profilePanel.Add<MjProfile>();
        Transform p = profilePanel.transform;
        profile.playerName = Label(p, "Name");
        profile.playerLevel = Label(p, "Level");
        profile.playerExp = Label(p, "Exp");
        GameObject bar = Go("ExpBar", p);
        profile.expBar = bar.Add<ControllableBarScript>().Set("slider", bar.Add<UISlider>());
        profile.playerWinCount = Label(p, "Wins");
        profile.playerCoin = Label(p, "Coin");
        profile.playerGem = Label(p, "Gem");
        profile.playerID = Label(p, "ID");
        profile.playerPWD = Label(p, "TransferCode");
        profile.fbBindButton = ScriptButton(p, "BindFacebook", "綁定Facebook", profile, "bindFB").gameObject;
        profile.gBindButton = ScriptButton(p, "BindGoogle", "綁定Google", profile, "bindG").gameObject;
        Label(p, "Victories").gameObject.Add<AchieveLabel>().achieve = "victory";
        GameObject rank = Go("WeeklyRank", p);
        var digits = rank.Add<SpriteNumber>();
        digits.m_HeadText = "Rank_";
        // Five digit slots, Digit0 to Digit4, start with no sprite. m_HeadText is a prefix that
        // the dot's name Rank_Dot shares.
        digits.m_Number = Enumerable.Range(0, 5).Select(i => Sprite(rank.transform, "Digit" + i, "")).ToArray();
        digits.m_Dot = new[] { Sprite(rank.transform, "Dot", "Rank_Dot").gameObject };
        digits.m_Table = rank.Add<UITable>();
        rank.Add<WorldRankUpdate>().Set("spriteNumber", digits);
        ScriptButton(p, "Close", "關閉", profilePanel, "SetActive", false);
        Button(menu.transform, "Profile", "個人資料").Add<OpenPanelButton>().panel = profilePanel;

        // Friends: eight rows that follow the scroll over the whole list, or the empty message.
        GameObject friendPanel = Go("FriendPanel", root, false);
        var friends = friendPanel.Add<ExistFriendPanel>();
        GameObject friendPage = Go("FriendPage", friendPanel.transform);
        GameObject searchPage = Go("SearchPage", friendPanel.transform, false);
        Label(searchPage.transform, "Title", "搜尋好友");
        friends.m_DataScrollView = Go("ScrollView", friendPage.transform);
        friends.myPanel = friends.m_DataScrollView.Add<UIPanel>();
        friends.panelTrans = Go("Content", friends.m_DataScrollView.transform).transform;
        // The row count comes from the length of ExistFriendPanel.buttons. Row i sits at y =
        // -90·i, so the eighth row is at -630.
        for (int i = 0; i < friends.buttons.Length; i++)
        {
            friends.buttons[i] = Add<FriendButt>(friends.panelTrans, "Friend" + i);
            friends.buttons[i].transform.localPosition = new Vector3(0, -90 * i, 0);
            friends.buttons[i].nameLabel = Label(friends.buttons[i].transform, "Name");
        }
        friends.m_emptyDataMessage = Label(friendPage.transform, "Empty", "尚無好友").gameObject;
        friends.sendMail = Go("SendMail", friendPanel.transform, false);
        Transform friendTabs = Go("Tabs", friendPanel.transform).transform;
        // Each tab shows its own page and hides the other. The search tab is also given to the
        // panel as its page-change button.
        var friendTab = Button(friendTabs, "Friends", "好友").Add<ButtonRadioSwitchPanel>();
        friendTab.showPanels = new[] { friendPage };
        friendTab.hidePanels = new[] { searchPage };
        var searchTab = Button(friendTabs, "Search", "搜尋").Add<ButtonRadioSwitchPanel>();
        searchTab.showPanels = new[] { searchPage };
        searchTab.hidePanels = new[] { friendPage };
        friends.m_CahngePageButton = searchTab;
        ScriptButton(friendPage.transform, "ToSearch", "搜尋好友", friends, "OnToSearchButtonClick");
        ScriptButton(friendPanel.transform, "Close", "關閉", friendPanel, "SetActive", false);
        Button(menu.transform, "Friends", "好友").Add<OpenPanelButton>().panel = friendPanel;

        // The custom rooms of the multiplayer server: one row a room, cloned from the template.
        GameObject roomPanel = Go("RoomListPanel", root, false);
        var roomList = Go("Rooms", roomPanel.transform).Add<MjRoomList>();
        roomList.panel = roomPanel.Add<UIPanel>();
        // The room row is an inactive template. MjRoomList clones it per room, and its collider
        // takes clicks on the row.
        var roomRow = Sprite(roomList.transform, "Room", "RoomRow", false).gameObject.Add<MjRoomItem>();
        roomRow.gameObject.Add<BoxCollider>();
        roomRow.availLable = Label(roomRow.transform, "Access");
        roomRow.roundLabel = Label(roomRow.transform, "Games");
        roomRow.timeLabel = Label(roomRow.transform, "Seconds");
        roomRow.playerCountLabel = Label(roomRow.transform, "Seats");
        roomRow.plus = Label(roomRow.transform, "Plus", "+");
        roomRow.dim = Sprite(roomRow.transform, "Dim", "Dim");
        ScriptButton(roomRow.transform, "Players", "玩家", roomRow, "ShowPlayers");
        roomList.template = roomRow;
        GameObject showPlayers = Go("ShowPlayer", roomPanel.transform, false);
        roomList.showPlayer = showPlayers.Add<MjShowPlayer>();
        roomList.showPlayer.host = Label(showPlayers.transform, "Host");
        roomList.showPlayer.players = Label(showPlayers.transform, "Players");
        ScriptButton(showPlayers.transform, "Close", "關閉", showPlayers, "SetActive", false);
        ScriptButton(roomPanel.transform, "Close", "關閉", roomPanel, "SetActive", false);
        Button(menu.transform, "CustomRooms", "自訂房間").Add<OpenPanelButton>().panel = roomPanel;

        // The mahjong game's control holds the language atlases.
        var mahjong = Go("MjGameControl", root).Add<MjGameControl>();
        // UIAtlases and MJAtlases are built from one language list, so index i is the same
        // language in both.
        string[] languages = { "zh-tw", "en", "jp" };
        mahjong.UIAtlases = languages.Select(l => Go("UI_" + l, prefabs).Add<UIAtlas>()).ToArray();
        mahjong.MJAtlases = languages.Select(l => Go("MJ_" + l, prefabs).Add<UIAtlas>()).ToArray();
        Sprite(hudGo.transform, "Logo", "Logo").gameObject.Add<LocalizedSprite>().isUIAtlas = true;
        var banner = Go("Banner", hudGo.transform).Add<SpriteRenderer>();
        banner.gameObject.Add<LocalizedSpriteRender>().sprites = new[] { new Sprite("Banner_zh-tw"), new Sprite("Banner_en") };

        // Options: music and sound, each a slider with ON and OFF toggles.
        GameObject optionsGo = Go("OptionPanel", root, false);
        var options = optionsGo.Add<OptionPanel>();
        foreach (string kind in new[] { "bgm", "sound" })
        {
            Transform optionRow = Go(kind == "bgm" ? "Music" : "Sound", optionsGo.transform).transform;
            var on = Button(optionRow, "ON", "ON").Add<UIToggle>();
            var off = Button(optionRow, "OFF", "OFF").Add<UIToggle>();
            on.value = true;
            // Toggles sharing a group act as one choice. Music uses group 1 and sound uses group
            // 2, so the two rows do not switch each other.
            on.group = off.group = kind == "bgm" ? 1 : 2;
            var slider = Go("Volume", optionRow).Add<UISlider>();
            // A conditional between two method groups has no type in C#. Casting one to
            // EventDelegate.Callback gives it one.
            slider.onChange.Add(new EventDelegate(kind == "bgm" ? (EventDelegate.Callback)options.BGMVolumeChange : options.SoundVolumeChange));
            // Field names are built from the kind, e.g. bgmON, soundOFF, bgmVolume, so renaming a
            // field on OptionPanel breaks this line.
            options.Set(kind + "ON", on).Set(kind + "OFF", off).Set(kind + "Volume", slider);
        }
        ScriptButton(optionsGo.transform, "Close", "關閉", optionsGo, "SetActive", false);
        Button(menu.transform, "Options", "設定").Add<OpenPanelButton>().panel = optionsGo;

        // The setting bar slides open with music, sound, speed, language and exit.
        var settingBar = Go("SettingBar", hudGo.transform).Add<SysSettingBar>();
        settingBar.m_MaxTime = 0.3f;
        // Closed and open positions are 200 apart on y. m_MaxTime gives the slide 0.3 seconds.
        settingBar.m_ClosePos = new Vector3(0, -100, 0);
        settingBar.m_OpenPos = new Vector3(0, 100, 0);
        settingBar.m_MovePanel = Go("Panel", settingBar.transform).transform;
        settingBar.m_SettingButton = Button(settingBar.transform, "Setting", "設定");
        settingBar.m_Arrow = Sprite(settingBar.m_MovePanel, "Arrow", "Arrow");
        settingBar.m_Arrow.gameObject.Add<BoxCollider>();
        settingBar.m_BackWallButton = Button(settingBar.transform, "BackWall", "");
        settingBar.m_fuctionGroup = Go("Functions", settingBar.m_MovePanel);
        Transform functions = settingBar.m_fuctionGroup.transform;
        settingBar.m_MusicButton = Button(functions, "Music", "音樂");
        settingBar.m_musicSwitch = Label(settingBar.m_MusicButton.transform, "Switch");
        settingBar.m_SoundButton = Button(functions, "Sound", "音效");
        settingBar.m_soundSwitch = Label(settingBar.m_SoundButton.transform, "Switch");
        settingBar.m_SpeedButton = Button(functions, "Speed", "速度");
        settingBar.m_speedValue = Label(settingBar.m_SpeedButton.transform, "Value");
        settingBar.m_LanguageButton = Button(functions, "Language", "語言");
        settingBar.m_ExitButton = Button(functions, "Exit", "離開");

        // Credits roll up once shown; the button forwards its click to the panel.
        GameObject creditPanel = Go("CreditPanel", root, false);
        // The credits move on y only, from -300 to 300 over 2 seconds, slowing near the end.
        var roll = Label(creditPanel.transform, "Credits", "暗棋 製作群").gameObject.Add<UIAnimation>();
        roll.animType = UIAnimation.AnimationType.Move;
        roll.easeType = EaseFunction.EaseType.QuadraticOut;
        roll.y = true;
        roll.startPos = new Vector3(0, -300, 0);
        roll.endPos = new Vector3(0, 300, 0);
        roll.duration = 2f;
        creditPanel.Add<CreditPanel>().Set("animation", roll);
        ScriptButton(creditPanel.transform, "Close", "關閉", creditPanel, "SetActive", false);
        Button(menu.transform, "Credits", "製作群").Add<NGUIControlEvents>().Wire("OnClickEvent", creditPanel, "SetActive", true);

        // Help opens and closes by press; a lamp switches between two colours; the character
        // changes at random.
        GameObject help = Label(root, "HelpPanel", "點選棋子翻開，同色棋子可移動或吃子。", false).gameObject;
        // Help opens from the menu button and closes from its own button. Each MultiActivate sets
        // only one target list.
        Button(menu.transform, "Help", "說明").Add<MultiActivate>().ActiveTarget = new[] { help };
        Button(help.transform, "Close", "關閉").Add<MultiActivate>().InactiveTarget = new[] { help };
        var lampColour = Sprite(hudGo.transform, "Lamp", "Lamp").gameObject.Add<UIAnimationColor>();
        // The lamp runs between white and (1, 0.8, 0.2) at speed 0.5.
        lampColour.startColor = new Color(1, 1, 1, 1);
        lampColour.targetColor = new Color(1, 0.8f, 0.2f, 1);
        lampColour.speed = 0.5f;
        var lamp = Button(hudGo.transform, "LampSwitch", "").Add<SwitchScript>();
        lamp.ClickableStateGO = Sprite(lamp.transform, "Off", "Switch_Off").gameObject;
        lamp.ClickedStateGO = Sprite(lamp.transform, "On", "Switch_On", false).gameObject;
        // A click starts the colour move with true, and switching on starts it with false.
        lamp.ClickEvent.AddPersistentListener(lampColour, "StartMove", true);
        lamp.SwitchOnEvent.AddPersistentListener(lampColour, "StartMove", false);
        // i.ToString("00") pads to two digits, giving Character000 to Character013 for 14
        // characters.
        atlas.spriteNames.AddRange(Enumerable.Range(0, 14).Select(i => "Character0" + i.ToString("00")));
        character.atlas = atlas;
        ScriptButton(hudGo.transform, "RandomCharacter", "換角色", hudGo.Add<RandomChageCharacter>().Set("character", character), "RandomChange");

        // Back from a game: the menu shows again (its buttons recheck the coins) and the HUD
        // takes the server's figures.
        refresh.refreshEvents.AddPersistentListener(menu, "SetActive", true);
        refresh.refreshEvents.AddPersistentListener(hud, "ReturnToMenu");

        // The login window opens over the lobby; the HUD shows once the player is in.
        GameObject loginGo = Go("LoginWindow", root);
        var login = loginGo.Add<DarknessChessLogin>();
        login.UID = Label(loginGo.transform, "UID");
        login.InheritCode = Label(loginGo.transform, "InheritCode");
        login.Fail = Label(loginGo.transform, "Fail", "登入失敗", false).gameObject;
        var signIn = Go("SignIn", root, false).Add<SignInFlow>();
        signIn.hud = hud;
        // A successful login activates the HUD and the sign-in flow together.
        login.Success = new[] { hudGo, signIn.gameObject };
        Button(loginGo.transform, "Login", "登入").Add<LoginButton>().Window = login;
        // The HUD starts hidden and stays so until a login succeeds.
        hudGo.SetActive(false);
        ScriptButton(menu.transform, "Logout", "登出", hud, "Logout");
    }

    /// <summary>
    /// A pool whose copies live under a new Items object in the panel and are parked in the shared
    /// inactive holder.
    /// </summary>
    static GameObjectPool ItemPool(Transform panel, GameObject prefab, Transform hidden)
    {
        return Add<GameObjectPool>(panel, "Pool").Set("Prefab", prefab)
            .Set("usingTrans", Go("Items", panel).transform).Set("usableTrans", hidden);
    }

    /// <summary>A reward square: picture, amount, and a tick once claimed.</summary>
    static CheckinButt Reward(Transform parent, string name)
    {
        var reward = Sprite(parent, name, "CheckinDay").gameObject.Add<CheckinButt>();
        // The collider lets the square take presses. The tick stays disabled until a day is
        // claimed.
        reward.gameObject.Add<BoxCollider>();
        reward.mySprite = reward.GetComponent<UISprite>();
        reward.itemSprite = Sprite(reward.transform, "Picture", "");
        reward.tick = Sprite(reward.transform, "Tick", "Tick");
        reward.tick.enabled = false;
        reward.qtyLabel = Label(reward.transform, "Amount");
        return reward;
    }
}
