/*
 * A static flag that survives scene loads, read and set by GameManager.
 */
using UnityEngine;

public class GameSetting
{
    public static bool isVideo = false;    ///防止因为视频跳转而直接发送失败
}
