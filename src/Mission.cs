/*
 * Tracks the current game's missions, built from server trophy records, and collects their
 * progress into a JSON report sent after the game. MissionList is a lazily created singleton.
 * Build maps each trophy field to a MyMission subclass through CreateMission, and ReporterInit
 * starts the report. CheckAllMissions takes either a game action or an array of remaining counts
 * and writes an entry for each mission that reports progress. It then drops that mission, so each
 * mission counts at most once per game. Subclasses override CheckFinish or ResultFinish, and the
 * base versions return 0, meaning no progress.
 */
using UnityEngine;
using System.Collections.Generic;
using ZallaDexLogin;
using SimpleJSON;

public class MissionList {
    private static MissionList _instance;

    #region Instance
    public static MissionList instance {
        get {
            if (_instance == null) {
                _instance = new MissionList();
            }
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Valid only after Build, since missions is null until then.
    /// </summary>
    public int Count {
        get {
            return missions.Count;
        }
    }

    private HashSet<MyMission> missions;
    private HashSet<MyMission> finished;

    private DarkChessJudgement judgement;
    private ClientPlayer player;

    /// <summary>
    /// The report under construction. It is null before ReporterInit and again after the
    /// parameterless ReportBattle.
    /// </summary>
    private JSONClass result;

    /// <summary>
    /// Replaces both sets, so the previous game's missions and their counters are discarded. A
    /// field that CreateMission does not know yields null and is skipped.
    /// </summary>
    public void Build(Trophy[] trophies) {
        missions = new HashSet<MyMission>();
        finished = new HashSet<MyMission>();
        MyMission m = null;
        for (int i = 0; i < trophies.Length; i++) {
            if ((m = CreateMission(trophies[i].field)) != null) {
                missions.Add(m);
            }
        }
    }

    /// <summary>
    /// Resets the totals. The gem value is copied from the saved amount at this moment.
    /// </summary>
    public void ReporterInit() {
        result = new JSONClass();
        result["baccarat"].AsBool = true;
        result["xp"].AsFloat = 0;
        result["coin"].AsDouble = 0;
		result ["gem"].AsDouble = MjSave.instance.gem;
		result ["map"].AsInt = 0;
		result ["winner"].AsInt = 0;
    }

    /// <summary>
    /// Unlike CheckAllMissions, this does not create the report, so ReporterInit must have run.
    /// </summary>
    public void CostCoin(double coin) {
		result["coin"].AsDouble -= coin;
    }

    /// <summary>
    /// Overwrites the totals rather than adding to them.
    /// </summary>
    public void SetXPAndCoin(float xp, double coin) {
        result["xp"].AsFloat = xp;
        result["coin"].AsDouble = coin;
    }

    #region Check
    /// <summary>
    /// Missions are gathered in finished instead of removed inside the loop, because changing a
    /// HashSet during foreach throws.
    /// </summary>
    public void CheckAllMissions(DarkChessAction action) {
        int progress = 0;
        if (result == null) {
            ReporterInit();
        }
        foreach (MyMission mission in missions) {
            if ((progress = mission.CheckFinish(action, judgement, player)) > 0) {
				JSONClass single = new JSONClass();
				single["updateSetting"].AsBool = true;
                Debug.Log("Mission id : " + mission.name + ", Mission field : " +mission.field);


				// Progress is added to the server's stored value. For example, a stored 3 plus
				// progress 1 gives dataValue 4.
				single["dataValue"].AsDouble = GameServer.Achieve[mission.field].AsDouble + progress;
				single["dataType"] = "number";

                // An 'M' name marks an achievement entry. A 'D' name instead adds a daily value
                // based on the server's daily data.
                if (mission.name[0] == 'M') {
					single["achieve"] = "2";
					single["dataValueAchieve"].AsDouble = GameServer.Achieve[mission.field].AsDouble + progress;
                    Debug.Log("Finished " + mission.name);
                }
                if (mission.name[0] == 'D') {
                    single["dailyDone"] = "1";
					single["dataValueDaily"].AsDouble = GameServer.DailyDone[mission.field].AsDouble + progress;
                    Debug.Log("Finished " + mission.name);
                }
				// The entry is keyed by the mission's field, so each field appears once in the
				// report.
				result [mission.field] = single;
                finished.Add(mission);
            }
        }
		// Removes the completed missions, so later checks in the same game skip them.
		missions.ExceptWith(finished);
		finished.Clear ();
    }

    /// <summary>
    /// Same reporting as the action overload, but progress comes from ResultFinish with the
    /// remaining counts.
    /// </summary>
    public void CheckAllMissions(int[] remain) {
        int progress = 0;
        if (result == null) {
            ReporterInit();
        }
        foreach (MyMission mission in missions) {
            if ((progress = mission.ResultFinish(remain)) > 0) {
				JSONClass single = new JSONClass();
				single["updateSetting"].AsBool = true;
                Debug.Log("Mission id : " + mission.name + ", Mission field : " +mission.field);


				single["dataValue"].AsDouble = GameServer.Achieve[mission.field].AsDouble + progress;
				single["dataType"] = "number";

                if (mission.name[0] == 'M') {
					single["achieve"] = "2";
					single["dataValueAchieve"].AsDouble = GameServer.Achieve[mission.field].AsDouble + progress;
                    Debug.Log("Finished " + mission.name);
                }
                if (mission.name[0] == 'D') {
                    single["dailyDone"] = "1";
					single["dataValueDaily"].AsDouble = GameServer.DailyDone[mission.field].AsDouble + progress;
                    Debug.Log("Finished " + mission.name);
                }
				result [mission.field] = single;
                finished.Add(mission);
            }
        }
		missions.ExceptWith(finished);
		finished.Clear ();
    }
    #endregion

    /// <summary>
    /// Adds to the running total. The report must already exist.
    /// </summary>
    public void AddXP(int xp) {
        result["xp"].AsFloat += xp;
        Debug.Log("xp + " + xp);
    }

    public void AddCoin(int coin) {
        result["coin"].AsDouble += coin;
    }

    public void SetJudgement(DarkChessJudgement judgement) {
        this.judgement = judgement;
    }

    public void SetPlayer(ClientPlayer player) {
        this.player = player;
    }

    /// <summary>
    /// Maps a trophy field string to its mission. Any other string returns null.
    /// </summary>
    public MyMission CreateMission(string field) {
        MyMission mission = null;
        switch (field) {
            #region Mission
            case "killmyblackking":
                mission = new KillMyBlackKing();
                break;
            case "killmyredking":
                mission = new KillMyRedKing();
                break;
            case "shootmyking":
                mission = new ShootMyKing();
                break;
            case "soilderkillking":
                mission = new SoilderKillKing();
                break;
            case "horsekillsoilder":
                mission = new HorseKillSoilder();
                break;
            case "bigcannondoctrine":
                mission = new BigCannonDoctrine();
                break;
            #endregion
            #region DailyMission
            case "flipking":
                mission = new FlipKing();
                break;
            case "flipshi":
                mission = new FlipShi();
                break;
            case "flipshun":
                mission = new FlipShun();
                break;
            case "flipcar":
                mission = new FlipCar();
                break;
            case "fliphorse":
                mission = new FlipHorse();
                break;
            case "flipsoilder":
                mission = new FlipSoilder();
                break;
            case "flipcannon":
                mission = new FlipCannon();
                break;
            case "kingnodead":
                mission = new KingNoDead();
                break;
            case "sinodead":
                mission = new SiNoDead();
                break;
            case "shunnodead":
                mission = new ShunNoDead();
                break;
            case "carnodead":
                mission = new CarNoDead();
                break;
            case "horsenodead":
                mission = new HorseNoDead();
                break;
            case "soildernodead":
                mission = new SoilderNoDead();
                break;
            case "cannonnodead":
                mission = new CannonNoDead();
                break;
            #endregion
            default:
                break;
        }
        return mission;
    }
	/// <summary>
	/// Passed as the callback for the daily and achievement queries, and ignores their replies.
	/// </summary>
	public void DailyMissionCallBack(string err, string message)
	{
	}

    /// <summary>
    /// After the report returns, daily and achievement data are queried again whatever the error.
    /// The next game starts a new report.
    /// </summary>
    public void ReportBattle() {
        GameServer.reportBattle(result, OnBattleReport);
        result = null;
    }
    /// <summary>
    /// Sends the given report and leaves the stored report untouched.
    /// </summary>
    public void ReportBattle(JSONClass report) {
        GameServer.reportBattle(report, OnBattleReport);
    }

    private void OnBattleReport(string error, JSONClass message) {
        GameServer.dailyDoneQuery(DailyMissionCallBack);
        GameServer.achieveQuery(DailyMissionCallBack);
    }
}

/// <summary>
/// The name's first letter picks the entry kind in CheckAllMissions. The field is both the report
/// key and the key into the server's data. Both base checks return 0.
/// </summary>
public class MyMission {
    public MyMission(string name, string field) {
        this.name = name;
        this.field = field;
    }

    public string name { get; protected set; }
    public string field { get; protected set; }

    public virtual int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        return 0;
    }

    public virtual int ResultFinish(int[] remain) {
        return 0;
    }
}

/**
    一般任務
**/

public class KillMyBlackKing : MyMission {
    public KillMyBlackKing() : base("M00101", "killmyblackking") { }

