/*
 * Music, sound and shake toggles held only in static memory.
 */
using UnityEngine;

public static class GameConfigUtils
{
    public static bool bOpenMusic;
    public static bool bOpenSound;
    public static bool bOpenShake;
}
