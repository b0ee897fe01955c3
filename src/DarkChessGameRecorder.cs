/*
 * Records one game and replays it. CreateState snapshots the dealt piece types, RecordInit and
 * SetPlayers start a log, each RecordAction queues a flip, move or attack, and RecordWinner sets
 * the result. ExportRecord3 turns all of that into an integer-keyed string dictionary, stored as
 * JSON in PlayerPrefs, keeping the latest ten games. ImportRecord reads one back into the same
 * fields, binding grid IDs to the manager's current cells. PlayInit and Play then step through a
 * copy of the queue in a coroutine, ending with EndEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

public class DarkChessGameRecorder : MonoBehaviour
{
    /// <summary>
    /// Piece type per cell ID at the deal; null where a cell had no piece.
    /// </summary>
    [SerializeField]
    private DarkChessType[] originState;
    /// <summary>
    /// Created by RecordInit or ImportRecord, and read by export and playback.
    /// </summary>
    private Queue<DarkChessAction> actions;

    private DarkChessColor winner;
    private string winType;
    public PlayersState playerStates;
    [SerializeField]
    private bool pause;
    Coroutine playCoroutine;
    public float playSpeed = 1.0f;
    public DarkChessGameManager manager;
    [SerializeField]
    private bool hasSaved;
    [SerializeField]
    private JudgeEvent EndEvent;
    /// <summary>
    /// Keys are colours; export reads both Red and Black.
    /// </summary>
    private Dictionary<DarkChessColor, string> players;

    public DarkChessType[] OriginState
    {
        get
        {
            return originState;
        }
    }
    public void CreateState(DarkChessGridBehaviour[] grids)
    {
        originState = new DarkChessType[grids.Length];
        for (int i = 0; i < originState.Length; i++)
        {
            if (grids[i].darkChessGrid.chessType  != null)
            {
                // Each saved type is rebuilt from the cell type's name rather than kept as the
                // cell's own object.
                originState[i] = ChessTypeFactory.CreateChessType(grids[i].darkChessGrid.chessType.name);
            }
        }
        hasSaved = false;
    }

    public void RecordInit()
    {
        actions = new Queue<DarkChessAction>();
        players = new Dictionary<DarkChessColor, string>();
    }

    public void SetPlayers(DarkChessColor color, string playerName)
    {
        // Dictionary.Add throws if the same colour is set twice without a new RecordInit.
        players.Add(color, playerName);
    }

    public void RecordAction(DarkChessAction action, DarkChessGrid current, DarkChessGrid target)
    {
        // Keeps references to the grid data objects; their IDs are read only at export.
        actions.Enqueue(new DarkChessAction(action.name, current, target));
    }

    public void ExportRecord3()
    {
        if (!hasSaved)
        {
            // Works on a copy, so the live queue stays intact for playback.
            Queue<DarkChessAction> acts = new Queue<DarkChessAction>(actions);
            Dictionary<int, string> save = new Dictionary<int, string>();
            // Keys 0 to 7 hold, in order: red colour and name, black colour and name, date and
            // time, winner, win type, and the starting types as JSON.
            save.Add(0, DarkChessColor.Red.ToString());
            save.Add(1, players[DarkChessColor.Red]);
            save.Add(2, DarkChessColor.Black.ToString());
            save.Add(3, players[DarkChessColor.Black]);
            save.Add(4, System.DateTime.Today.ToString("yyyy-MM-dd") + " " + System.DateTime.Now.ToString("HH:mm:ss"));
            save.Add(5, winner.ToString());
            save.Add(6, winType);
            save.Add(7, JsonConvert.SerializeObject(OriginState));
            // At least one recorded action is required, because Dequeue throws on an empty queue.
            DarkChessAction act = acts.Dequeue();
            int i = 8;
            save.Add(i, act.name);
            i++;
            save.Add(i, act.targetGrid.gridID.ToString());
            i++;
            save.Add(i, act.targetGrid.gridID.ToString());

            // Each later action takes three keys: name, selected ID and target ID. Three actions
            // in total fill keys 8 to 16.
            while (acts.Count > 0)
            {
                i++;
                act = acts.Dequeue();
                save.Add(i, act.name);
                i++;
                save.Add(i, act.selectedGrid.gridID.ToString());
                i++;
                save.Add(i, act.targetGrid.gridID.ToString());
            }

            int recordCount = 0;

            if (PlayerPrefs.HasKey("battleRecordCount"))
            {
                recordCount = PlayerPrefs.GetInt("battleRecordCount", 0);
            }

            // Up to ten records live under battleRecord0 to battleRecord9. Once ten are stored,
            // each record shifts down a slot, record 0 is dropped, and the new game goes into slot
            // 9.
            if (recordCount < 10)
            {
                PlayerPrefs.SetString("battleRecord" + recordCount, JsonConvert.SerializeObject(save));
                PlayerPrefs.SetInt("battleRecordCount", recordCount + 1);
            }
            else
            {
                for (int j = 0; j < recordCount - 1; j++)
                {
                    PlayerPrefs.SetString("battleRecord" + j, PlayerPrefs.GetString("battleRecord" + (j + 1)));
                }
                PlayerPrefs.SetString("battleRecord" + (recordCount - 1), JsonConvert.SerializeObject(save));
            }
            hasSaved = true;
        }
    }

    public void ImportRecord()
    {
        // Reads the record named by SceneTemp.recordName, which must follow the export key layout.
        string json = PlayerPrefs.GetString(SceneTemp.recordName);
        Dictionary<int, string> save = JsonConvert.DeserializeObject<Dictionary<int, string>>(json);
        // Any winner text other than Black or Red becomes Neutral.
        if (save[5] == DarkChessColor.Black.ToString())
        {
            winner = DarkChessColor.Black;
        }
        else if (save[5] == DarkChessColor.Red.ToString())
        {
            winner = DarkChessColor.Red;
        }
        else
        {
            winner = DarkChessColor.Neutral;
        }

        winType = save[6];

        // Slot 0 tells which colour the first name belongs to; ExportRecord3 puts Red there.
        if (save[0] == DarkChessColor.Black.ToString())
        {
            playerStates.Set(DarkChessColor.Black, save[1]);
            playerStates.Set(DarkChessColor.Red, save[3]);
        }
        else
        {
            playerStates.Set(DarkChessColor.Red, save[1]);
            playerStates.Set(DarkChessColor.Black, save[3]);
        }
        originState = JsonConvert.DeserializeObject<DarkChessType[]>(save[7]);
        actions = new Queue<DarkChessAction>();
        // Rebuilds actions from key triples starting at 8; 17 keys give triples at 8, 11 and 14.
        // Grid IDs index manager.Grids, so GridInit must have run first.
        for (int i = 8; i < save.Count; i += 3)
        {
            DarkChessAction action = new DarkChessAction(save[i], manager.Grids[int.Parse(save[i + 1])].darkChessGrid, manager.Grids[int.Parse(save[i + 2])].darkChessGrid);
            Debug.Log(action);
            actions.Enqueue(action);
        }
        hasSaved = true;
    }

    public void Play()
    {
        pause = false;
    }

    /// <summary>
    /// Stops any running replay and restarts from the first action in a paused state; stepping
    /// begins only after Play.
    /// </summary>
    public void PlayInit()
    {
        if (playCoroutine != null)
        {
            StopCoroutine(playCoroutine);
        }
        pause = true;
        // Copying the queue lets the replay be restarted any number of times.
        Queue<DarkChessAction> queue = new Queue<DarkChessAction>(actions);
        playCoroutine = StartCoroutine(Playing(queue));
    }

    IEnumerator Playing(Queue<DarkChessAction> queue)
    {
        yield return null;
        while (queue.Count > 0)
        {
            while (pause)
            {
                yield return null;
            }
            // Each step waits 1 / |playSpeed| + 0.01 s, so speed 2 gives 0.51 s. The sign of
            // playSpeed is ignored, and at 0 the wait is infinite.
            yield return new WaitForSeconds(1 / Mathf.Abs(playSpeed) + 0.01f);
            DarkChessAction act = queue.Dequeue();
            // Names other than Flip, Move and Attack are dequeued and skipped.
            switch (act.name)
            {
                case "Flip":
                    new FlipAction(act).Do();
                    break;
                case "Move":
                    new MoveAction(act).Do();
                    break;
                case "Attack":
                    new AttackAction(act).Do();
                    break;
            }
        }

        // After the last action, waits for unpause and one more step before reporting the stored
        // winner and win type.
        while(pause)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1 / Mathf.Abs(playSpeed) + 0.01f);
        EndEvent.Invoke(winner,winType);
    }

    public void Pause()
    {
        pause = true;
    }

    /// <summary>
    /// Kept both for the next export and for EndEvent at the end of a replay.
    /// </summary>
    public void RecordWinner(DarkChessColor color,string winType)
    {
        winner = color;
        this.winType = winType;
    }
}
