/*
 * Disables and greys out its button while the saved coin balance is below a required amount. In
 * single-player mode with autoSetCondition set, OnEnable first derives that amount from the
 * difficulty.
 */
using UnityEngine;
using SystemSettings;
[RequireComponent(typeof(ButtonScript))]
public class ConditionButton : MonoBehaviour {
    public int coinCondition;
    public bool autoSetCondition;
    void OnEnable() {
        if (autoSetCondition && SceneTemp.mode == SceneTemp.PlayerMode.Single)
        {
            // Difficulty 1, 3 and 5 require 20, 50 and 100 coins. Any other difficulty requires 0,
            // so the button stays enabled.
            switch (SceneTemp.difficulty)
            {
                case 1:
                    coinCondition = 20;
                    break;
                case 3:
                    coinCondition = 50;
                    break;
                case 5:
                    coinCondition = 100;
                    break;
                default:
                    coinCondition = 0;
                    break;
            }
        }
        RecheckCondition();
    }
    
	public void RecheckCondition(){
		if(MjSave.instance.coin < coinCondition)
		{
			GetComponent<ButtonScript>().clickable = false;
			NguiUtil.SetColor(GetComponent<UIWidget>(),new Color(0.8f,0.8f,0.8f,0.8f));
		}
		else{
			GetComponent<ButtonScript>().clickable = true;
			NguiUtil.SetColor(GetComponent<UIWidget>(), Color.white);
		}
	}
}
