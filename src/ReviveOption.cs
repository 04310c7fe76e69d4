/*
 * Serializable pair of an option id and its minimumScoreForRevive value.
 */
using System;
using UnityEngine;

[Serializable]
public struct ReviveOption
{
    public string optionId;
    public float minimumScoreForRevive;
}
