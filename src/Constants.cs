/*
 * Holds shared numbers. lvlToreach gates the level-reached analytics in Bird.WinLevel.
 */
using UnityEngine;

public static class Constants {

    public static int lvlToreach = 5;
    public static int InterstitialToReach = 3;
}
