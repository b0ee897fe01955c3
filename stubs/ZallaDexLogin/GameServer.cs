// Stand-in for the maker's game-server and sign-in SDK (ZallaDexLogin): a plain stand-in. The
// player's server data is read from server.json beside the program (or $DARKCHESS_SERVER) and each
// call changes it as the server would, then answers through the callback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;

public enum MissionType { done, all }

namespace ZallaDexLogin
{
    public delegate void ServerCallback(string error, string message);
    public delegate void ReportCallback(string error, JSONClass message);

    public class PlayerInfo
    {
        public bool canCheckin;
        public int checkinRow;
        public int checkinRewardO;
        public string googleID = "", fbID = "", pass = "";
    }

    public class Reward
    {
        public int amount;
        public int rewardType;
        public int rewardEnum;
        public string item = "";
    }

    public class ExchangeRate
    {
        public string from, to;
        public int pay;
    }

    public class MailData
    {
        public bool isRead;
        public string title;
    }

    public class Friend
    {
        public int id;
        public string name;
    }

    public class Trophy
    {
        public string TrophyName;
        public string field;
    }

    public class DailyMission : Trophy
    {
        public Reward reward;
        public bool collected;
        public bool achieved;
        public string progress;
    }

    public class Ranking
    {
        public string name;
        public int score;
    }

    public enum FriendAction { add, remove }
    public enum StatsAction { earn, spend }
    public enum ItemAction { buy }

    public class StatsQuery
    {
        public StatsAction action; public string stat; public double number;
        public StatsQuery(StatsAction action, string stat, double number) { this.action = action; this.stat = stat; this.number = number; }
    }

    public class ItemQuery
    {
        public ItemAction action; public string itemName; public int qty;
        public ItemQuery(ItemAction action, string itemName, int qty) { this.action = action; this.itemName = itemName; this.qty = qty; }
    }

    public static class GameServer
    {
        public static PlayerInfo playerInfo;
        public static JSONClass playerStats, Achieve, DailyDone, ItemList;
        public static ExchangeRate[] ExchangeRate;
        public static Reward[] CheckinList;
        public static MailData[] Mail;
        public static Friend[] FriendList;
        public static DailyMission[] Daily;
        public static ZallaDexLogin.Trophy[] Trophy;
        public static Texture2D ProfilePic;
        static JSONClass data;
        internal static JSONNode Rooms { get { return data["rooms"]; } }
        internal static bool UnfinishedRoom { get { return data["unfinishedRoom"].AsBool; } }
        static string lang = "zh-tw";
        /// <summary>Reports that the server received, newest last.</summary>
        public static readonly List<JSONClass> reports = new List<JSONClass>();

        static GameServer() { Load(null); }

        /// <summary>Reads the server's data file: the path given, $DARKCHESS_SERVER, or server.json
        /// beside the program.</summary>
        public static void Load(string path)
        {
            path = path ?? Environment.GetEnvironmentVariable("DARKCHESS_SERVER")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.json");
            data = (JSONClass)JSONNode.Parse(File.ReadAllText(path));
            var info = data["playerInfo"];
            playerInfo = new PlayerInfo
            {
                canCheckin = info["canCheckin"].AsBool, checkinRow = info["checkinRow"].AsInt,
                checkinRewardO = info["checkinRewardO"].AsInt, googleID = info["googleID"], fbID = info["fbID"], pass = info["pass"]
            };
            playerStats = (JSONClass)data["playerStats"];
            Achieve = (JSONClass)data["achieve"];
            DailyDone = (JSONClass)data["dailyDone"];
            ItemList = (JSONClass)data["items"];
            ExchangeRate = List(data["exchangeRate"], n => new ExchangeRate { from = n["from"], to = n["to"], pay = n["pay"].AsInt });
            CheckinList = List(data["checkin"], ToReward);
            Mail = List(data["mail"], n => new MailData { isRead = n["isRead"].AsBool, title = n["title"] });
            FriendList = List(data["friends"], n => new Friend { id = n["id"].AsInt, name = n["name"] });
            Trophy = List(data["trophies"], n => new ZallaDexLogin.Trophy { TrophyName = n["TrophyName"], field = n["field"] });
            Daily = List(data["daily"], n => new DailyMission
            {
                TrophyName = n["TrophyName"], field = n["field"], reward = ToReward(n["reward"]),
                collected = n["collected"].AsBool, achieved = n["achieved"].AsBool, progress = n["progress"]
            });
            reports.Clear();
        }

