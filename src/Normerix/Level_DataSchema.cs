/*
 * Serializable shapes that JsonUtility fills from level files: LevelsInfo holds per-level
 * metadata, and LevelDefinition holds one level's player setup, music name and obstacles.
 * Two-element arrays hold [min, max] ranges. Helper methods turn music and difficulty names into
 * enums, falling back to a default for unknown names, and turn color strings into Color values.
 */
using System;
using UnityEngine;

namespace Normerix {
    [Serializable]
    public class Indicator {
        public float delay;
        public float[] lifespan = new float[2];
        public float[] blinkSpeed = new float[2];
    }

    [Serializable]
    public class Scale {
        /// <summary>
        /// Width defaults to a fixed 1-to-1 range, while height starts empty.
        /// </summary>
        public float[] width = new float[] { 1.0f, 1.0f };
        public float[] height = new float[] { };
    }

    [Serializable]
    public class Reappearance {
        public int[] count = new int[2];
        public float[] delay = new float[2];
    }

    [Serializable]
    public class Projectile {
        public Scale scale = new Scale();
        public float[] shootingInterval = new float[2];
        public float[] velocity = new float[2];
    }

    [Serializable]
    public class Player {
        public float[] speed;
        public float[] scale;
        public Jump jump;
    }

    /// <summary>
    /// One obstacle of a level file. Ranges are [min, max] pairs that LevelBuilder rolls between;
    /// position is in degrees ahead of the player.
    /// </summary>
    [Serializable]
    public class GameElement {
        public string item;
        public float[] position = new float[2];
        public Scale scale = new Scale();
        public float[] movementSpeed = new float[2];
        public float[] lifespan = new float[2];
        public Indicator indicator = new Indicator();
        public Reappearance reappearance = new Reappearance();
        public Jump jump = new Jump();
        public Projectile projectile = new Projectile();
    }

    [Serializable]
    public class GameElements {
        public GameElement[] elements;
    }

    [Serializable]
    public class LevelDefinition {
        public Player player;
        public string music = "standard";
        public GameElement[] gameElements;

        /// <summary>
        /// Matching is exact and case-sensitive: "slow" gives Slow, but "Slow" or any other name
        /// gives Standard.
        /// </summary>
        public Music GetMusic() {
            if (music == "slow") {
                return Music.Slow;
            } else if (music == "fast") {
                return Music.Fast;
            } else {
                return Music.Standard;
            }
        }
    }

    [Serializable]
    public class LevelInfo {
        public string narrative;
        public string difficulty = string.Empty;
        public float radius;
        public string[] shapeColor;
        public string shapeShadowColor;

        /// <summary>
        /// Only the exact string "difficult" selects Difficult; the empty default reads as Normal.
        /// </summary>
        public Difficulty GetDifficulty() {
            if (difficulty == "difficult") {
                return Difficulty.Difficult;
            } else {
                return Difficulty.Normal;
            }
        }

        /// <summary>
        /// The controller reads indices 0 and 1, so each level in level_info needs at least two
        /// shape colors.
        /// </summary>
        public Color GetShapeColor(int index) {
            return ColorFromString(shapeColor[index]);            
        }

        public Color GetShadowColor() {
            return ColorFromString(shapeShadowColor);            
        }

        /// <summary>
        /// Accepts HTML color strings; for example, "#FF8000" gives (1, 0.502, 0).
        /// </summary>
        private Color ColorFromString(string colorString) {
            Color color = new Color();
            ColorUtility.TryParseHtmlString(colorString, out color);
            return color;
        }
    }

    [Serializable]
    public class LevelsInfo {
        public LevelInfo[] levels;
    }
}
