/*
 * Deals a fresh set of face-down pieces onto the board whenever this object's renderer becomes
 * visible. OnBecameVisible first enables the ChessGame on the same object. Then CountChess tallies
 * how many icons of each kind sit in the two dead piles. GenerateBody asks RandomPosition to
 * shuffle that many pieces into the 32 slots, then spawns one slot object for each entry of pos.
 * The per-kind counters are shared state: CountChess adds to them and RandomPosition uses them up
 * as it deals.
 */
using UnityEngine;

public class ChessGenerate : MonoBehaviour 
{
    public ChessGame MainGame;
    /// <summary>
    /// Dead pile for Red pieces; its icons, inactive ones included, set how many of each Red kind
    /// are dealt.
    /// </summary>
    public GameObject LeftBoard;
    /// <summary>
    /// Dead pile for Black pieces, read the same way as LeftBoard.
    /// </summary>
    public GameObject RightBoard;
    /// <summary>
    /// Prefab cloned once per slot. It must carry a ChessObject whose Face has a SpriteRenderer.
    /// </summary>
    public GameObject Original;
    UISprite[] CollectRedChess;
    UISprite[] CollectBlackChess;
    /// <summary>
    /// Remaining pieces of each kind still to deal. CountChess fills these and RandomPosition
    /// decrements them.
    /// </summary>
    int RedKingCount = 0;
    int RedSiCount = 0;
    int RedShunCount = 0;
    int RedHorseCount = 0;
    int RedCarCount = 0;
    int RedCannonCount = 0;
    int RedSoldierCount = 0;
    int BlackKingCount = 0;
    int BlackSiCount = 0;
    int BlackShunCount = 0;
    int BlackHorseCount = 0;
    int BlackCarCount = 0;
    int BlackCannonCount = 0;
    int BlackSoldierCount = 0;

    public struct ChessPos
    {
        public float x;
        public float y;
        public int ID;
        public ChessPos(int _ID, float _x, float _y)
        {
            ID = _ID;
            x = _x;
            y = _y;
        }
    }
    /// <summary>
    /// Slot table in ID order, row by row from the top and left to right within a row. So ID n sits
    /// in row (n - 1) / 8 and column (n - 1) % 8, the layout ChessGame's neighbour and cannon
    /// checks assume.
    /// </summary>
    public ChessPos[] pos = new ChessPos[32]{
        //First Row (From Left to Right)
        new ChessPos(1, -4.45f, 2.5f),
        new ChessPos(2, -3.15f, 2.5f),
        new ChessPos(3, -1.9f, 2.5f),
        new ChessPos(4, -0.63f, 2.5f),
        new ChessPos(5, 0.63f, 2.5f),
        new ChessPos(6, 1.9f, 2.5f),
        new ChessPos(7, 3.15f, 2.5f),
        new ChessPos(8, 4.45f, 2.5f),
        //Second Row
        new ChessPos(9, -4.45f, 1.25f),
        new ChessPos(10, -3.15f, 1.25f),
        new ChessPos(11, -1.9f, 1.25f),
        new ChessPos(12, -0.63f, 1.25f),
        new ChessPos(13, 0.63f, 1.25f),
        new ChessPos(14, 1.9f, 1.25f),
        new ChessPos(15, 3.15f, 1.25f),
        new ChessPos(16, 4.45f, 1.25f),
        //Third Row
        new ChessPos(17, -4.45f, -0.05f),
        new ChessPos(18, -3.15f, -0.05f),
        new ChessPos(19, -1.9f, -0.05f),
        new ChessPos(20, -0.63f, -0.05f),
        new ChessPos(21, 0.63f, -0.05f),
        new ChessPos(22, 1.9f, -0.05f),
        new ChessPos(23, 3.15f, -0.05f),
        new ChessPos(24, 4.45f, -0.05f),
        //Fourth Row
        new ChessPos(25, -4.45f, -1.3f),
        new ChessPos(26, -3.15f, -1.3f),
        new ChessPos(27, -1.9f, -1.3f),
        new ChessPos(28, -0.63f, -1.3f),
        new ChessPos(29, 0.63f, -1.3f),
        new ChessPos(30, 1.9f, -1.3f),
        new ChessPos(31, 3.15f, -1.3f),
        new ChessPos(32, 4.45f, -1.3f)
    };

