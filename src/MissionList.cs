/*
 * Defines missions, each built on MyMission with an ID code and a key. The Flip missions score a
 * single action in CheckFinish. They return 1 when the current player, on turn number 0 or 1,
 * flips a piece of one rank in their own color, or in either color for a Neutral player, and 0
 * otherwise. The NoDead missions score a finished game in ResultFinish by returning one entry of
 * the remain array at a fixed index: 0 for King, then Si, Shun, Car, Horse, Soilder, and 6 for
 * Cannon.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlipShi : MyMission
{
    public FlipShi() : base("M00202", "flipshi") { }

    /// <summary>
    /// Any null argument gives 0. Otherwise it counts 1 only when all of these hold. The player
    /// must be the one TurnNum selects, and TurnNum must be 0 or 1. The flipped piece must match
    /// the player's color, or the player is Neutral. The action must be a Flip, and the piece's
    /// exact type must be BlackSi or RedSi.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player)
    {
        int ret = 0;
        if (action == null || judgement == null || player == null)
        {
            return 0;
        }
        // The turn owner is Players[TurnNum % Players.Length]; with two players, TurnNum 1 selects
        // Players[1].
        if (judgement.Players[judgement.TurnNum % judgement.Players.Length] == player && judgement.TurnNum <= 1)
        {
            // selectedGrid's type is the piece the flip reveals, and a Neutral player accepts
            // either color.
            if (action.selectedGrid.chessType.color == player.GetColor() || player.GetColor() == DarkChessColor.Neutral)
            {
                if (action.name == "Flip")
                {
                    if (action.selectedGrid.chessType.GetType() == typeof(BlackSi) || action.selectedGrid.chessType.GetType() == typeof(RedSi))
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }
}

public class FlipShun : MyMission
{
    public FlipShun() : base("M00203", "flipshun") { }

    /// <summary>
    /// Same checks as FlipShi, matching BlackShun or RedShun.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player)
    {
        int ret = 0;
        if (action == null || judgement == null || player == null)
        {
            return 0;
        }
        if (judgement.Players[judgement.TurnNum % judgement.Players.Length] == player && judgement.TurnNum <= 1)
        {
            if (action.selectedGrid.chessType.color == player.GetColor() || player.GetColor() == DarkChessColor.Neutral)
            {
                if (action.name == "Flip")
                {
                    if (action.selectedGrid.chessType.GetType() == typeof(BlackShun) || action.selectedGrid.chessType.GetType() == typeof(RedShun))
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }
}

public class FlipCar : MyMission
{
    public FlipCar() : base("M00204", "flipcar") { }

    /// <summary>
    /// Same checks as FlipShi, matching BlackCar or RedCar.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player)
    {
        int ret = 0;
        if (action == null || judgement == null || player == null)
        {
            return 0;
        }
        if (judgement.Players[judgement.TurnNum % judgement.Players.Length] == player && judgement.TurnNum <= 1)
        {
            if (action.selectedGrid.chessType.color == player.GetColor() || player.GetColor() == DarkChessColor.Neutral)
            {
                if (action.name == "Flip")
                {
                    if (action.selectedGrid.chessType.GetType() == typeof(BlackCar) || action.selectedGrid.chessType.GetType() == typeof(RedCar))
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }
}

public class FlipHorse : MyMission
{
    public FlipHorse() : base("M00205", "fliphorse") { }

    /// <summary>
    /// Same checks as FlipShi, matching BlackHorse or RedHorse.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player)
    {
        int ret = 0;
        if (action == null || judgement == null || player == null)
        {
            return 0;
        }
        if (judgement.Players[judgement.TurnNum % judgement.Players.Length] == player && judgement.TurnNum <= 1)
        {
            if (action.selectedGrid.chessType.color == player.GetColor() || player.GetColor() == DarkChessColor.Neutral)
            {
                if (action.name == "Flip")
                {
                    if (action.selectedGrid.chessType.GetType() == typeof(BlackHorse) || action.selectedGrid.chessType.GetType() == typeof(RedHorse))
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }
}

public class FlipSoilder : MyMission
{
    public FlipSoilder() : base("M00206", "flipsoilder") { }

    /// <summary>
    /// Same checks as FlipShi, matching BlackSoilder or RedSoilder.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player)
    {
        int ret = 0;
        if (action == null || judgement == null || player == null)
        {
            return 0;
        }
        if (judgement.Players[judgement.TurnNum % judgement.Players.Length] == player && judgement.TurnNum <= 1)
        {
            if (action.selectedGrid.chessType.color == player.GetColor() || player.GetColor() == DarkChessColor.Neutral)
            {
                if (action.name == "Flip")
                {
                    if (action.selectedGrid.chessType.GetType() == typeof(BlackSoilder) || action.selectedGrid.chessType.GetType() == typeof(RedSoilder))
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }
}

public class FlipCannon : MyMission
{
    public FlipCannon() : base("M00207", "flipcannon") { }

    /// <summary>
    /// Same checks as FlipShi, matching BlackCannon or RedCannon.
    /// </summary>
    public override int CheckFinish(DarkChessAction action, DarkChessJudgement judgement, ClientPlayer player)
    {
        int ret = 0;
        if(action == null || judgement == null || player == null)
        {
            return 0;
        }
        if (judgement.Players[judgement.TurnNum % judgement.Players.Length] == player && judgement.TurnNum <= 1)
        {
            if (action.selectedGrid.chessType.color == player.GetColor() || player.GetColor() == DarkChessColor.Neutral)
            {
                if (action.name == "Flip")
                {
                    if (action.selectedGrid.chessType.GetType() == typeof(BlackCannon) || action.selectedGrid.chessType.GetType() == typeof(RedCannon))
                    {
                        ret++;
                    }
                }
            }
        }

        return ret;
    }
}

public class KingNoDead : MyMission
{
    public KingNoDead() : base("M00601", "kingnodead") { }

    /// <summary>
    /// remain is read by rank index; KingNoDead takes index 0 and returns that value unchanged.
    /// </summary>
    public override int ResultFinish(int[] remain)
    {
        return remain[0];
    }
}

public class SiNoDead : MyMission
{
    public SiNoDead() : base("M00602", "sinodead") { }

    /// <summary>
    /// Index 1, for Si.
    /// </summary>
    public override int ResultFinish(int[] remain)
    {
        return remain[1];
    }
}

public class ShunNoDead : MyMission
{
    public ShunNoDead() : base("M00603", "shunnodead") { }

    /// <summary>
    /// Index 2, for Shun.
    /// </summary>
    public override int ResultFinish(int[] remain)
    {
        return remain[2];
    }
}

public class CarNoDead : MyMission
{
    public CarNoDead() : base("M00604", "carnodead") { }

    /// <summary>
    /// Index 3, for Car.
    /// </summary>
    public override int ResultFinish(int[] remain)
    {
        return remain[3];
    }
}

public class HorseNoDead : MyMission
{
    public HorseNoDead() : base("M00605", "horsenodead") { }

    /// <summary>
    /// Index 4, for Horse.
    /// </summary>
    public override int ResultFinish(int[] remain)
    {
        return remain[4];
    }
}

public class SoilderNoDead : MyMission
{
    public SoilderNoDead() : base("M00606", "soildernodead") { }

    /// <summary>
    /// Index 5, for Soilder.
    /// </summary>
    public override int ResultFinish(int[] remain)
    {
        return remain[5];
    }
}

public class CannonNoDead : MyMission
{
    public CannonNoDead() : base("M00607", "cannonnodead") { }

    /// <summary>
    /// Index 6, the highest read here, so remain needs at least seven entries for this mission.
    /// </summary>
    public override int ResultFinish(int[] remain)
    {
        return remain[6];
    }
}
