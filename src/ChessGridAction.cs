/*
 * Base component whose virtual Select and Move take a manager and do nothing.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;


public class ChessGridAction : MonoBehaviour
{
    public virtual void Select(System.Object manager)
    {

    }

    public virtual void Move(System.Object manager)
    {
    }
}