    /// <summary>
    /// Shuffles by rejection. For each slot it draws a kind code, and if that kind is used up, the
    /// i-- makes the loop redraw for the same slot. The counts must add up to at least 32, or some
    /// slot keeps redrawing forever.
    /// </summary>
    string[] RandomPosition()
    {
        int[] RandomNumber = new int[32];
        string[] TakeOrder = new string[32];
        for (int i = 0; i < 32; i++)
        {
            // Random.Range on ints excludes the upper bound, so codes run 1 to 14: 1 to 7 are Red
            // King, Si, Shun, Horse, Car, Cannon and Soldier, and 8 to 14 are the same kinds for
            // Black.
            RandomNumber[i] = Random.Range(1, 15);
            switch (RandomNumber[i])
            {
                case 1:
                    // For example, drawing 1 with RedKingCount at 1 deals a Red king here and
                    // drops the count to 0. Every later draw of 1 is then rejected.
                    if (RedKingCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        RedKingCount--;
                        TakeOrder[i] = "Chess_RedKing";
                    }
                    break;
                case 2:
                    if (RedSiCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        RedSiCount--;
                        TakeOrder[i] = "Chess_RedSi";
                    }
                    break;
                case 3:
                    if (RedShunCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        RedShunCount--;
                        TakeOrder[i] = "Chess_RedShun";
                    }
                    break;
                case 4:
                    if (RedHorseCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        RedHorseCount--;
                        TakeOrder[i] = "Chess_RedHorse";
                    }
                    break;
                case 5:
                    if (RedCarCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        RedCarCount--;
                        TakeOrder[i] = "Chess_RedCar";
                    }
                    break;
                case 6:
                    if (RedCannonCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        RedCannonCount--;
                        TakeOrder[i] = "Chess_RedCannon";
                    }
                    break;
                case 7:
                    if (RedSoldierCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        RedSoldierCount--;
                        TakeOrder[i] = "Chess_RedSoilder";
                    }
                    break;
                case 8:
                    if (BlackKingCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        BlackKingCount--;
                        TakeOrder[i] = "Chess_BlackKing";
                    }
                    break;
                case 9:
                    if (BlackSiCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        BlackSiCount--;
                        TakeOrder[i] = "Chess_BlackSi";
                    }
                    break;
                case 10:
                    if (BlackShunCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        BlackShunCount--;
                        TakeOrder[i] = "Chess_BlackSuhn";
                    }
                    break;
                case 11:
                    if (BlackHorseCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        BlackHorseCount--;
                        TakeOrder[i] = "Chess_BlackHorse";
                    }
                    break;
                case 12:
                    if (BlackCarCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        BlackCarCount--;
                        TakeOrder[i] = "Chess_BlackCar";
                    }
                    break;
                case 13:
                    if (BlackCannonCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        BlackCannonCount--;
                        TakeOrder[i] = "Chess_BlackCannon";
                    }
                    break;
                case 14:
                    if (BlackSoldierCount == 0)
                    {
                        i--;
                    }
                    else
                    {
                        BlackSoldierCount--;
                        TakeOrder[i] = "Chess_BlackSoilder";
                    }
                    break;
            }
        }
        return TakeOrder;
    }

    void CountChess()
    {
        // Passing true includes inactive icons, so the dealt set doesn't depend on which dead-pile
        // icons are currently shown.
        CollectRedChess = LeftBoard.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite chess in CollectRedChess)
        {
            switch(chess.spriteName)
            {
                case "Chess_RedKing_S":
                        RedKingCount++;
                    break;
                case "Chess_RedSi_S":
                        RedSiCount++;
                    break;
                case "Chess_RedShun_S":
                        RedShunCount++;
                    break;
                case "Chess_RedHorse_S":
                        RedHorseCount++;
                    break;
                case "Chess_RedCar_S":
                        RedCarCount++;
                    break;
                case "Chess_RedCannon_S":
                        RedCannonCount++;
                    break;
                case "Chess_RedSoilder_S":
                        RedSoldierCount++;
                    break;
            }
        }