    /// <summary>
    /// Counts only while the side to move differs from the player's color, which includes a Neutral
    /// turn before sides are set. It returns 1 when a RedSoilder attacks a BlackKing. The name test
    /// runs first, so non-attack actions never touch targetGrid.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        int finish = 0;
        if (action == null || judgement == null || player == null) {
            return 0;
        }
        if (judgement.ColorTurn != player.GetColor()) {
            if (action.name == "Attack" && action.selectedGrid.chessType.GetType() == typeof(RedSoilder) && action.targetGrid.chessType.GetType() == typeof(BlackKing)) {
                finish++;
            }
        }
        return finish;
    }
}

public class KillMyRedKing : MyMission {
    public KillMyRedKing() : base("M00102", "killmyredking") { }

    /// <summary>
    /// Mirror of KillMyBlackKing: a BlackSoilder attacking a RedKing while the side to move is not
    /// the player's.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        int finish = 0;
        if (action == null || judgement == null || player == null) {
            return 0;
        }
        if (judgement.ColorTurn != player.GetColor()) {
            if (action.name == "Attack" && action.selectedGrid.chessType.GetType() == typeof(BlackSoilder) && action.targetGrid.chessType.GetType() == typeof(RedKing)) {
                finish++;
            }
        }
        return finish;
    }
}

