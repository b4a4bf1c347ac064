/*
 * Serializable named flag; the constructor leaves enabled at its default, false.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ActiveLog
{
    public ActiveLog(string s) { name = s; }
    public string name;
    public bool enabled;
}
