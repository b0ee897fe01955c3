/*
 * Builds a game scene according to SceneTemp.mode. Single-player pairs the first configured player
 * with the AI and sets up mission tracking. Multiplayer uses the configured players. Any other
 * mode loads a saved record and starts its playback. Setup runs in this order: object pools, then
 * grids and their actions, then pieces, then recorder state, then a random seat order.
 * OtherInitWaiting holds OtherInitEvent until the game manager reports ready. ReInit deals new
 * pieces onto the grids that already exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using SimpleJSON;
using ZallaDexLogin;


[SerializeField]
public class TestClass {
    public int test;
    private int data;

    public TestClass(int i, int d) {
        test = i;
        data = d;
    }
}

public class GameInitializer : MonoBehaviour {
    public bool singlePlayer = false;
    
	public int gridNum = 32;
	public int chessNum = 32;
	public bool multiPlayer = true;
	[SerializeField]
	private GameObjectPool GridPool;
	[SerializeField]
	private GameObjectPool ChessUIPool;
	[SerializeField]
	private DarkChessGameManager chessGameManager;
	[SerializeField]
	private DarkChessJudgement judgement;
	[SerializeField]
	private DarkChessGameRecorder recorder;
	[SerializeField]
	private UnityEngine.Events.UnityEvent OtherInitEvent;
	[SerializeField]
	public int playerOrder = 0;
	[SerializeField]
	public DarkChessPlayer[] Players;
	[SerializeField]
	private DarkChessPlayer AIPlayer;
    [SerializeField]
    private ButtonScript playRecordButton;

    private void Start() {
        GameModeInit();
    }

	/// <summary>
	/// The pools must be initialized before GridInit and ChessUIInit take objects from them. The
	/// recorder captures its state only after the pieces are placed.
	/// </summary>
	public void Init() {
		GridPool.Initialize (gridNum);
		ChessUIPool.Initialize (chessNum);
		chessGameManager.GridInit (gridNum, GridPool);
		chessGameManager.GridActionInit ();
		chessGameManager.ChessUIInit (chessNum, ChessUIPool, true);
		recorder.CreateState (chessGameManager.Grids);
		recorder.RecordInit ();
		judgement.RandomPlayerOrder ();
		StartCoroutine(OtherInitWaiting ());
	}

	/// <summary>
	/// After the first frame it polls once per frame. If ready never becomes true, OtherInitEvent
	/// never fires.
	/// </summary>
	public IEnumerator OtherInitWaiting(){
        yield return null;//wait Gridinit 1 frame

		while (!chessGameManager.ready) {
			yield return null;
		}
        OtherInitEvent.Invoke ();
	}

    /// <summary>
    /// Grids are kept. Only the pieces are recycled and dealt again before the recorder restarts.
    /// </summary>
    public void ReInit() {
		chessGameManager.ClearChessUI (ChessUIPool);
		ChessUIPool.RecycleAll ();
		chessGameManager.ChessUIInit (chessNum, ChessUIPool, true);
		recorder.CreateState (chessGameManager.Grids);
		recorder.RecordInit ();
		judgement.RandomPlayerOrder ();
        StartCoroutine(OtherInitWaiting());
	}

	public void SetPlayerOrder(int i) {
		playerOrder = i;
	}

	/// <summary>
	/// Rebuilds the pieces from the recorder's stored opening layout, passing false instead of the
	/// true used for a fresh deal.
	/// </summary>
	public void RecorderPlayBuild() {
		ChessUIPool.RecycleAll();
		chessGameManager.ChessUIInit(recorder.OriginState, ChessUIPool, false);
	}

    /// <summary>
    /// Single-player mode requires Players[0] to be a ClientPlayer and AIPlayer to be an AIPlayer4,
    /// or the casts throw. Missions are built only from trophies whose name starts with 'M'. The
    /// judgement and player are handed to MissionList before its report starts.
    /// </summary>
    public void GameModeInit() {
        if (SceneTemp.mode == SceneTemp.PlayerMode.Single) {
            judgement.SetPlayers(new DarkChessPlayer[2] { Players[0], AIPlayer});
            judgement.SetClient((ClientPlayer)Players[0]);
            ((AIPlayer4)AIPlayer).SetDifficulty(SceneTemp.difficulty);

            Trophy[] trophies = GameServer.Trophy.Where(x => x.TrophyName[0] == 'M').ToArray() ;
            MissionList.instance.Build(trophies);
            MissionList.instance.SetJudgement(judgement);
            MissionList.instance.SetPlayer((ClientPlayer)Players[0]);
            MissionList.instance.ReporterInit();

            Init();
        } else if (SceneTemp.mode == SceneTemp.PlayerMode.Multi) {
            judgement.SetPlayers(Players);
            Init();
        } else {
            GridPool.Initialize(gridNum);
            ChessUIPool.Initialize(chessNum);
            chessGameManager.GridInit(gridNum, GridPool);
            chessGameManager.GridActionInit();
            // Replay mode deals no pieces. The record is imported, the judge is reset, and the
            // playback button is triggered from code.
            recorder.ImportRecord();
            judgement.Init();
            playRecordButton.Invoke();
        }
    }

	public void InitAnim(){
		chessGameManager.PlayChessAnimation ();
	}

    /// <summary>
    /// In single-player mode with fewer than ten turns, it charges 20, 50 or 100 for difficulty 1,
    /// 3 or 5.
    /// </summary>
    public void ReplayCost() {
        if (SceneTemp.mode == SceneTemp.PlayerMode.Single && judgement.TurnNum < 10) {
            if (SceneTemp.difficulty == 1) {
                XPCoinManager.instance.CostCoinImmediate(20);
            } else if (SceneTemp.difficulty == 3) {
                XPCoinManager.instance.CostCoinImmediate(50);
            } else if (SceneTemp.difficulty == 5) {
                XPCoinManager.instance.CostCoinImmediate(100);
            }
        }
    }

    /// <summary>
    /// Lays out a fixed board: grid 0 and grid 1 get a BlackSoilder each, grid 2 a RedKing, and
    /// every other grid stays empty. OtherInitEvent fires at once here, without waiting for the
    /// manager's ready flag.
    /// </summary>
    public void AssignState() {
        DarkChessType[] types = new DarkChessType[gridNum];
        for (int i = 0; i < types.Length; i++) {
            types[i] = null;
        }
        types[0] = ChessTypeFactory.CreateChessType("BlackSoilder");
        types[1] = ChessTypeFactory.CreateChessType("BlackSoilder");
        types[2] = ChessTypeFactory.CreateChessType("RedKing");

        GridPool.Initialize(gridNum);
        ChessUIPool.Initialize(chessNum);
        chessGameManager.GridInit(gridNum, GridPool);
        chessGameManager.GridActionInit();
        chessGameManager.ChessUIInit(types, ChessUIPool, true);
        judgement.Init();
        recorder.CreateState(chessGameManager.Grids);
        recorder.RecordInit();

        OtherInitEvent.Invoke();
    }

    public void QuitGame() { 
        Application.Quit();
    }

}
