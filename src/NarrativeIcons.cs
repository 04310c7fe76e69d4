/*
 * Asset listing the sprites for narrative icons, indexed by NarrativeIcon value.
 */
using UnityEngine;

[CreateAssetMenu]
public class NarrativeIcons : ScriptableObject
{
    public Sprite[] Sprites;
}
