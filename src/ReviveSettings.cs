/*
 * Serializable default option id plus an array of ReviveOption entries.
 */
using System;
using UnityEngine;
 
[Serializable]
public struct ReviveSettings
{
    public string defaultOption;
    public ReviveOption[] options;
}
