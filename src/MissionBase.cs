/*
 * Serializable data record for one mission: its type, targets, counters and progress flags. It has
 * no behaviour beyond an empty constructor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MissionBase
{
    public string Name;
    public Translator Translate;
    public MissionType Mission;
    public MissionDoType DoType;
    public Transform GoHere;
    /// <summary>
    /// Public but hidden from the inspector, so Unity still serializes it without showing it for
    /// editing.
    /// </summary>
    [HideInInspector]
    public Vector3 goHerePosition;
    public float Distance;
    public float Wait;
    public int Kill;
    [HideInInspector]
    public int Killed;
    public GameObject DestroyThe;
    public bool Ended;
    public GameObject SendHere;
    public bool NeedSend;
    public bool Sended;
    public bool NeedResendOnLoad = false;
    public bool WasLoaded = false;


    public MissionBase()
    {
    }
}
