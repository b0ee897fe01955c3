/*
 * Shows one player's nickname and head sprite; the sprite name comes from the equipped PlayerHead
 * item's name at Start and again on each UpdatePlayer call.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour
{

    public int number;
    public UILabel PlayerNickLabel;
    public UISprite PlayerHead;

	// Use this for initialization
	void Start ()
    {
        PlayerHead.spriteName = ChessItem.PlayerEquipment.GetEquipInfo(ChessItem.Equipment.EquipType.PlayerHead).itemName;
    }

    public void UpdatePlayer()
    {
        // Multi and every other mode take the same steps: nickname from the saved player name,
        // head sprite from the equipped item.
        if (SceneTemp.mode == SceneTemp.PlayerMode.Multi)
        {
			NguiUtil.SetText(PlayerNickLabel,MjSave.instance.playerName);
            PlayerHead.spriteName = ChessItem.PlayerEquipment.GetEquipInfo(ChessItem.Equipment.EquipType.PlayerHead).itemName;
        }
        else
        {
			NguiUtil.SetText(PlayerNickLabel, MjSave.instance.playerName);
            PlayerHead.spriteName = ChessItem.PlayerEquipment.GetEquipInfo(ChessItem.Equipment.EquipType.PlayerHead).itemName;
        }
    }
}
