/*
 * Routes player info to the red or black PlayerState panel; the first Set overload also passes the
 * displayed name to the game recorder.
 */
using UnityEngine;

public class PlayersState : MonoBehaviour
{
    public DarkChessJudgement judgement;
    public PlayerState redPlayerState;
    public PlayerState blackPlayerState;
    public DarkChessGameRecorder recorder;

    /// <summary>
    /// 設置玩家資訊
    /// </summary>
    public void Set(DarkChessColor color, DarkChessPlayer player, int number)
    {
        // Red is the default, so Neutral or any other color also lands on the red panel.
        PlayerState playerState = redPlayerState;
        if (color == DarkChessColor.Black)
        {
            playerState = blackPlayerState;
        }else if (color == DarkChessColor.Red)
        {
            playerState = redPlayerState;
        }

        // Exact type match, so only AIPlayer4 itself counts. UpdatePlayer still sets the saved
        // player's head sprite, and the nickname is then replaced by a level name (difficulty 3
        // and 5 each map to their own level, anything else to the default) followed by "AIPlayer".
        if (player.GetType() == typeof(AIPlayer4))
        {
            playerState.UpdatePlayer();

            string level = string.Empty;
            switch (SceneTemp.difficulty)
            {
                case 3:
                    level = "中級";
                    break;
                case 5:
                    level = "高級";
                    break;
                default:
                    level = "初級";
                    break;
            }
            NguiUtil.SetText(playerState.PlayerNickLabel, level + "AIPlayer");
            recorder.SetPlayers(color, level + "AIPlayer");
        }
        else
        {
            playerState.UpdatePlayer();

            if (SceneTemp.mode == SceneTemp.PlayerMode.Multi)
            {
                // In Multi the number is appended in parentheses, so "Name" with number 2 becomes
                // "Name(2)", and the recorder gets that text.
                NguiUtil.SetText(playerState.PlayerNickLabel, playerState.PlayerNickLabel.text + "("+ number + ")");
                recorder.SetPlayers(color, playerState.PlayerNickLabel.text);

            }
            else
            {
                recorder.SetPlayers(color, playerState.PlayerNickLabel.text);
            }

        }
    }

    /// <summary>
    /// Unlike the first overload, this one sets only the label and records nothing.
    /// </summary>
    public void Set(DarkChessColor color, string player)
    {
        PlayerState playerState = redPlayerState;
        if (color == DarkChessColor.Black)
        {
            playerState = blackPlayerState;
        }
        else if (color == DarkChessColor.Red)
        {
            playerState = redPlayerState;
        }
        NguiUtil.SetText(playerState.PlayerNickLabel, player);
    }
}
