using UnityEngine;

/// <summary>
/// Holds a set of windows that its owner shows and hides by index.
/// </summary>
public class WindowManager : MonoBehaviour
{
    public GameObject[] Children;
}
