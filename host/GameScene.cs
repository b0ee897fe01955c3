// Scene 3, the dark chess game, built as the scene holds it (shared/scenes.md A1-A7, J7-J10).
using UnityEngine;
using static Build;

/// <summary>
/// Builds the dark chess game scene under one root. Set and Wire name fields and methods by string,
/// so renaming a member on any component here means changing its string too.
/// </summary>
public static class GameScene
{
    public static void Create()
    {
        Transform root = Go("Game").transform;

        // Prefabs live under an inactive holder, so only their copies wake.
        Transform prefabs = Go("Prefabs", root, false).transform;
        // The grid prefab gets a BoxCollider so its copies can take the clicks the game manager
        // hands to the players.
        GameObject gridPrefab = Sprite(prefabs, "Grid", "ChessboardGrid_White").gameObject;
        gridPrefab.Add<BoxCollider>();
        gridPrefab.Add<DarkChessGridBehaviour>();
        UISprite pieceBase = Sprite(prefabs, "Piece", "ChessBase000");
        // The type sprite starts with no sprite name. As a child of the base, it moves and hides
        // with the piece.
        UISprite pieceType = Sprite(pieceBase.transform, "Type", "");
        pieceBase.gameObject.Add<DarkChessUI>().Set("_sprite", pieceBase).Set("typeGO", pieceType.gameObject).Set("sound", "Move");
        // Moving on both x and y over 0.3 seconds, so a piece travels to its new square instead of
        // appearing there.
        UIAnimation drop = pieceBase.gameObject.Add<UIAnimation>();
        drop.animType = UIAnimation.AnimationType.Move;
        drop.x = drop.y = true;
        drop.duration = 0.3f;

        // The board: grids in a 4-column table, pieces on a layer in the same local frame.
        GameObject board = Go("Board", root);
        // Grids and pieces are both under the board, so this one offset places them together and
        // they share the same local frame.
        board.transform.localPosition = new Vector3(-150, 350, 0);
        board.Add<DecorationScript>().Set("sprite", Sprite(board.transform, "Chessboard", ""))
            .Set("equipType", ChessItem.Equipment.EquipType.Chessboard);
        var manager = board.Add<DarkChessGameManager>();
        var judgement = board.Add<DarkChessJudgement>();
        var table = Add<UITable>(board.transform, "GridTable");
        table.columns = 4;
        table.enabled = false;
        // Pieces sit on their own layer beside the grid table. The grid pool can then hand out and
        // take back grids without touching pieces.
        Transform pieceLayer = Go("PieceLayer", board.transform).transform;
        GameObject selectHalo = Sprite(pieceLayer, "SelectHalo", "SelectHalo", false).gameObject;
        selectHalo.Add<SelectHaloScript>();
        GameObject aiHalo = Sprite(pieceLayer, "AIHalo", "AIHalo", false).gameObject;
        // This holder is inactive, so anything a pool parks under it is inactive in the hierarchy
        // whatever its own flag.
        Transform hidden = Go("PoolHolder", root, false).transform;

        var gridPool = Add<GameObjectPool>(root, "GridPool")
            .Set("Prefab", gridPrefab).Set("usingTrans", table.transform).Set("usableTrans", hidden);
        // Neither pool fills itself on Start. The initializer is given both pools below.
        gridPool.executeOnStart = false;
        var chessPool = Add<GameObjectPool>(root, "ChessUIPool")
            .Set("Prefab", pieceBase.gameObject).Set("usingTrans", pieceLayer).Set("usableTrans", hidden);
        chessPool.executeOnStart = false;

        // Players' names and heads.
        var states = Add<PlayersState>(root, "PlayersState");
        // Seat numbers are 1 for red and 2 for black.
        states.redPlayerState = PlayerSeat(states.transform, "RedPlayer", 1);
        states.blackPlayerState = PlayerSeat(states.transform, "BlackPlayer", 2);

        var recorder = Add<DarkChessGameRecorder>(root, "Recorder");
        recorder.manager = manager;
        recorder.playerStates = states;
        recorder.playSpeed = 1f;
        states.judgement = judgement;
        states.recorder = recorder;

        var missions = Add<MissionRecorder>(root, "MissionRecorder");
        Add<XPCoinManager>(root, "XPCoinManager");

        // The seats: two clients (the second plays in the two-player game) and the computer.
        Transform seats = Go("Players", root).transform;
        var player1 = Add<ClientPlayer>(seats, "Player1").Set("judgement", judgement);
        var player2 = Add<ClientPlayer>(seats, "Player2").Set("judgement", judgement);
        var computer = Add<AIPlayer4>(seats, "Computer").Set("judgement", judgement).Set("manager", manager);
        computer.AIHalo = aiHalo;
        computer.debugLabel = Label(seats, "AIDebug");
        // Every seat, the computer included, reports its flip, move and attack to the recorder,
        // the missions and the judgement, in that order.
        foreach (DarkChessPlayer player in new DarkChessPlayer[] { player1, player2, computer })
        {
            foreach (string action in new[] { "flip", "move", "attack" })
            {
                // Get reads the player's member named by the action string, so each player type
                // needs fields called flip, move and attack.
                object act = player.Get(action);
                act.Wire("darkChessGridEvent", recorder, "RecordAction");
                act.Wire("darkChessGridEvent", missions, "MissionCheck");
                // Only a move advances the draw count; a flip or an attack resets it. The
                // judgement's limit is set to 50 below.
                act.Wire("darkChessGridEvent", judgement, action == "move" ? "SetDrawStep" : "ResetDrawStep");
            }
        }
        // Grid clicks reach only the two client players. The computer acts without them.
        manager.Wire("gridClickActions", player1, "PlayerActions");
        manager.Wire("gridClickActions", player2, "PlayerActions");
        manager.Set("usingGridTrans", table.transform);

        // HUD: whose turn, the countdown, the draw counter, surrender and the menu.
        Transform hud = Go("HUD", root).transform;
        GameObject timeBall = Go("TimeBall", hud);
        var timer = timeBall.Add<CountDownTimer>();
        var ball = timeBall.Add<TimeBallScript>()
            .Set("leftArrow", Sprite(timeBall.transform, "RedArrow", "Arrow_Left", false).gameObject)
            .Set("rightArrow", Sprite(timeBall.transform, "BlackArrow", "Arrow_Right", false).gameObject)
            .Set("countDownLabel", Label(timeBall.transform, "Seconds", "15"));
        timer.Wire("PeriodEvent", ball, "SetLabel");
        // When the countdown runs out, the side to move is made to surrender.
        timer.Wire("CountDownFinishedEvent", judgement, "ForceSurrender");
        UILabel drawStep = Label(hud, "DrawStep", "");
        var controls = Go("Controls", hud).Add<GamePlayController>();
        // Its starting text is replaced on every turn change through SetText below.
        var surrender = Button(controls.transform, "Surrender", "紅方認輸").Add<SurrenderButtonScript>();
        surrender.ClickEvent.AddPersistentListener(judgement, "Surrender");

        judgement.states = states;
        judgement.Set("selectHalo", selectHalo).Set("drawStepLabel", drawStep).Set("maxDrawStep", 50);
        judgement.Wire("ChangeTurnEvent", ball, "SetArrow");
        // StopCountDown is added before StartCountDown, so each turn change stops the old clock
        // before the next one starts.
        judgement.Wire("ChangeTurnEvent", timer, "StopCountDown", false);
        judgement.Wire("ChangeTurnEvent", timer, "StartCountDown");
        judgement.Wire("ChangeTurnEvent", controls, "Show");
        judgement.Wire("ChangeTurnEvent", surrender, "SetText");
        judgement.Wire("ChangeTurnEvent", judgement, "CostCoin");

        // The end of a game: who won, the result panel, the charge, the report and the record.
        GameObject winner = Go("WinnerText", hud, false);
        var winnerText = winner.Add<WinnerText>()
            .Set("blackLabelGO", Label(winner.transform, "Black", "黑方", false).gameObject)
            .Set("redLabelGO", Label(winner.transform, "Red", "紅方", false).gameObject)
            .Set("victorLabelGO", Label(winner.transform, "Victory", "勝利", false).gameObject)
            .Set("drawLabelGO", Label(winner.transform, "Draw", "和局", false).gameObject)
            .Set("surrenderLabelGO", Label(winner.transform, "Surrender", "投降", false).gameObject);
        GameObject result = Go("ResultPanel", hud, false);
        var resultPanel = result.Add<GameResultPanel>()
            .Set("judgement", judgement).Set("manager", manager)
            .Set("blackRemain", RemainTroops(result.transform, "BlackRemain", "Black"))
            .Set("redRemain", RemainTroops(result.transform, "RedRemain", "Red"))
            .Set("resultTitle", Label(result.transform, "Title"))
            .Set("playerLevel", Label(result.transform, "Level"))
            .Set("playerExp", Label(result.transform, "Exp"))
            .Set("rewardCoin", Label(result.transform, "Reward"))
            .Set("bonusLabel", Label(result.transform, "Bonus"));
        GameObject expBar = Go("ExpBar", result.transform);
        resultPanel.Set("expBar", expBar.Add<ControllableBarScript>().Set("slider", expBar.Add<UISlider>()));

        GameObject menu = Go("MenuBox", hud, false);
        var menuBox = menu.Add<MenuBox>();
        var background = Sprite(hud, "SystemBackground", "Background", false).gameObject.Add<SystemBackground>();
        var initializer = Go("Initializer", root).Add<GameInitializer>();
        var sceneManager = Go("SceneManager", root).Add<MySceneManagerInstance>();
        // The menu: a rematch or watching the game just played close the menu and the result;
        // leaving unloads the game; resuming closes the menu.
        var replay = ScriptButton(menu.transform, "Replay", "再來一局", initializer, "ReInit");
        // ReplayCost is added after ReInit on the same click.
        replay.ClickEvent.AddPersistentListener(initializer, "ReplayCost");
        var watch = ScriptButton(menu.transform, "PlayRecord", "觀看記錄", initializer, "RecorderPlayBuild");
        // PlayInit is added before Play, so a replay is set up before it starts.
        watch.ClickEvent.AddPersistentListener(recorder, "PlayInit");
        watch.ClickEvent.AddPersistentListener(recorder, "Play");
        // Rematch and watching hide the result and the winner text. Resuming leaves them as they
        // are.
        foreach (var button in new[] { replay, watch })
        {
            button.ClickEvent.AddPersistentListener(result, "SetActive", false);
            button.ClickEvent.AddPersistentListener(winner, "SetActive", false);
        }
        var resume = ScriptButton(menu.transform, "ResumeGame", "繼續", menuBox, "CloseBox");
        foreach (var button in new[] { replay, watch, resume })
        {
            button.ClickEvent.AddPersistentListener(menuBox, "CloseBox");
            button.ClickEvent.AddPersistentListener(background, "CloseBox");
        }
        menuBox.ReplayButton = replay.GetComponent<UISprite>();
        menuBox.PlayRecordButton = watch.GetComponent<UISprite>();
        menuBox.ResumeGameButton = resume.GetComponent<UISprite>();
        // UnloadScene is given 3, the number of this scene.
        menuBox.ExitGameButton = ScriptButton(menu.transform, "ExitGame", "離開", sceneManager, "UnloadScene", 3).GetComponent<UISprite>();
        var openMenu = ScriptButton(controls.transform, "Menu", "選單", background, "ShowBox", 128f);
        // The menu opens here with 2 and at the end of a game with 1. MenuBox decides what the
        // number selects.
        openMenu.ClickEvent.AddPersistentListener(menuBox, "ShowBox", 2);
        ScriptButton(menu.transform, "Quit", "結束遊戲", initializer, "QuitGame");

        // The end of a game stops the clock and the computer first, then shows and records the
        // outcome.
        judgement.Wire("EndGameEvent", timer, "StopCountDown", false);
        judgement.Wire("EndGameEvent", computer, "StopAIPlayer");
        judgement.Wire("EndGameEvent", winner, "SetActive", true);
        judgement.Wire("EndGameEvent", winnerText, "Win");
        judgement.Wire("EndGameEvent", recorder, "RecordWinner");
        judgement.Wire("EndGameEvent", judgement, "WinReward");
        judgement.Wire("EndGameEvent", resultPanel, "SetResult");
        judgement.Wire("EndGameEvent", result, "SetActive", true);
        judgement.Wire("EndGameEvent", background, "ShowBox", 128f);
        judgement.Wire("EndGameEvent", menuBox, "ShowBox", 1);
        // The export is added after RecordWinner, so the record already holds the winner when it
        // is written out.
        judgement.Wire("EndGameEvent", recorder, "ExportRecord3");
        // The end of a replay shows the winner again but pays no reward and opens no result panel.
        recorder.Wire("EndEvent", winner, "SetActive", true);
        recorder.Wire("EndEvent", winnerText, "Win");

        // Replaying a record: the first position face down, then each action in turn.
        var playRecord = ScriptButton(hud, "PlayRecord", "播放", initializer, "RecorderPlayBuild");
        // Hidden at build time. The initializer holds it as playRecordButton.
        playRecord.gameObject.SetActive(false);
        playRecord.ClickEvent.AddPersistentListener(recorder, "PlayInit");
        playRecord.ClickEvent.AddPersistentListener(recorder, "Play");

        initializer.Set("GridPool", gridPool).Set("ChessUIPool", chessPool).Set("chessGameManager", manager)
            .Set("judgement", judgement).Set("recorder", recorder).Set("AIPlayer", computer).Set("playRecordButton", playRecord);
        // Players holds only the two clients. The computer is passed separately as AIPlayer.
        initializer.Players = new DarkChessPlayer[] { player1, player2 };
        // Init order: the judgement, both clients, the computer, then StartGame last, once every
        // seat is ready.
        initializer.Wire("OtherInitEvent", judgement, "Init");
        initializer.Wire("OtherInitEvent", player1, "Init");
        initializer.Wire("OtherInitEvent", player2, "Init");
        initializer.Wire("OtherInitEvent", computer, "AIInit");
        initializer.Wire("OtherInitEvent", judgement, "StartGame");

        // The developer hooks, as a debug strip.
        Transform debug = Go("Debug", hud).transform;
        ScriptButton(debug, "AssignState", "AssignState", initializer, "AssignState");
        ScriptButton(debug, "FlipAll", "FlipAll", judgement, "FlipAll");
        ScriptButton(debug, "TestWin", "TestWin", judgement, "TestWin");
    }