        CollectBlackChess = RightBoard.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite chess in CollectBlackChess)
        {
            switch (chess.spriteName)
            {
                case "Chess_BlackKing_S":
                        BlackKingCount++;
                    break;
                case "Chess_BlackSi_S":
                        BlackSiCount++;
                    break;
                case "Chess_BlackSuhn_S":
                        BlackShunCount++;
                    break;
                case "Chess_BlackHorse_S":
                        BlackHorseCount++;
                    break;
                case "Chess_BlackCar_S":
                        BlackCarCount++;
                    break;
                case "Chess_BlackCannon_S":
                        BlackCannonCount++;
                    break;
                case "Chess_BlackSoilder_S":
                        BlackSoldierCount++;
                    break;
            }
        }
    }

    /// <summary>
    /// Pieces are spawned as children of this object in slot order, which is the order ChessGame's
    /// AllChess[id - 1] lookup depends on.
    /// </summary>
    void GenerateBody()
    {
        string[] TakeOrder = RandomPosition();
        for (int i = 0; i < 32; i++)
        {
            GameObject SpawnObject = Instantiate(Original, gameObject.transform) as GameObject;
            SpawnObject.GetComponent<ChessObject>().ID = pos[i].ID;
            SpawnObject.transform.position = new Vector3(pos[i].x, pos[i].y, 0);
            // The sprite is loaded by the dealt name, so ChessGame's name comparisons match these
            // asset names.
            SpawnObject.GetComponent<ChessObject>().Face.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("DarknessChess/" + TakeOrder[i]);

            // Team is inferred from the Red or Black part of the dealt name. A name outside these
            // cases leaves Team unset and logs.
            switch (TakeOrder[i])
            {
                #region Red
                case "Chess_RedKing":
                    SpawnObject.GetComponent<ChessObject>().Team = "Red";
                    break;
                case "Chess_RedSi":
                    SpawnObject.GetComponent<ChessObject>().Team = "Red";
                    break;
                case "Chess_RedShun":
                    SpawnObject.GetComponent<ChessObject>().Team = "Red";
                    break;
                case "Chess_RedHorse":
                    SpawnObject.GetComponent<ChessObject>().Team = "Red";
                    break;
                case "Chess_RedCar":
                    SpawnObject.GetComponent<ChessObject>().Team = "Red";
                    break;
                case "Chess_RedCannon":
                    SpawnObject.GetComponent<ChessObject>().Team = "Red";
                    break;
                case "Chess_RedSoilder":
                    SpawnObject.GetComponent<ChessObject>().Team = "Red";
                    break;
                #endregion
                #region Black
                case "Chess_BlackKing":
                    SpawnObject.GetComponent<ChessObject>().Team = "Black";
                    break;
                case "Chess_BlackSi":
                    SpawnObject.GetComponent<ChessObject>().Team = "Black";
                    break;
                case "Chess_BlackSuhn":
                    SpawnObject.GetComponent<ChessObject>().Team = "Black";
                    break;
                case "Chess_BlackHorse":
                    SpawnObject.GetComponent<ChessObject>().Team = "Black";
                    break;
                case "Chess_BlackCar":
                    SpawnObject.GetComponent<ChessObject>().Team = "Black";
                    break;
                case "Chess_BlackCannon":
                    SpawnObject.GetComponent<ChessObject>().Team = "Black";
                    break;
                case "Chess_BlackSoilder":
                    SpawnObject.GetComponent<ChessObject>().Team = "Black";
                    break;
                    #endregion
                default:
                    Debug.Log("Undetermined Team");
                    break;
            }

            // Every piece starts face down. ChessGame flips one by switching this Face object on.
            SpawnObject.GetComponent<ChessObject>().Face.gameObject.SetActive(false);
        }
    }

    void Initialize()
    {
        // Enabling ChessGame makes its OnEnable reset the round state before any piece is dealt.
        MainGame = gameObject.GetComponent<ChessGame>();
        MainGame.enabled = true;
    }

    void OnBecameVisible()
    {
        // Order matters: the counts must be filled before RandomPosition uses them, and the game
        // is enabled before the new pieces appear.
        Initialize();
        CountChess();
        GenerateBody();
    }
}
