/*
 * Sets the child label to the Black surrender text for Black and the Red one otherwise.
 */
using UnityEngine;

public class SurrenderButtonScript : ButtonScript {
	public void SetText(DarkChessColor color, string playerType){
		if (color == DarkChessColor.Black) {
			NguiUtil.SetText (GetComponentInChildren<UILabel> (), "黑方認輸");
		} else {
			NguiUtil.SetText (GetComponentInChildren<UILabel> (), "紅方認輸");
		}
	}
}
