using UnityEngine;

public class MissionRecorder : MonoBehaviour
{
    DarkChessJudgement judgement;

    public MissionRecorder()
    {

    }


    /// <summary>
    /// The action is rebuilt from the given select and target grids, so the mission checks see
    /// those grids rather than the ones stored in the original action. Missions are built only in
    /// Battle mode, so only then are they checked.
    /// </summary>
    public void MissionCheck(DarkChessAction action, DarkChessGrid select, DarkChessGrid target)
    {
        if (SceneTemp.mode == SceneTemp.PlayerMode.Single)
            MissionList.instance.CheckAllMissions(new DarkChessAction(action.name, select, target));
    }


    /// <summary>
    /// Missions are reported only in Battle mode; winner and winType are not used here.
    /// </summary>
    public void ReportMissions(DarkChessColor winner, string winType)
    {
        Debug.Log("Report missions");
        if (SceneTemp.mode == SceneTemp.PlayerMode.Single)
        {
            MissionList.instance.ReportBattle();
        }
    }
}
