using UnityEngine;

public class RemainTroopsCount : MonoBehaviour
{

    [SerializeField] UISprite[] sprites;

    /// <summary>
    /// Dims the icons from index count upward; the icons below count are not changed here.
    /// </summary>
    public void SetCount (int count )
    {
        //大於count的都應該是透明的
        for (int i = sprites.Length-1; i >= count; i--)
        {
            sprites[i].color = new Color(0.5f,0.5f,0.5f,0.5f);
        }
    }
}
