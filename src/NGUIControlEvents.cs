/*
 * Forwards clicks on this object, through NGUI's UIEventListener, to an Inspector-assigned
 * UnityEvent that receives the clicked GameObject.
 */
using UnityEngine;
using System;

[Serializable]
public class NGUIClickEvent : UnityEngine.Events.UnityEvent<GameObject>
{
}

public class NGUIControlEvents : MonoBehaviour
{

    [SerializeField]
    private NGUIClickEvent OnClickEvent;

    // Use this for initialization
    void Start()
    {

        UIEventListener.Get(gameObject).onClick += OnClickEvent.Invoke;


    }
}
