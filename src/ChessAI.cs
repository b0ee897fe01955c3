/*
 * Computer opponent for a face-down chess variant on a 32-square board of four rows by eight,
 * where the piece with ID n sits at MainGame.AllChess[n - 1] and a square is occupied when its
 * object is active. StartAI plays one turn. AnyUsableChess scans the computer's revealed pieces,
 * calling CanDestroy on each and then CanMove, and the first success leaves the piece in GoChess
 * and the chosen step in GoDirection, Method and Offset. StartAI then reads that shared state to
 * copy the piece's sprite and team onto the target square and hide the source; if nothing can act,
 * it turns up a random hidden piece instead. Either way it hands the turn back to the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChessAI : MonoBehaviour {

    /// <summary>
    /// Overwritten in Awake with the ChessGame on the same GameObject, so a value set in the
    /// Inspector is replaced.
    /// </summary>
    public ChessGame MainGame;
    /// <summary>
    /// Piece chosen by AnyUsableChess for this turn; StartAI reads it only after that call has
    /// returned true in the same turn.
    /// </summary>
    private ChessObject GoChess;
    /// <summary>
    /// One of "UP", "DOWN", "LEFT", "RIGHT" or "NONE", written by CanDestroy and CanMove and read
    /// by the switches in StartAI.
    /// </summary>
    private string GoDirection = "NONE";
    /// <summary>
    /// Either "DESTROY", "MOVE" or "NONE"; only cannon turns look at it, since other pieces step
    /// one square either way.
    /// </summary>
    private string Method = "NONE";
    /// <summary>
    /// Signed distance, per direction (0 up, 1 down, 2 left, 3 right), that the cannon scan in
    /// CanDestroy went past its two-square start; skipping one empty square gives -8 up, +8 down,
    /// -1 left or +1 right.
    /// </summary>
    private int[] Offset = new int[4];

    private void Awake() {

        MainGame = this.gameObject.GetComponent<ChessGame>();
    }

    public void StartAI() {

        // AnyUsableChess must run first: besides its answer, it fills GoChess, GoDirection, Method
        // and Offset, which the else branch relies on.
        if (!AnyUsableChess(MainGame.SurviveChess)) {

            bool NeedFlip = true;
            int Try = 0;

            // The pick can land on either team and on pieces already face-up, so the loop retries
            // until it finds a hidden face. From the 100th try on, each face-up pick also checks
            // whether every face is up, and stops if so.
            while (NeedFlip) {

                Try += 1;
                // The int overload of Random.Range excludes the maximum, so Index runs from 0 to
                // Length - 1: any surviving piece.
                int Index = Random.Range(0, MainGame.SurviveChess.Length);

                if (!MainGame.SurviveChess[Index].Face.gameObject.activeSelf)   {

                    // Showing the Face is what turns the piece up; if it is not the player's,
                    // AnyUsableChess can use it on a later turn.
                    MainGame.SurviveChess[Index].Face.gameObject.SetActive(true);
                    NeedFlip = false;
                } else if (Try >= 100 && System.Array.TrueForAll(MainGame.SurviveChess, c => c.Face.gameObject.activeSelf))   {

                    break;
                }
            }

            // With no piece left to turn up the computer concedes, and the player's team,
            // upper-cased, is recorded as the winner.
            if (NeedFlip)  {

                MainGame.WinTeam = MainGame.PlayerTeam.ToUpper();
            }
        } else {

            // The Normal Chess
            if (GoChess.Face.sprite.name != "Chess_BlackCannon" && GoChess.Face.sprite.name != "Chess_RedCannon")  {

                switch (GoDirection) {

                    case "UP":
                        // Capture and move are the same operation: the target object is shown, its
                        // selection marker hidden, and it takes the mover's sprite and team,
                        // overwriting any captured piece. The source is then hidden, which leaves
                        // its square empty.
                        MainGame.AllChess[GoChess.ID - 9].gameObject.SetActive(true);
                        MainGame.AllChess[GoChess.ID - 9].Selecter.gameObject.SetActive(false);
                        MainGame.AllChess[GoChess.ID - 9].Face.sprite = GoChess.Face.sprite;
                        MainGame.AllChess[GoChess.ID - 9].Team = GoChess.Team;
                        GoChess.gameObject.SetActive(false);

                        break;

                    case "DOWN":
                        MainGame.AllChess[GoChess.ID + 7].gameObject.SetActive(true);
                        MainGame.AllChess[GoChess.ID + 7].Selecter.gameObject.SetActive(false);
                        MainGame.AllChess[GoChess.ID + 7].Face.sprite = GoChess.Face.sprite;
                        MainGame.AllChess[GoChess.ID + 7].Team = GoChess.Team;
                        GoChess.gameObject.SetActive(false);

                        break;

                    case "LEFT":
                        MainGame.AllChess[GoChess.ID - 2].gameObject.SetActive(true);
                        MainGame.AllChess[GoChess.ID - 2].Selecter.gameObject.SetActive(false);
                        MainGame.AllChess[GoChess.ID - 2].Face.sprite = GoChess.Face.sprite;
                        MainGame.AllChess[GoChess.ID - 2].Team = GoChess.Team;
                        GoChess.gameObject.SetActive(false);

                        break;

                    case "RIGHT":
                        MainGame.AllChess[GoChess.ID].gameObject.SetActive(true);
                        MainGame.AllChess[GoChess.ID].Selecter.gameObject.SetActive(false);
                        MainGame.AllChess[GoChess.ID].Face.sprite = GoChess.Face.sprite;
                        MainGame.AllChess[GoChess.ID].Team = GoChess.Team;
                        GoChess.gameObject.SetActive(false);

                        break;

                    default:
                        Debug.Log("Wrong Direction");
                        break;
                }
            } else  {// Cannon


                // A cannon capture lands on the square CanDestroy found, because ID - 17 +
                // Offset[0] equals that target's ID minus one. Example down: cannon at 4, square
                // 12 occupied, 20 empty, 28 occupied; the scan starts at 20, stops at 28,
                // Offset[1] is 8, and 4 + 15 + 8 = 27 is the index of square 28.
                if (Method == "DESTROY")    {

                    switch(GoDirection) {

                        case "UP":
                            MainGame.AllChess[GoChess.ID - 17 + Offset[0]].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID - 17 + Offset[0]].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID - 17 + Offset[0]].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID - 17 + Offset[0]].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        case "DOWN":
                            MainGame.AllChess[GoChess.ID + 15 + Offset[1]].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID + 15 + Offset[1]].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID + 15 + Offset[1]].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID + 15 + Offset[1]].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        case "LEFT":
                            MainGame.AllChess[GoChess.ID - 3 + Offset[2]].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID - 3 + Offset[2]].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID - 3 + Offset[2]].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID - 3 + Offset[2]].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        case "RIGHT":
                            MainGame.AllChess[GoChess.ID + 1 + Offset[3]].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID + 1 + Offset[3]].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID + 1 + Offset[3]].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID + 1 + Offset[3]].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        default:
                            Debug.Log("Wrong Direction");
                            break;
                    }

                } else if (Method == "MOVE")    {

                    // A cannon without a capture steps one square like any other piece, so these
                    // indexes match the non-cannon switch.
                    switch (GoDirection) {

                        case "UP":
                            MainGame.AllChess[GoChess.ID - 9].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID - 9].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID - 9].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID - 9].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        case "DOWN":
                            MainGame.AllChess[GoChess.ID + 7].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID + 7].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID + 7].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID + 7].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        case "LEFT":
                            MainGame.AllChess[GoChess.ID - 2].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID - 2].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID - 2].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID - 2].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        case "RIGHT":
                            MainGame.AllChess[GoChess.ID].gameObject.SetActive(true);
                            MainGame.AllChess[GoChess.ID].Selecter.gameObject.SetActive(false);
                            MainGame.AllChess[GoChess.ID].Face.sprite = GoChess.Face.sprite;
                            MainGame.AllChess[GoChess.ID].Team = GoChess.Team;
                            GoChess.gameObject.SetActive(false);

                            break;

                        default:
                            Debug.Log("Wrong Direction");
                            break;
                    }
                }   else    {

                    // Reached if Method holds "NONE" or an unexpected value; the turn is still
                    // passed back below without any move.
                    Debug.Log("Chess Turn Error");
                }
            }
        }

        // Runs on every path, including the concession, so control always returns to the player;
        // child 0 of TimeCount is shown and child 1 hidden.
        MainGame.Waiting = false;
        MainGame.PlayerTurn = true;
        MainGame.TimeCount.Children[0].SetActive(true);
        MainGame.TimeCount.Children[1].SetActive(false);
    }

    /* All AI Logic */

    // Check Whether Active Chess Can Destroy Passive Chess
    private bool DestroyRule(ChessObject Active, ChessObject Passive) {

        // Same-team targets are refused before piece types are considered.
        if (Active.Team == Passive.Team) {

            return false;
        }

        if (Active.Face.sprite.name != "Chess_RedCannon" && Active.Face.sprite.name != "Chess_BlackCannon") {

            // Adjacency: a difference of 8 means the same column one row apart, while a difference
            // of 1 counts only inside one row, since (ID - 1) / 8 is the row. Example: 8 and 9
            // differ by 1 but lie in rows 0 and 1, so they are not adjacent.
            if ((Mathf.Abs(Active.ID - Passive.ID) == 1 && (Active.ID - 1) / 8 == (Passive.ID - 1) / 8) || Mathf.Abs(Active.ID - Passive.ID) == 8) {

                string Target = Passive.Face.sprite.name;

                // Rank table keyed on sprite names: King takes anything but the opposing Soilder,
                // Soilder only King or Soilder, Horse only Horse, Cannon or Soilder, and the other
                // pieces exclude the names listed in their cases.
                switch (Active.Face.sprite.name) {

                    case "Chess_RedKing":
                        return Target != "Chess_BlackSoilder";

                    case "Chess_RedSi":
                        return Target != "Chess_BlackKing";

                    case "Chess_RedShun":
                        return Target != "Chess_BlackKing" && Target != "Chess_BlackSi";

                    case "Chess_RedHorse":
                        return Target == "Chess_BlackHorse" || Target == "Chess_BlackCannon" || Target == "Chess_BlackSoilder";

                    case "Chess_RedCar":
                        return Target != "Chess_BlackKing" && Target != "Chess_BlackSi" && Target != "Chess_BlackSuhn";

                    case "Chess_RedSoilder":
                        return Target == "Chess_BlackKing" || Target == "Chess_BlackSoilder";

                    case "Chess_BlackKing":
                        return Target != "Chess_RedSoilder";

                    case "Chess_BlackSi":
                        return Target != "Chess_RedKing";

                    case "Chess_BlackSuhn":
                        return Target != "Chess_RedKing" && Target != "Chess_RedSi";

                    case "Chess_BlackHorse":
                        return Target == "Chess_RedHorse" || Target == "Chess_RedCannon" || Target == "Chess_RedSoilder";

                    case "Chess_BlackCar":
                        return Target != "Chess_RedKing" && Target != "Chess_RedSi" && Target != "Chess_RedShun";

                    case "Chess_BlackSoilder":
                        return Target == "Chess_RedKing" || Target == "Chess_RedSoilder";

                    // Cannons never reach this switch, so the default only catches a sprite name
                    // absent from the cases.
                    default:
                        Debug.Log("Unexpected Chess Type");
                        return false;
                }
            }

            // A non-cannon cannot take a target that is not adjacent.
            return false;
        }

        // Cannon Needs Exactly One Chess Between
        int Between = 0;
        int Larger, Smaller;

        if (Active.ID > Passive.ID) {

            Larger = Active.ID;
            Smaller = Passive.ID;
        }   else    {

            Smaller = Active.ID;
            Larger = Passive.ID;
        }

        // Same row: count the active squares whose IDs lie strictly between the two. Example:
        // cannon at 2, target at 5, only square 3 occupied gives Between 1, so true.
        if (Mathf.Abs(Active.ID - Passive.ID) < 8 && (Active.ID - 1) / 8 == (Passive.ID - 1) / 8) {

            for (int i = Smaller + 1; i < Larger; i++) {

                if (MainGame.AllChess[i - 1].gameObject.activeSelf) {

                    Between++;
                }
            }

            return Between == 1;
        }

        // Equal ID % 8 means the same column; any other pair is in neither a shared row nor a
        // shared column.
        if (Active.ID % 8 != Passive.ID % 8) {

            return false;
        }

        // Walks the column in steps of 8. Example: 3 and 19 check only square 11.
        for (int i = Smaller + 8; i < Larger; i += 8) {

            if (MainGame.AllChess[i - 1].gameObject.activeSelf) {

                Between++;
            }
        }

        return Between == 1;
    }

    // Check Destroy Any Chess
    private bool CanDestroy(ChessObject Chosen) {

        int Up, Down, Left, Right;

        // Non-cannons test the four neighbours; a left or right neighbour in another row is
        // rejected later by the row test in DestroyRule.
        if (Chosen.Face.sprite.name != "Chess_BlackCannon" && Chosen.Face.sprite.name != "Chess_RedCannon") {

            Up = Chosen.ID - 8;
            Down = Chosen.ID + 8;
            Left = Chosen.ID - 1;
            Right = Chosen.ID + 1;

            for (int i = 0; i < 3; i++) {

                Offset[i] = 0;
            }

        }   else    { // Cannon

            // Cannon targets: starting two squares away in each direction, walk outward to the
            // first occupied square. If there is none, Checker ends outside 1..32 and the range
            // check below drops that direction. Example: a cannon at 20 starts up at 4; if 4 is
            // empty, Checker becomes -4.
            int Checker = Chosen.ID - 16;

            while(Checker >= 1)   {

                if (MainGame.AllChess[Checker - 1].gameObject.activeSelf)    {

                    break;
                }

                Checker -= 8;
            }

            Up = Checker;
            // Offset records how far the walk went past its start, so StartAI can recompute the
            // target index from GoChess.ID alone.
            Offset[0] = Checker - (Chosen.ID - 16);
            Checker = Chosen.ID + 16;

            while(Checker <= 32)   {

                if (MainGame.AllChess[Checker - 1].gameObject.activeSelf)    {

                    break;
                }

                Checker += 8;
            }

            Down = Checker;
            Offset[1] = Checker - (Chosen.ID + 16);
            Checker = Chosen.ID - 2;

            // Horizontal walks don't stop at row ends; a square found in another row fails the
            // same-row check in DestroyRule.
            while(Checker >= 1) {

                if (MainGame.AllChess[Checker - 1].gameObject.activeSelf)    {

                    break;
                }   

                Checker--;
            }

            Left = Checker;
            Offset[2] = Checker - (Chosen.ID - 2);
            Checker = Chosen.ID + 2;

            while (Checker <= 32) {

                if (MainGame.AllChess[Checker - 1].gameObject.activeSelf)    {

                    break;
                }   

                Checker++;
            }

            Right = Checker;
            Offset[3] = Checker - (Chosen.ID + 2);
        }

        // A candidate must be in 1..32, occupied, on the other team, face-up, and pass
        // DestroyRule. Directions are tried up, down, left, right, and the first match wins.
        if (Up > 0 && Up <= 32 && MainGame.AllChess[Up - 1].gameObject.activeSelf && MainGame.AllChess[Up - 1].Team != Chosen.Team && MainGame.AllChess[Up - 1].Face.gameObject.activeSelf && DestroyRule(Chosen, MainGame.AllChess[Up - 1]))    {

            GoDirection = "UP";
            Method = "DESTROY";

            return true;
        }
        if (Down > 0 && Down <= 32 && MainGame.AllChess[Down - 1].gameObject.activeSelf && MainGame.AllChess[Down - 1].Team != Chosen.Team && MainGame.AllChess[Down - 1].Face.gameObject.activeSelf && DestroyRule(Chosen, MainGame.AllChess[Down - 1])) {

            GoDirection = "DOWN";
            Method = "DESTROY";

            return true;
        }
        if (Left > 0 && Left <= 32 && MainGame.AllChess[Left - 1].gameObject.activeSelf && MainGame.AllChess[Left - 1].Team != Chosen.Team && MainGame.AllChess[Left - 1].Face.gameObject.activeSelf && DestroyRule(Chosen, MainGame.AllChess[Left - 1])) {

            GoDirection = "LEFT";
            Method = "DESTROY";

            return true;
        }
        if (Right > 0 && Right <= 32 && MainGame.AllChess[Right - 1].gameObject.activeSelf && MainGame.AllChess[Right - 1].Team != Chosen.Team && MainGame.AllChess[Right - 1].Face.gameObject.activeSelf && DestroyRule(Chosen, MainGame.AllChess[Right - 1])) {

            GoDirection = "RIGHT";
            Method = "DESTROY";

            return true;
        }

        // Clears the shared choice on failure, so no direction left over from an earlier candidate
        // remains set.
        GoDirection = "NONE";
        Method = "NONE";

        return false;
    }

    // Check Move Any Chess
    private bool CanMove(ChessObject Chosen) {

        // Moves go only to empty neighbours (inactive objects); cannons move one square like any
        // other piece here.
        int Up = Chosen.ID - 8;
        int Down = Chosen.ID + 8;
        int Left = Chosen.ID - 1;
        int Right = Chosen.ID + 1;

        if (Up > 0 && Up <= 32 && !MainGame.AllChess[Up - 1].gameObject.activeSelf) {

            GoDirection = "UP";
            Method = "MOVE";

            return true;
        }
        if (Down > 0 && Down <= 32 && !MainGame.AllChess[Down - 1].gameObject.activeSelf) {

            GoDirection = "DOWN";
            Method = "MOVE";

            return true;
        }
        // Left and right must stay in the row: from 9, Left is 8, but the rows (9 - 1) / 8 = 1 and
        // (8 - 1) / 8 = 0 differ, so the move is refused.
        if (Left > 0 && Left <= 32 && !MainGame.AllChess[Left - 1].gameObject.activeSelf && (Chosen.ID - 1) / 8 == (Left - 1) / 8) {

            GoDirection = "LEFT";
            Method = "MOVE";

            return true;
        }
        if (Right > 0 && Right <= 32 && !MainGame.AllChess[Right - 1].gameObject.activeSelf && (Chosen.ID - 1) / 8 == (Right - 1) / 8) {

            GoDirection = "RIGHT";
            Method = "MOVE";

            return true;
        }

        GoDirection = "NONE";
        Method = "NONE";

        return false;
    }

    // Find Whether Exist Chess Can Be Used To Take Turn
    private bool AnyUsableChess(ChessObject[] Group) {

        // Only face-up pieces not on the player's team are candidates.
        List<ChessObject> Working = new List<ChessObject>();

        for (int i = 0; i < Group.Length; i++)
        {

            if (Group[i].Face.gameObject.activeSelf && Group[i].Team != MainGame.PlayerTeam) {

                Working.Add(Group[i]);     
            }
        }
        
        if (Working.Count != 0)    {

            // Captures come first: every candidate is tried for a capture before any is tried for
            // a move, and the first success in array order is chosen.
            for (int i = 0; i < Working.Count; i++) {

                if (CanDestroy(Working[i]))    {

                    // CanDestroy has already set GoDirection, Method and Offset for this piece,
                    // and returning at once keeps them matched to GoChess.
                    GoChess = Working[i];

                    return true;
                }   
            }

            for (int i = 0; i < Working.Count; i++) {

                if (CanMove(Working[i]))   {

                    GoChess = Working[i];

                    return true;
                }
            }

            // False sends StartAI to turning up a hidden piece instead, and so does an empty
            // candidate list.
            return false;


        }   else    {


            return false;

        }

    }
}
