using UnityEngine;

/// <summary>
/// MonoBehaviour that shows and hides its own object.
/// </summary>
public class MBehaviour : MonoBehaviour
{
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
