/*
 * Maps piece names to shared DarkChessType instances. Each of the fourteen kinds exists once, in
 * one of two static arrays. CreateChessType looks a name up by a fixed index, and CreateAllType
 * builds the 32-entry starting set by repeated lookups. Because instances are shared, every entry
 * of the same kind is the same object, so any change made through one reference shows in all of
 * them.
 */
using UnityEngine;

public class ChessTypeFactory {

    /// <summary>
    /// The order here (King, Si, Shun, Car, Horse, Soilder, Cannon) must match the indices used in
    /// CreateChessType, and the red array below keeps the same order.
    /// </summary>
    private static DarkChessType[] blackChessTypes = new DarkChessType[]{
        new BlackKing(), 
        new BlackSi(), 
        new BlackShun(), 
        new BlackCar(), 
        new BlackHorse(), 
        new BlackSoilder(), 
        new BlackCannon()
    };

    private static DarkChessType[] redChessTypes = new DarkChessType[]{
        new RedKing(), 
        new RedSi(), 
        new RedShun(), 
        new RedCar(), 
        new RedHorse(), 
        new RedSoilder(),
        new RedCannon()
    };

    public static DarkChessType[] BlackChessTypes {
        get { return blackChessTypes; }
    }

    public static DarkChessType[] RedChessTypes {
        get { return redChessTypes; }
    }

    /// <summary>
    /// Matches the exact, case-sensitive name and returns the shared instance at its fixed index
    /// rather than a new object. An unknown name or null falls through to default and returns null.
    /// </summary>
    public static DarkChessType CreateChessType(string chessName) {
        DarkChessType result = null;

        switch (chessName)
        {
            case "BlackKing":
                result = BlackChessTypes[0];
                break;
            case "BlackSi":
                result = BlackChessTypes[1];
                break;
            case "BlackShun":
                result = BlackChessTypes[2];
                break;
            case "BlackCar":
                result = BlackChessTypes[3];
                break;
            case "BlackHorse":
                result = BlackChessTypes[4];
                break;
            case "BlackSoilder":
                result = BlackChessTypes[5];
                break;
            case "BlackCannon":
                result = BlackChessTypes[6];
                break;
            case "RedKing":
                result = RedChessTypes[0];
                break;
            case "RedSi":
                result = RedChessTypes[1];
                break;
            case "RedShun":
                result = RedChessTypes[2];
                break;
            case "RedCar":
                result = RedChessTypes[3];
                break;
            case "RedHorse":
                result = RedChessTypes[4];
                break;
            case "RedSoilder":
                result = RedChessTypes[5];
                break;
            case "RedCannon":
                result = RedChessTypes[6];
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// The counts trace as 2 kings, then two rounds of ten Si-to-Cannon pieces (20), then five
    /// rounds of two soldiers (10), which fills exactly 32 slots. The entries stay grouped in this
    /// order and are not shuffled.
    /// </summary>
    public static DarkChessType[] CreateAllType() {
        DarkChessType[] results = new DarkChessType[32];

        int i = 0;

        results[i ++] = CreateChessType("BlackKing");
        results[i ++] = CreateChessType("RedKing");

        for(int j = 0; j < 2; j ++) {
            results[i ++] = CreateChessType("BlackSi");
            results[i ++] = CreateChessType("BlackShun");
            results[i ++] = CreateChessType("BlackCar");
            results[i ++] = CreateChessType("BlackHorse");
            results[i ++] = CreateChessType("BlackCannon");
            results[i ++] = CreateChessType("RedSi");
            results[i ++] = CreateChessType("RedShun");
            results[i ++] = CreateChessType("RedCar");
            results[i ++] = CreateChessType("RedHorse");
            results[i ++] = CreateChessType("RedCannon");
        }

        for(int j = 0; j < 5; j ++) {
            results[i ++] = CreateChessType("BlackSoilder");
            results[i ++] = CreateChessType("RedSoilder");
        }
        
        return results;
    }
}
