/*
 * Referees a two-player game on the board held by the sibling DarkChessGameManager. It tracks the
 * turn count and the side to move, computes where a piece can move or capture, tints those grids,
 * and decides when the game ends. The player to act is always players[turnNum % players.Length].
 * EndTurn hands control to ForceChangeTurn2, which swaps the color, advances the turn, raises
 * ChangeTurnEvent, and then either skips a blocked side, calls a draw, or lets CheckEndGame decide
 * before calling GoChess on the next player. Init must run before any preview or route method,
 * because it fetches the manager and seeds routes with empty "Move" and "Attack" sets. Results go
 * out through EndGameEvent as a color plus "victory", "draw" or "surrender".
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using SimpleJSON;

/// <summary>
/// Serializable so listeners can be wired in the Inspector. It carries a side color and a short
/// result or player-kind string.
/// </summary>
[System.Serializable]
public class JudgeEvent : UnityEvent<DarkChessColor, string>{

}

[RequireComponent(typeof(DarkChessGameManager))]
public class DarkChessJudgement : MonoBehaviour {
	[SerializeField]
	private int turnNum;
	[SerializeField]
	private DarkChessColor colorTurn = DarkChessColor.Neutral;
	[SerializeField]
	private DarkChessPlayer[] players;
    /// <summary>
    /// Filled on the first turn with each side's color, its player and seat 1 or 2.
    /// </summary>
    public PlayersState states;
	[SerializeField]
	private GameObject selectHalo;
	private DarkChessGameManager manager;
	/// <summary>
	/// Holds every grid tinted by ShowPreview, so UnshowPreview resets exactly those grids to
	/// white.
	/// </summary>
	private HashSet<DarkChessGridBehaviour> previewGrids;
	[SerializeField]
	public bool previewEnable = true;
	[SerializeField]
	private UILabel drawStepLabel;
	[SerializeField]
	private int maxDrawStep = 50;
	[SerializeField]
	private JudgeEvent EndGameEvent;
	[SerializeField]
	private JudgeEvent ChangeTurnEvent;
	/// <summary>
	/// Counts down through SetDrawStep and is reset to maxDrawStep by ResetDrawStep. CheckEndGame
	/// reports a draw once it reaches zero or below.
	/// </summary>
	private int remainDrawStep = 50;
    /// <summary>
    /// Holds the last result of PresearchRoute, which ShowPreview reads. UnshowPreview indexes both
    /// keys, so they must be present.
    /// </summary>
    public Dictionary<string, HashSet<DarkChessGridBehaviour>> routes;

	public DarkChessColor ColorTurn {
		get {
			return colorTurn;
		}
	}

	public int TurnNum {
		get {
			return turnNum;
		}
	}

	public DarkChessPlayer[] Players {
		get {
			return players;
		}
	}

	public ClientPlayer client {
		get;
		private set;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so chance is 0 or 1 and the first two
	/// seats swap with even odds. At least two players are required.
	/// </summary>
	public void RandomPlayerOrder() {
		int chance = Random.Range(0, 2);
		if (chance == 1) {
			DarkChessPlayer player = players[0];
			players[0] = players[1];
            players [1] = player;
		}
	}

    /// <summary>
    /// Builds a fresh pair of sets on every call: "Move" holds empty adjacent grids and "Attack"
    /// holds face-up grids the piece may capture according to canAttack. An empty source grid
    /// yields two empty sets.
    /// </summary>
    public Dictionary<string, HashSet<DarkChessGridBehaviour>> SearchRoute(DarkChessGridBehaviour grid) {
        Dictionary<string, HashSet<DarkChessGridBehaviour>> _route = new Dictionary<string, HashSet<DarkChessGridBehaviour>>();
        _route.Add("Move", new HashSet<DarkChessGridBehaviour>());
        _route.Add("Attack", new HashSet<DarkChessGridBehaviour>());
        if (grid.darkChessGrid.chessType != null)
        {
            HashSet<DarkChessGridBehaviour> neighbors = manager.GetNeighbors(grid.darkChessGrid.gridID);
            if (grid.darkChessGrid.chessType.GetType() == typeof(RedCannon) || grid.darkChessGrid.chessType.GetType() == typeof(BlackCannon))
            {
                // A cannon never captures a neighbour. Occupied neighbours are dropped here, so
                // neighbours only supply moves.
                neighbors.RemoveWhere(x => !x.isEmpty);
                foreach (DarkChessGridBehaviour g in neighbors)
                {
                    if (g.isEmpty) _route["Move"].Add(g);
                }
                
                // A cannon's captures come only from the grids GetJumpRoute returns for this
                // position. The isFront test keeps face-down pieces out.
                foreach (DarkChessGridBehaviour g in manager.GetJumpRoute(grid.darkChessGrid.gridID))
                {
                    if (g.isFront && grid.darkChessGrid.chessType.canAttack(g.darkChessGrid.chessType)) _route["Attack"].Add(g);
                }
                
            }
            else
            {
                foreach (DarkChessGridBehaviour g in neighbors)
                {
                    if (g.isEmpty) _route["Move"].Add(g);
                    else if (g.isFront && grid.darkChessGrid.chessType.canAttack(g.darkChessGrid.chessType)) _route["Attack"].Add(g);
                }
            }
        }
        return _route;
    }

    /// <summary>
    /// Returns true as soon as any grid is face down, because flipping is open to either side. It
    /// also returns true as soon as a face-up piece of this color has an attack or move target. It
    /// calls SearchRoute once per such piece until one succeeds. False means the side has no legal
    /// action.
    /// </summary>
    public bool CanMove(DarkChessColor color)
    {
        DarkChessGridBehaviour[] gridList = manager.Grids;
        HashSet<DarkChessGridBehaviour> targets;

        for (int i = 0; i < gridList.Length; i++)
        {
            if (gridList[i].isBack)
            {
                return true;
            }

            if (gridList[i].isFront && gridList[i].darkChessGrid.chessType.color == color)
            {
                Dictionary<string, HashSet<DarkChessGridBehaviour>> route = SearchRoute(gridList[i]);
                targets = route["Attack"];
                if (targets.Count > 0)
                {
                    return true;
                }
                targets = route["Move"];
                if (targets.Count > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// On a repeat call, the old highlights are cleared first. This runs only when previewGrids
    /// already exists and UnshowPreview needs routes from an earlier call. The first call skips
    /// that branch because previewGrids is still null.
    /// </summary>
    public void Init() {
		if (previewGrids == null) {
			previewGrids = new HashSet<DarkChessGridBehaviour>();
		} else {
			UnshowPreview();
			previewGrids.Clear();
		}
        manager = GetComponent<DarkChessGameManager>();
		colorTurn = DarkChessColor.Neutral;
		turnNum = 0;
		// Reopens the one-time coin charge that CostCoin performs for the new game.
		coinCharged = false;
		UnshowSelectHalo ();
        // The dictionary is new, so both key checks succeed and both empty sets are added.
        routes = new Dictionary<string, HashSet<DarkChessGridBehaviour>>();
        if (!routes.ContainsKey("Attack"))
        {
            routes.Add("Attack", new HashSet<DarkChessGridBehaviour>());
        }
        if (!routes.ContainsKey("Move"))
        {
            routes.Add("Move", new HashSet<DarkChessGridBehaviour>());
        }
        ResetDrawStep ();
        drawStepLabel.SetActive(true);
	}

    /// <summary>
    /// Init leaves turnNum at 0, so players[0] moves first.
    /// </summary>
    public void StartGame()
    {
        players[turnNum % players.Length].GoChess();
	}

	public void FlipAll() {
		for (int i = 0; i < manager.Grids.Length; i++) {
			if (manager.Grids [i].isBack) {
				manager.Grids [i].Flip ();
			}
		}
	}

	public void SetPlayers(DarkChessPlayer[] players) {
        this.players = players;
	}

	public void SetClient(ClientPlayer player) {
        client = player;
	}

	/// <summary>
	/// Black's count is checked before Red's, and both before the draw counter. If both sides are
	/// empty, Red is declared the winner. Highlights and the halo are cleared whether or not the
	/// game ended.
	/// </summary>
	public bool CheckEndGame() {
		bool endGame = false;

		if (manager.GetBlackCount() <= 0) {
            EndGameEvent.Invoke(DarkChessColor.Red, "victory");
			endGame = true;
		} else if (manager.GetRedCount() <= 0) {
            EndGameEvent.Invoke(DarkChessColor.Black, "victory");
			endGame = true;
		} else if (remainDrawStep <= 0) {
            EndGameEvent.Invoke(DarkChessColor.Neutral, "draw");
			endGame = true;
		}

        ClearAll();
		return endGame;
	}

    public void ClearAll() { 
        UnshowPreview();
        UnshowSelectHalo();
    }

	public void ShowSelectHalo(Transform trans){
		selectHalo.transform.localPosition = trans.localPosition;
		selectHalo.SetActive (true);
	}

	public void UnshowSelectHalo(){
		selectHalo.SetActive (false);
	}

    public void SetTurn(DarkChessColor color)
    {
		colorTurn = color;
	}

    /// <summary>
    /// Does not advance turnNum, so this prompts the same player again.
    /// </summary>
    public void ChangePlayer()
    {
		if (players.Length <= 0) {
			return;
		}
        players [turnNum % players.Length].GoChess ();
	}

    /// <summary>
    /// The current player loses. If that player's color is still Neutral, no event fires, but
    /// highlights are still cleared.
    /// </summary>
    public void ForceSurrender()
    {
        if (players[turnNum % players.Length].GetColor() == DarkChessColor.Black)
        {
            EndGameEvent.Invoke(DarkChessColor.Red,"victory");
        }
        else if (players[turnNum % players.Length].GetColor() == DarkChessColor.Red){
            EndGameEvent.Invoke(DarkChessColor.Black, "victory");
        }
        ClearAll();
    }

	/// <summary>
	/// The selected grid turns blue, and if it is face up, its attack targets turn red and its move
	/// targets yellow. It relies on PresearchRoute having filled routes for this grid first. When
	/// previewEnable is false, nothing is tinted or recorded.
	/// </summary>
	public void ShowPreview(DarkChessGrid grid){
		if (previewEnable) {
			grid.gridBehaviour.SetColor("blue");
			previewGrids.Add (grid.gridBehaviour);
            if (grid.isFront){
                previewGrids.UnionWith(routes["Attack"]);
                previewGrids.UnionWith(routes["Move"]);
                foreach (DarkChessGridBehaviour indicator in routes["Attack"])
                {
                    indicator.SetColor("red");
                }
                foreach (DarkChessGridBehaviour indicator in routes["Move"])
                {
                    indicator.SetColor("yellow");
                }
            }
		}
	}

	/// <summary>
	/// A null grid or an empty grid leaves routes as it was.
	/// </summary>
	public void PresearchRoute(DarkChessGrid grid){
        if (grid != null && grid.chessType != null)
        {
            routes = SearchRoute(grid.gridBehaviour);
        }
	}

	/// <summary>
	/// The route sets are emptied in place, so the next ShowPreview shows no targets until
	/// PresearchRoute runs again.
	/// </summary>
	public void UnshowPreview(){
		if (previewGrids == null) {
			return;
		}
		foreach (DarkChessGridBehaviour indicator in previewGrids){
			indicator.SetColor("white");
		}
		previewGrids.Clear ();
        this.routes["Attack"].Clear();
        this.routes["Move"].Clear();
	}

    /// <summary>
    /// Charges once per game in single player after more than ten turns; coinCharged blocks a second
    /// charge. Difficulties other than 1, 3, 5 charge nothing but still set coinCharged.
    /// </summary>
    public void CostCoin() {
        if (SceneTemp.mode == SceneTemp.PlayerMode.Single) {
            // turnNum rises once per ForceChangeTurn2, so the earliest charge comes when turnNum
            // is 11. For example, difficulty 3 is charged 50.
            if (turnNum > 10 && !coinCharged) {
                if (SceneTemp.difficulty == 1) {
                    XPCoinManager.instance.CostCoinImmediate(20);
                } else if (SceneTemp.difficulty == 3) {
                    XPCoinManager.instance.CostCoinImmediate(50);
                } else if (SceneTemp.difficulty == 5) {
                    XPCoinManager.instance.CostCoinImmediate(100);
                }
                coinCharged = true;
            }
        }
    }
    /// <summary>
    /// Raises a victory for the color of the last ClientPlayer found in players. It does nothing if
    /// there is none.
    /// </summary>
    public void TestWin() {
        ClientPlayer client = null;
        for (int i = 0; i < players.Length; i++) {
            if (players[i].GetType() == typeof(ClientPlayer)) {
                client = (ClientPlayer)players[i];
            }
        }
        if (client == null) {
            return;
        }
        EndGameEvent.Invoke(client.GetColor(), "victory");
    }

    /// <summary>
    /// Its parameters match JudgeEvent. In single-player mode with ten turns or fewer, it charges
    /// 20, 50 or 100 for difficulty 1, 3 or 5. The color and winType arguments do not change the
    /// amount.
    /// </summary>
    public void WinReward(DarkChessColor color, string winType) {
        if (SceneTemp.mode == SceneTemp.PlayerMode.Single) {
            if (turnNum <= 10) {
                if (SceneTemp.difficulty == 1) {
                    XPCoinManager.instance.CostCoinImmediate(20);
                } else if (SceneTemp.difficulty == 3) {
                    XPCoinManager.instance.CostCoinImmediate(50);
                } else if (SceneTemp.difficulty == 5) {
                    XPCoinManager.instance.CostCoinImmediate(100);
                }
            }
        }
    }

    /// <summary>
    /// On turn 0, the color of the piece on gridGO decides the mover's side, so that grid must hold
    /// a piece. For example, if a Black piece is flipped, the mover becomes Black in seat 1 and
    /// players[1] becomes Red in seat 2. ForceChangeTurn2 then makes Red the side to move at
    /// turnNum 1.
    /// </summary>
    public void EndTurn(DarkChessPlayer player, GameObject gridGO) {
        if (turnNum == 0) {
            SetTurn(gridGO.GetComponent<DarkChessGridBehaviour>().darkChessGrid.chessType.color);
            player.SetColor(colorTurn);
            states.Set(colorTurn, player, 1);
            if (colorTurn == DarkChessColor.Black) {
                players[1].SetColor(DarkChessColor.Red);
                states.Set(DarkChessColor.Red, players[1], 2);
            } else if (colorTurn == DarkChessColor.Red) {
                players[1].SetColor(DarkChessColor.Black);
                states.Set(DarkChessColor.Black, players[1], 2);
            }
        }
        ForceChangeTurn2();
    }

    /// <summary>
    /// A Neutral color stays Neutral. Only the exact types AIPlayer3 and AIPlayer4 are reported as
    /// "AI". For example, if Red is blocked at turnNum 5 and Black can act, the inner call moves
    /// the turn to 6 for Black. ChangeTurnEvent fires twice in that case.
    /// </summary>
    public void ForceChangeTurn2() {
        if (colorTurn == DarkChessColor.Black) {
            colorTurn = DarkChessColor.Red;
        } else if (colorTurn == DarkChessColor.Red) {
            colorTurn = DarkChessColor.Black;
        }
        turnNum++;
        if (players[turnNum % players.Length].GetType() == typeof(AIPlayer3) || players[turnNum % players.Length].GetType() == typeof(AIPlayer4)) {
            ChangeTurnEvent.Invoke(colorTurn, "AI");
        } else {
            ChangeTurnEvent.Invoke(colorTurn, "Human");
        }
        // Recurses when the new side cannot move; the inner call hands the turn on, checks the
        // end and starts the next player itself. If neither side can move, the game is drawn.
        if (!CanMove(colorTurn)) {
            if (!CanMove(colorTurn == DarkChessColor.Black ? DarkChessColor.Red : DarkChessColor.Black)) {
                Draw();
                return;
            }
            ForceChangeTurn2();
            return;
        }
        // A win or draw stops the next GoChess call.
        if (!CheckEndGame()) {
            players[turnNum % players.Length].GoChess();
        }
    }

    /// <summary>
    /// The side whose turn it is gives up and sends its own color.
    /// </summary>
    public void Surrender() {
        EndGameEvent.Invoke(colorTurn, "surrender");
    }

    public void Draw() {
        EndGameEvent.Invoke(DarkChessColor.Neutral, "draw");
    }

    /// <summary>
    /// Not clamped, so it can go below zero, and CheckEndGame treats any value of zero or below as
    /// a draw.
    /// </summary>
    public void SetDrawStep() {
        remainDrawStep--;
        drawStepLabel.text = "和局步數：" + remainDrawStep;
    }

    public void ResetDrawStep() {
        remainDrawStep = maxDrawStep;
        drawStepLabel.text = "和局步數：" + remainDrawStep;
    }

    #region Judge
    /// <summary>
    /// Per-game guard for CostCoin, cleared by Init.
    /// </summary>
    private bool coinCharged;
    #endregion
}
