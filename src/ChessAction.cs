/*
 * Holds an action's name, set once by the constructor and exposed read-only.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[Serializable]
public class ChessAction
{
    protected string _name;

    public ChessAction(string name) {
        _name = name;
    }

    public string name
    {
        get { return _name; }
    }
}
