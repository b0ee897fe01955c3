/*
 * Base for item lists that ItemBlock asks to redraw by category.
 */
using UnityEngine;
using ChessItem;

public class ItemManager : MonoBehaviour {
	public virtual void Refresh(string filter){}
}
