/*
 * On each enable, writes GameServer.Achieve's value for the achieve key into the attached UILabel,
 * or "0" when that value is null.
 */
using UnityEngine;
using ZallaDexLogin;
public class AchieveLabel : MonoBehaviour {
    public string achieve;
    UILabel label;
    void Awake() {
        label = GetComponent<UILabel>();
    }
    void OnEnable() {
        if (GameServer.Achieve[achieve] == null) {
            label.text = "0";
        }else{
            label.text = GameServer.Achieve[achieve];
        }
    }
}
