using UnityEngine;

public class RemainTroopsCount : MonoBehaviour
{

    [SerializeField] UISprite[] sprites;

    /// <summary>
    /// Dims the icons from index count upward and shows the icons below count in full.
    /// </summary>
    public void SetCount (int count )
    {
        //大於count的都應該是透明的
        for (int i = sprites.Length-1; i >= 0; i--)
        {
            sprites[i].color = i >= count ? new Color(0.5f,0.5f,0.5f,0.5f) : Color.white;
        }
    }
}
