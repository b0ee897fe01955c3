using UnityEngine;

/// <summary>
/// Allows you to enable or disable an object after clicking on it.
/// </summary>
[AddComponentMenu("Button Multi-Activate")]
public class MultiActivate : MonoBehaviour
{
    // object that will be enabled or disabled
    public GameObject[] ActiveTarget;
    public GameObject[] InactiveTarget;

    // The action to take when the object should become active.
    void OnPress ()
    {
        // Targets are enabled first and then disabled, so an object in both lists ends up
        // inactive.
        for (int i = 0; i < ActiveTarget.Length; i++)
        {
            // Null entries in the target lists are skipped.
            if (ActiveTarget[i] != null)
            {
                ActiveTarget[i].SetActive(true);
            }
        }
        for (int i = 0; i < InactiveTarget.Length; i++)
        {
            if (InactiveTarget[i] != null)
            {
                InactiveTarget[i].SetActive(false);
            }
        }
    }
}
