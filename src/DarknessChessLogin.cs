/*
 * Holds the login form's two labels and its success and failure objects.
 */
using UnityEngine;

public class DarknessChessLogin : MonoBehaviour
{
    public UILabel UID;
    public UILabel InheritCode;
    public GameObject[] Success;
    public GameObject Fail;
}
