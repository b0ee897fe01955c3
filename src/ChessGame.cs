/*
 * Drives one round of a face-down chess game on a grid of 32 slot objects, 4 rows of 8. An
 * inactive slot is an empty square, and a piece is known only by its sprite name and its team
 * string. Each frame, Update rebuilds the slot arrays and declares a winner once only one team has
 * active pieces. On the player's turn it turns a left click into a select, flip, capture or
 * one-step move, and the last three end the turn. On the other turn it schedules ChessAI.StartAI,
 * and once a winner is set it disables itself so OnDisable clears the board and shows the end
 * window.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;

public class ChessGame : MonoBehaviour
{
    /// <summary>
    /// Update refills this every frame from this object's children, inactive ones included. Lookups
    /// as AllChess[id - 1] rely on the children staying in the order ChessGenerate spawns them,
    /// which is ID order 1 to 32. An inactive entry is an empty square.
    /// </summary>
    public ChessObject[] AllChess = new ChessObject[32];
    /// <summary>
    /// ID of the selected slot, or 0 when nothing is selected. IDs start at 1, so 0 never names a
    /// real slot.
    /// </summary>
    public int selectedId;
    /// <summary>
    /// Each turn-ending action below sets this false. OnEnable sets it back to true, so a new round
    /// starts on the player's turn.
    /// </summary>
    public bool PlayerTurn = true;
    /// <summary>
    /// Stays "None" until the player's first flip, then takes that piece's team, "Red" or "Black".
    /// Win checks, piece selection and the computer's turn all wait on it.
    /// </summary>
    public string PlayerTeam = "None";
    /// <summary>
    /// Active slots only, so it lists the pieces still on the board. The win check reads it.
    /// </summary>
    public ChessObject[] SurviveChess;
    /// <summary>
    /// "NONE" while the round is open; otherwise the winning team in upper case, "RED" or "BLACK".
    /// It is compared with PlayerTeam.ToUpper() in OnDisable.
    /// </summary>
    public string WinTeam = "NONE";
    /// <summary>
    /// Set when StartAI is scheduled, so later frames don't schedule it again while the computer's
    /// reply is pending.
    /// </summary>
    public bool Waiting;
    public GameObject GameWindow; //Stop raycast working on anything behind.
    /// <summary>
    /// Every turn-ending action by the player hides Children[0] and shows Children[1].
    /// </summary>
    public WindowManager TimeCount;
    /// <summary>
    /// OnDisable shows Children[0] when the player's team won and Children[1] otherwise.
    /// </summary>
    public WindowManager EndWindow;

    /// <summary>
    /// Returns one edge of the click area: this object's sprite half-size plus a 0.5 margin. For
    /// example, extents of (5, 3) give Left -5.5, Right 5.5, Top 3.5 and Bottom -3.5. Any other
    /// direction string logs and returns 0.
    /// </summary>
    public float Boundary(string direction)
    {
        float result = 0;
        Vector3 GFX = gameObject.GetComponent<SpriteRenderer>().bounds.extents;
        switch (direction)
        {
            case "Left":
                result = -1 * (GFX.x + 0.5f);
                break;
            case "Right":
                result = GFX.x + 0.5f;
                break;
            case "Top":
                result = GFX.y + 0.5f;
                break;
            case "Bottom":
                result = -1 * (GFX.y + 0.5f);
                break;
            default:
                Debug.Log("Boundary Input Error");
                break;
        }
        return result;
    }

    /// <summary>
    /// Decides whether the face-up piece in Active may capture Passive. It relies on sprite names
    /// matching the strings ChessGenerate loads. Pieces of the same team never capture each other.
    /// </summary>
    bool AbleToDestroy(ChessObject Active, ChessObject Passive) 
    {
        if (Active.Team != Passive.Team) //If the team is different
        {
            // Every piece except the cannons captures only a neighbour in the grid, then checks
            // the rank table below.
            if (Active.Face.sprite.name != "Chess_RedCannon" && Active.Face.sprite.name != "Chess_BlackCannon")
            {
                // IDs run row by row, 8 to a row, so the row is (ID - 1) / 8. A difference of 1
                // counts only within one row: IDs 8 and 9 differ by 1 but lie in rows 0 and 1, so
                // they are not neighbours. A difference of 8 is the slot straight above or below.
                if (Mathf.Abs(Active.ID - Passive.ID) == 1 && (Active.ID - 1) / 8 == (Passive.ID - 1) / 8 || Mathf.Abs(Active.ID - Passive.ID) == 8) //被選擇的是隔壁或下面的那個
                {
                    // Rank table. King takes anything but the enemy soldier. Si takes anything but
                    // the enemy king. Shun spares the enemy king and Si. Car spares king, Si and
                    // Shun. Horse takes only horse, cannon or soldier. Soldier takes only king or
                    // soldier. Equal ranks may capture each other.
                    switch (Active.Face.sprite.name)
                    {
                        case "Chess_RedKing":
                            if (Passive.Face.sprite.name != "Chess_BlackSoilder")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_RedSi":
                            if (Passive.Face.sprite.name != "Chess_BlackKing")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_RedShun":
                            if (Passive.Face.sprite.name != "Chess_BlackKing" && Passive.Face.sprite.name != "Chess_BlackSi")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_RedHorse":
                            if (Passive.Face.sprite.name == "Chess_BlackHorse" || Passive.Face.sprite.name == "Chess_BlackCannon" || Passive.Face.sprite.name == "Chess_BlackSoilder")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_RedCar":
                            if (Passive.Face.sprite.name != "Chess_BlackKing" && Passive.Face.sprite.name != "Chess_BlackSi" && Passive.Face.sprite.name != "Chess_BlackSuhn")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_RedSoilder":
                            if (Passive.Face.sprite.name == "Chess_BlackKing" || Passive.Face.sprite.name == "Chess_BlackSoilder")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_BlackKing":
                            if (Passive.Face.sprite.name != "Chess_RedSoilder")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_BlackSi":
                            if (Passive.Face.sprite.name != "Chess_RedKing")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_BlackSuhn":
                            if (Passive.Face.sprite.name != "Chess_RedKing" && Passive.Face.sprite.name != "Chess_RedSi")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_BlackHorse":
                            if (Passive.Face.sprite.name == "Chess_RedHorse" || Passive.Face.sprite.name == "Chess_RedCannon" || Passive.Face.sprite.name == "Chess_RedSoilder")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_BlackCar":
                            if (Passive.Face.sprite.name != "Chess_RedKing" && Passive.Face.sprite.name != "Chess_RedSi" && Passive.Face.sprite.name != "Chess_RedShun")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case "Chess_BlackSoilder":
                            if (Passive.Face.sprite.name == "Chess_RedKing" || Passive.Face.sprite.name == "Chess_RedSoilder")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        // Reached for a sprite name the table doesn't list, such as a misnamed
                        // asset. Such a capture is refused.
                        default:
                            Debug.Log("Unexpected Chess Type");
                            return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Cannons may capture at any distance along a row or a column, but only with
                // exactly one active slot between the two pieces. Distance and rank don't matter.
                int count = 0;
                int max, min;
                if (Active.ID > Passive.ID)
                {
                    max = Active.ID;
                    min = Passive.ID;
                }
                else
                {
                    min = Active.ID;
                    max = Passive.ID;
                }
                // Same-row case. For example, a cannon at 2 and a target at 6 check slots 3, 4 and
                // 5.
                if (Mathf.Abs(Active.ID - Passive.ID) < 8 && (Active.ID - 1) / 8 == (Passive.ID - 1) / 8)
                {
                    // AllChess[i - 1] is slot i. An active slot counts as a screen whether its
                    // piece is face up or face down.
                    for (int i = min + 1; i < max; i++)
                    {
                        if (AllChess[i - 1].gameObject.activeSelf)
                        {
                            count++;
                        }
                    }
                    if (count == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (Active.ID % 8 == Passive.ID % 8)
                {
                    // Same-column case, stepping 8 IDs at a time. For example, a cannon at 3 and a
                    // target at 27 (both 3 mod 8) check slots 11 and 19, and exactly one of them
                    // must be active.
                    for (int i = min + 8; i < max; i += 8)
                    {
                        if (AllChess[i - 1].gameObject.activeSelf)
                        {
                            count++;
                        }
                    }
                    if (count == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A plain move goes one step to a grid neighbour, with the same rule as in AbleToDestroy. It
    /// doesn't look at what the target slot holds; the only caller is the board-click path in
    /// Update.
    /// </summary>
    bool AbleToMove(ChessObject Active, ChessObject Passive)
    {
        if (Mathf.Abs(Active.ID - Passive.ID) == 1 && (Active.ID - 1) / 8 == (Passive.ID - 1) / 8 || Mathf.Abs(Active.ID - Passive.ID) == 8) //被選擇的是隔壁或下面的那個
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Turns on the marker for the captured piece in the dead pile: LeftRect for Red, RightRect for
    /// Black. The first matching "_S" icon not yet marked gets it.
    /// </summary>
    void UpdateInBoard(ChessObject Passive) 
    {
        // The dead piles are found by object name on every capture, so LeftRect and RightRect must
        // exist and be active in the scene.
        GameObject DeadPile;
        UISprite[] CheckGrayChess;
        if (Passive.Team == "Red")
        {
            DeadPile = GameObject.Find("LeftRect");
            switch (Passive.Face.sprite.name)
            {
                case "Chess_RedKing":
                    // Each case works the same way. Only active icons are returned, and child 0 of
                    // an icon is its marker. Marking the first unmarked icon lets repeated
                    // captures of the same kind fill successive icons. A name or team outside
                    // these cases marks nothing.
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_RedKing_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_RedSi":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_RedSi_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_RedShun":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_RedShun_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_RedHorse":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_RedHorse_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_RedCar":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_RedCar_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_RedCannon":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_RedCannon_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_RedSoilder":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_RedSoilder_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
            }
        }
        else if (Passive.Team == "Black")
        {
            DeadPile = GameObject.Find("RightRect");
            switch (Passive.Face.sprite.name)
            {
                case "Chess_BlackKing":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_BlackKing_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_BlackSi":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_BlackSi_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_BlackSuhn":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_BlackSuhn_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_BlackHorse":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_BlackHorse_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_BlackCar":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_BlackCar_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_BlackCannon":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_BlackCannon_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
                case "Chess_BlackSoilder":
                    CheckGrayChess = DeadPile.GetComponentsInChildren<UISprite>();
                    foreach (UISprite gray in CheckGrayChess)
                    {
                        if (gray.spriteName == "Chess_BlackSoilder_S" && !gray.transform.GetChild(0).gameObject.activeSelf)
                        {
                            gray.transform.GetChild(0).SetActive(true);
                            break;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The win check runs first so that a capture made by either side during the last frame ends
    /// the round before any further click is handled.
    /// </summary>
    void Update()
    {
        bool PlayerAlive = false, EnemyAlive = false;
        // The first call includes inactive slots and the second doesn't, so empty squares stay
        // reachable through AllChess and drop out of SurviveChess.
        AllChess = gameObject.GetComponentsInChildren<ChessObject>(true);
        SurviveChess = gameObject.GetComponentsInChildren<ChessObject>();

        // No winner can be decided before the player's first flip, or after one has been set.
        if (WinTeam == "NONE" && PlayerTeam != "None")
        {
            // Face-down pieces count as alive, because every slot gets its Team when it is dealt.
            for (int i = 0;  i < SurviveChess.Length ; i++)
            {
                if (SurviveChess[i].Team == PlayerTeam)
                { PlayerAlive = true; }
                if (SurviveChess[i].Team != PlayerTeam)
                { EnemyAlive = true; }
            }

            // Both teams alive, or an empty board, leaves the round open.
            if (PlayerAlive == EnemyAlive)
            { WinTeam = "NONE"; }
            else if (PlayerAlive == true && EnemyAlive == false)
            { WinTeam = PlayerTeam.ToUpper(); }
            else if (PlayerAlive == false && EnemyAlive == true)
            {
                if (PlayerTeam == "Red")
                { WinTeam = "BLACK"; }
                else if (PlayerTeam == "Black")
                { WinTeam = "RED"; }
                else
                { Debug.Log("Undetermine win team"); }
            }
        }

        #region Player Game
        // While the round is open and it's the player's turn, only the left-button press frame is
        // handled; anything else waits for the next click.
        if (PlayerTurn == true && WinTeam == "NONE")
        {
            // An open GameWindow blocks board input entirely.
            if (Input.GetMouseButtonDown(0) && !GameWindow.gameObject.activeSelf)
            {
                // The result of Raycast is ignored. On a miss, hit keeps its default values, and
                // the null-collider check below stops the click.
                Ray ray = GameObject.Find("GFXCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                int mask = LayerMask.GetMask("GFX");
                Physics.Raycast(ray, out hit, 120, mask);

                // Clicks outside the sprite area of this object, plus its margin, are dropped
                // before any piece logic runs.
                if (hit.point.x > Boundary("Left"))
                {
                    if (hit.point.x < Boundary("Right"))
                    {
                        if (hit.point.y > Boundary("Bottom"))
                        {
                            if (hit.point.y < Boundary("Top"))
                            {
                                if (hit.collider != null)
                                {
                                    // A hit on the board itself means a move to an empty square;
                                    // any other collider is taken to be a slot with a ChessObject.
                                    if (hit.collider.gameObject.name != "CheckerBoard")
                                    {
                                        ChessObject Passive = hit.collider.gameObject.GetComponent<ChessObject>();
                                        // Face-down pieces are handled first. Clicking one drops
                                        // any current selection, even a face-up piece of the
                                        // player's own.
                                        if (Passive.Face.gameObject.activeSelf == false)//If the chess is still face down
                                        {
                                            // Flipping takes two clicks. The first shows the
                                            // selector, and a second click on the same piece, now
                                            // showing its selector, turns it over.
                                            if (Passive.Selecter.gameObject.activeSelf == false) //Select the face-down chess
                                            {
                                                // Only one selector is visible at a time, so every
                                                // selector is hidden before the new one is shown.
                                                for (int i = 0; i < AllChess.Length; i++) //close all the selecter
                                                {
                                                    AllChess[i].Selecter.gameObject.SetActive(false);
                                                }
                                                Passive.Selecter.gameObject.SetActive(true);
                                                selectedId = Passive.ID;
                                            }
                                            else //Flip it
                                            {
                                                // Whichever team the first flipped piece belongs to
                                                // becomes the player's team for the rest of the
                                                // round.
                                                if (PlayerTeam == "None")
                                                {
                                                    PlayerTeam = Passive.Team;
                                                }
                                                Passive.Face.gameObject.SetActive(true);
                                                Passive.Selecter.gameObject.SetActive(false);
                                                selectedId = 0;
                                                // A flip is a whole turn: the selection clears and
                                                // control passes to the computer branch on the next
                                                // frame.
                                                PlayerTurn = false;
                                                TimeCount.Children[0].SetActive(false);
                                                TimeCount.Children[1].SetActive(true);
                                            }
                                        }
                                        else if (selectedId == 0)
                                        {
                                            // With nothing selected, only the player's own face-up
                                            // pieces can be picked. Enemy pieces are ignored.
                                            if (Passive.Team == PlayerTeam)
                                            {
                                                for (int i = 0; i < AllChess.Length; i++) //close all the selecter
                                                {
                                                    AllChess[i].Selecter.gameObject.SetActive(false);
                                                }
                                                Passive.Selecter.gameObject.SetActive(true);
                                                selectedId = Passive.ID;
                                            }
                                        }
                                        else if (Passive.ID != selectedId && AllChess[selectedId - 1].Face.gameObject.activeSelf == true)
                                        {
                                            // Reached when a face-up selection exists and another
                                            // face-up piece is clicked. Clicking the selected
                                            // piece itself matches neither this branch nor the
                                            // next one and changes nothing.
                                            ChessObject Active = AllChess[selectedId - 1];
                                            if (AbleToDestroy(Active, Passive) == true)//Chess can be destroy
                                            {
                                                // This must come before the sprite is overwritten,
                                                // because UpdateInBoard picks the dead-pile icon by
                                                // Passive's current sprite name.
                                                UpdateInBoard(Passive);
                                                // A capture moves the attacker into the target slot
                                                // by copying its sprite and team, then empties the
                                                // attacker's own slot.
                                                Passive.Face.sprite = Active.Face.sprite;
                                                Passive.Team = Active.Team;
                                                Active.gameObject.SetActive(false);
                                                selectedId = 0;
                                                PlayerTurn = false;
                                                TimeCount.Children[0].SetActive(false);
                                                TimeCount.Children[1].SetActive(true);
                                            }
                                            else if (Passive.Team == Active.Team) //選之後再次選擇自己的
                                            {
                                                for (int i = 0; i < AllChess.Length; i++) //close all the selecter
                                                {
                                                    AllChess[i].Selecter.gameObject.SetActive(false);
                                                }
                                                Passive.Selecter.gameObject.SetActive(true);
                                                if (Passive.Face.gameObject.activeSelf == true)
                                                {
                                                    selectedId = Passive.ID;
                                                }
                                                else
                                                {
                                                    selectedId = 0;
                                                }
                                            }
                                            else //選之後點到別隊，且不允許被殺掉(例如隔太遠)
                                            {
                                                // An enemy piece that can't be taken, too far away
                                                // or too high in rank, cancels the selection instead
                                                // of selecting the enemy.
                                                Active.Selecter.gameObject.SetActive(false);
                                                selectedId = 0;
                                            }
                                        }
                                        else if (AllChess[selectedId - 1].Face.gameObject.activeSelf == false) //已死掉的屍體
                                        {
                                            // Reached when a face-down piece is selected and a
                                            // face-up piece is clicked. The selection is dropped
                                            // and the clicked piece is not selected.
                                            AllChess[selectedId - 1].Selecter.gameObject.SetActive(false);
                                            selectedId = 0;
                                        }
                                    }
                                    else if (selectedId != 0 && AllChess[selectedId - 1].Face.gameObject.activeSelf == true) //選到棋盤，且選定的為活棋
                                    {
                                        // The target slot is found from cached slot positions
                                        // rather than from the collider, because empty slots are
                                        // inactive and can't be hit.
                                        float PosX, PosY, CompareX = 200, CompareY = 100;
                                        int ChooseID = 0;
                                        PosX = hit.point.x;
                                        PosY = hit.point.y;
                                        // Scans every slot, empty ones included. A slot is kept
                                        // whenever its x or its y distance to the click is below
                                        // the distance last kept, and ChooseID ends as the last
                                        // slot kept. The starting limits of 200 and 100 let the
                                        // first slot in range qualify.
                                        for (int i = 0; i < AllChess.Length; i++)
                                        {
                                            if (Mathf.Abs(AllChess[i].Xpos - PosX) < CompareX || Mathf.Abs(AllChess[i].Ypos - PosY) < CompareY)
                                            {
                                                CompareX = Mathf.Abs(AllChess[i].Xpos - PosX);
                                                CompareY = Mathf.Abs(AllChess[i].Ypos - PosY);
                                                ChooseID = AllChess[i].ID;
                                            }
                                        }

                                        ChessObject Active = AllChess[selectedId - 1];
                                        ChessObject Passive = AllChess[ChooseID - 1];
                                        // On a legal one-step move, the target slot is switched on
                                        // and given the mover's sprite and team. The source slot
                                        // is then switched off.
                                        if (AbleToMove(Active, Passive) == true)
                                        {
                                            Passive.gameObject.SetActive(true);
                                            Passive.Face.sprite = Active.Face.sprite;
                                            Passive.Team = Active.Team;
                                            Active.gameObject.SetActive(false);
                                            selectedId = 0;
                                            PlayerTurn = false;
                                            TimeCount.Children[0].SetActive(false);
                                            TimeCount.Children[1].SetActive(true);
                                        }
                                        else
                                        {
                                            Active.Selecter.gameObject.SetActive(false);
                                            selectedId = 0;
                                        }
                                    }
                                    else //沒有點到任何棋子: 1. 點到棋盤沒選到棋 2. 點到棋盤，未選棋
                                    {
                                        // Any other click, such as the board with no live
                                        // selection, clears the selection.
                                        if (selectedId != 0)
                                        {
                                            AllChess[selectedId - 1].Selecter.gameObject.SetActive(false);
                                        }
                                        selectedId = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        else if (PlayerTeam != "None" && !GameWindow.gameObject.activeSelf)
        {
            // This branch runs when it isn't the player's turn or when a winner is set. It needs
            // the player's first flip to have happened and no window to be open.
            if (WinTeam == "NONE")
            {
                if (Waiting == false)
                {
                    // StartAI is scheduled for two seconds later, and the Waiting flag keeps the
                    // following frames from scheduling it again in the meantime.
                    Waiting = true;
                    // The computer answers after a two-second pause, while the frames go on.
                    gameObject.GetComponent<ChessAI>().Invoke("StartAI", 2f);
                }
                else
                {
                    Debug.Log("Waiting is " + Waiting);
                }
            }
            else
            {
                // Disabling the component triggers OnDisable, which ends the round.
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Resets the round state so a fresh deal begins with the player to move.
    /// ChessGenerate.Initialize enables this component before dealing.
    /// </summary>
    void OnEnable() 
    {
        PlayerTeam = "None";
        WinTeam = "NONE";
        PlayerTurn = true;
        Waiting = false;
    }

    void OnDisable() 
    {
        SurviveChess = new ChessObject[0];
        // Expects AllChess to hold all 32 spawned slots, active or not. It is the array last
        // rebuilt by Update.
        for (int i = 0; i < 32; i++)
        {
            Destroy(AllChess[i].gameObject);
        }
        AllChess = new ChessObject[32];

        // A win for the player's team shows Children[0]. Any other WinTeam value, "NONE" included,
        // shows Children[1].
        if (WinTeam == PlayerTeam.ToUpper())
        {
            EndWindow.Children[0].gameObject.SetActive(true);
        }
        else if  (WinTeam !=  PlayerTeam.ToUpper())
        {
            EndWindow.Children[1].gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("WinTeam Mistake: " + WinTeam);
        }
        // Cleared here as well as in OnEnable, so the component holds no finished round's result
        // while disabled.
        PlayerTeam = "None";
        WinTeam = "NONE";
    }
}