        static T[] List<T>(JSONNode array, Func<JSONNode, T> make)
        {
            var list = new List<T>();
            for (int i = 0; i < array.Count; i++) list.Add(make(array[i]));
            return list.ToArray();
        }

        static Reward ToReward(JSONNode n)
        {
            return new Reward { amount = n["amount"].AsInt, rewardType = n["rewardType"].AsInt, rewardEnum = n["rewardEnum"].AsInt, item = n["item"] };
        }

        static readonly string[] currencies = { "coin", "credit", "gem", "tickC", "tickR", "tickG" };

        static void Credit(Reward r)
        {
            if (r.rewardType == 0) playerStats[currencies[r.rewardEnum]].AsDouble += r.amount;
            else ItemList[r.item].AsInt += 1;
        }

        public static void getMail(ServerCallback cb) { cb(null, "mail:" + Mail.Length); }
        public static void missionQuery(MissionType type, ServerCallback cb) { cb(null, type.ToString()); }
        public static void retreiveLeaderboard(string board, ServerCallback cb) { cb(null, board); }

        public static Ranking[] readLeaderboard(string board)
        {
            return List(data["leaderboard"][board]["records"], n => new Ranking { name = n["name"], score = n["score"].AsInt });
        }
        public static int readMyRank(string board) { return data["leaderboard"][board]["rank"].AsInt; }
        public static int readMyScore(string board) { return data["leaderboard"][board]["score"].AsInt; }

        /// <summary>The lobby's dice check-in: the reward is the dice sum times 100 coins.</summary>
        public static void checkInMJ(int sum, ServerCallback cb)
        {
            playerInfo.checkinRewardO = sum * 100;
            playerStats["coin"].AsDouble += playerInfo.checkinRewardO;
            playerInfo.canCheckin = false;
            cb(null, playerInfo.checkinRewardO.ToString());
        }

        /// <summary>Claims today's reward: credits it, advances the row and clears canCheckin.</summary>
        public static void checkIn(ServerCallback cb)
        {
            if (!playerInfo.canCheckin) { cb("already checked in", null); return; }
            Credit(CheckinList[playerInfo.checkinRow]);
            playerInfo.checkinRow++;
            playerInfo.canCheckin = false;
            cb(null, playerInfo.checkinRow.ToString());
        }

        /// <summary>Collects a finished daily mission's reward once.</summary>
        public static void dailyQuery(string trophyName, ServerCallback cb)
        {
            var d = Daily.FirstOrDefault(x => x.TrophyName == trophyName);
            if (d == null || !d.achieved || d.collected) { cb("cannot collect " + trophyName, null); return; }
            d.collected = true;
            Credit(d.reward);
            cb(null, trophyName);
        }

        public static void statsQuery(StatsQuery q, ServerCallback cb)
        {
            double have = playerStats[q.stat].AsDouble;
            if (q.action == StatsAction.spend && have < q.number) { cb("not enough " + q.stat, null); return; }
            playerStats[q.stat].AsDouble = have + (q.action == StatsAction.earn ? q.number : -q.number);
            cb(null, playerStats[q.stat].Value);
        }

        /// <summary>A buy takes the price of the exchange rate for the item and adds the item.</summary>
        public static void itemQuery(ItemQuery q, ServerCallback cb)
        {
            var rate = ExchangeRate.FirstOrDefault(r => r.to == q.itemName);
            if (rate == null) { cb("no such item " + q.itemName, null); return; }
            string currency = rate.from == "credit" ? "coin" : rate.from;
            double price = rate.pay * q.qty;
            if (playerStats[currency].AsDouble < price) { cb("not enough " + currency, null); return; }
            playerStats[currency].AsDouble -= price;
            ItemList[q.itemName].AsInt += q.qty;
            cb(null, q.itemName);
        }

