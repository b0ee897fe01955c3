/*
 * A MonoBehaviour with only an empty constructor and no behaviour.
 */
using UnityEngine;

public class ChessGameManager : MonoBehaviour {
    public ChessGameManager() {
    }
}