    /// <summary>
    /// One seat's state with its name label and head sprite. The head starts with no sprite name.
    /// </summary>
    static PlayerState PlayerSeat(Transform parent, string name, int number)
    {
        var state = Add<PlayerState>(parent, name);
        state.number = number;
        state.PlayerNickLabel = Label(state.transform, "Name");
        state.PlayerHead = Sprite(state.transform, "Head", "");
        return state;
    }

    /// <summary>
    /// One side's captured-or-left piece icons, one row per kind. kinds and counts must stay the
    /// same length, seven.
    /// </summary>
    static RemainTroopsResult RemainTroops(Transform parent, string name, string side)
    {
        var result = Add<RemainTroopsResult>(parent, name);
        string[] kinds = { "King", "Si", "Shun", "Car", "Horse", "Soilder", "Cannon" };
        // 1+2+2+2+2+5+2 = 16 icons, one per piece of a side.
        int[] counts = { 1, 2, 2, 2, 2, 5, 2 };
        var rows = new RemainTroopsCount[7];
        for (int k = 0; k < 7; k++)
        {
            rows[k] = Add<RemainTroopsCount>(result.transform, kinds[k]);
            var icons = new UISprite[counts[k]];
            for (int i = 0; i < icons.Length; i++)
                icons[i] = Sprite(rows[k].transform, kinds[k] + i, "Font000_" + side + kinds[k]);
            rows[k].Set("sprites", icons);
        }
        return result.Set("counts", rows);
    }
}
