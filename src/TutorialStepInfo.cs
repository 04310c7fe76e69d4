/*
 * Holds a tutorial step's numeric id, its name and a score.
 */
using UnityEngine;
using UnityEngine.UI;

public struct TutorialStepInfo
{
    public int stepId;
    public string stepName;
    public int score;
}