        public static void friendQuery(FriendAction action, string id, ServerCallback cb)
        {
            var requests = data["friendRequests"] as JSONArray;
            if (requests == null) { requests = new JSONArray(); data["friendRequests"] = requests; }
            requests.Add(id);
            cb(null, action + ":" + id);
        }

        static void Bind(ServerCallback cb, Action<string> set, string id)
        {
            set(id);
            cb(null, id);
        }

        public static void bindFB(ServerCallback cb) { Bind(cb, id => playerInfo.fbID = id, "fb" + playerStats["playerID"].Value); }
        public static void bindG(ServerCallback cb) { Bind(cb, id => playerInfo.googleID = id, "g" + playerStats["playerID"].Value); }

        /// <summary>Applies a battle report: its coins, xp and the mission values it carries.</summary>
        public static void reportBattle(JSONClass report, ReportCallback cb)
        {
            reports.Add((JSONClass)JSONNode.Parse(report.ToString()));
            playerStats["coin"].AsDouble += report["coin"].AsDouble;
            playerStats["xp"].AsDouble += report["xp"].AsDouble;
            foreach (string key in report.Keys)
            {
                var single = report[key];
                if (!(single is JSONClass)) continue;
                if (single["achieve"] != null) Achieve[key].AsDouble = single["dataValueAchieve"].AsDouble;
                if (single["dailyDone"] != null) DailyDone[key].AsDouble = single["dataValueDaily"].AsDouble;
            }
            cb(null, playerStats);
        }

        public static void dailyDoneQuery(ServerCallback cb) { cb(null, DailyDone.ToString()); }
        public static void achieveQuery(ServerCallback cb) { cb(null, Achieve.ToString()); }
        public static void SetLang(string language) { lang = language; }

        /// <summary>The text table of the language set, as JSON.</summary>
        public static void getLanguage(ServerCallback cb) { cb(null, data["language"][lang].ToString()); }
    }
}

namespace ZallaDexAds
{
    /// <summary>Ads are not shown; init only records the key.</summary>
    public static class AdsController
    {
        public static string appKey;
        public static void init(string key) { appKey = key; }
    }
}

/// <summary>The offerwall never credits anything here.</summary>
public static class OfferwallButton
{
    public static void SetGemCallback(Action<int> callback) { }
    public static void SetTapjoyCallback(Action callback) { }
    public static void PreloadTapjoy() { }
}

public class SA_Singleton<T> where T : new()
{
    public static readonly T instance = new T();
}

/// <summary>Local notifications: kept in a list instead of the device's.</summary>
public class UM_NotificationController
{
    public readonly List<string> scheduled = new List<string>();
    public void CancelAllLocalNotifications() { scheduled.Clear(); }
    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        scheduled.Add(title + ": " + message + " in " + seconds + "s");
        return scheduled.Count;
    }
}

namespace ZalladexConnection
{
    /// <summary>The multiplayer server: its rooms come from the same data file.</summary>
    public class MultiplayerNetwork
    {
        public static readonly MultiplayerNetwork instance = new MultiplayerNetwork();

        /// <summary>Action 1 when the server's data says the player left a room unfinished, else 0.</summary>
        public void CheckForUnfinishedRoom(Action<JSONClass> callback)
        {
            var r = new JSONClass();
            r["action"].AsInt = ZallaDexLogin.GameServer.UnfinishedRoom ? 1 : 0;
            callback(r);
        }

        /// <summary>The rooms whose type, time limit and mode are in the comma lists.</summary>
        public void ListRoom(string types, string times, string modes, Action<JSONClass> callback)
        {
            var all = ZallaDexLogin.GameServer.Rooms;
            var rooms = new JSONArray();
            for (int i = 0; i < all.Count; i++)
            {
                var room = all[i];
                if (types.Split(',').Contains(room["roomType"].Value) && times.Split(',').Contains(room["timeLimit"].Value)
                    && modes.Split(',').Contains(room["mode"].Value))
                    rooms.Add(room);
            }
            var r = new JSONClass();
            r["rooms"] = rooms;
            callback(r);
        }
    }
}