public class ShootMyKing : MyMission {
    public ShootMyKing() : base("M00103", "shootmyking") { }

    /// <summary>
    /// Counts a cannon of either color taking the opposing king while the side to move is not the
    /// player's.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        int finish = 0;
        if (action == null || judgement == null || player == null) {
            return 0;
        }
        if (judgement.ColorTurn != player.GetColor()) {
            if (action.name == "Attack") { 
                if ((action.selectedGrid.chessType.GetType() == typeof(BlackCannon) && action.targetGrid.chessType.GetType() == typeof(RedKing))
                    || (action.selectedGrid.chessType.GetType() == typeof(RedCannon) && action.targetGrid.chessType.GetType() == typeof(BlackKing))) {
                    finish++;
                }
            }
        }
        return finish;
    }
}

public class SoilderKillKing : MyMission {
    public SoilderKillKing() : base("M00104", "soilderkillking") { }

    /// <summary>
    /// Unlike the king checks above, this counts only while the side to move equals the player's
    /// color and is not Neutral.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        int finish = 0;
        if (action == null || judgement == null || player == null) {
            return 0;
        }
        if (judgement.ColorTurn != DarkChessColor.Neutral && judgement.ColorTurn == player.GetColor()) {
            if (action.name == "Attack") { 
                if ((action.selectedGrid.chessType.GetType() == typeof(BlackSoilder) && action.targetGrid.chessType.GetType() == typeof(RedKing))
                   || (action.selectedGrid.chessType.GetType() == typeof(RedSoilder) && action.targetGrid.chessType.GetType() == typeof(BlackKing))) {
                    finish++;
                }
            }
        }
        return finish;
    }
}

public class HorseKillSoilder : MyMission {
    public HorseKillSoilder() : base("M00105", "horsekillsoilder") { }

    /// <summary>
    /// Counts a horse taking the opposing soldier under the same turn rule as SoilderKillKing.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        int finish = 0;
        if (action == null || judgement == null || player == null) {
            return 0;
        }
        if (judgement.ColorTurn != DarkChessColor.Neutral && judgement.ColorTurn == player.GetColor()) {
            if (action.name == "Attack") { 
                if ((action.selectedGrid.chessType.GetType() == typeof(BlackHorse) && action.targetGrid.chessType.GetType() == typeof(RedSoilder))
                    || (action.selectedGrid.chessType.GetType() == typeof(RedHorse) && action.targetGrid.chessType.GetType() == typeof(BlackSoilder))) {
                    finish++;
                }
            }
        }
        return finish;
    }
}

public class BigCannonDoctrine : MyMission {
    /// <summary>
    /// Persists across calls for the life of this instance, and only a new Build resets it.
    /// </summary>
    private int count = 0;
    private int times = 5;
    public BigCannonDoctrine() : base("M00107", "bigcannondoctrine") { }

    /// <summary>
    /// Every matching cannon attack adds one. From the fifth attack on, this returns 1, after which
    /// CheckAllMissions removes the mission.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        if (action == null || judgement == null || player == null) {
            return 0;
        }
        if (judgement.ColorTurn != DarkChessColor.Neutral && judgement.ColorTurn == player.GetColor()) {
            if (action.name == "Attack") {
                if (action.selectedGrid.chessType.GetType() == typeof(BlackCannon) || action.selectedGrid.chessType.GetType() == typeof(RedCannon)) {
                    count++;
                }
            }
        }
        if (count >= times) {
            return 1;
        }
        return 0;
    }
}

/**
    每日任務
**/
public class FlipKing : MyMission {
    public FlipKing() : base("D00201", "flipking") { }

    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player) {
        int finish = 0;
        if (action == null || judgement == null || player == null) {
            return 0;
        }
        #region FlipKing
        // Applies only on the player's own turn while TurnNum is 0 or 1. The flipped piece must
        // match the player's color, or the player must still be Neutral. For example, flipping a
        // RedKing at turn 0 before sides are set returns 1. The selected grid must hold a piece
        // for any action reaching the color test.
        if (judgement.Players[judgement.TurnNum % judgement.Players.Length] == player && judgement.TurnNum <= 1) {
            if (action.selectedGrid.chessType.color == player.GetColor() || player.GetColor() == DarkChessColor.Neutral) {
                if (action.name == "Flip") {
                    if (action.selectedGrid.chessType.GetType() == typeof(BlackKing) || action.selectedGrid.chessType.GetType() == typeof(RedKing)) {
                        finish++;
                    }
                }
            }
        }
        #endregion
        return finish;
    }
}
