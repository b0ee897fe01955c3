/*
 * Holds one slot's ID, team, face and selection sprites, and caches its spawn position in Start
 * for board-click matching.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("ChessObject")]
public class ChessObject : MonoBehaviour
{
    public SpriteRenderer Face;    
    public SpriteRenderer Selecter;
    public int ID;
    public float Xpos;
    public float Ypos;
    public string Team;

	void Start () 
    {
        Xpos = gameObject.transform.position.x;
        Ypos = gameObject.transform.position.y;
	}
}
