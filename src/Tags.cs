/*
 * Tag strings shared by scripts, so each tag name is spelled once.
 */
using UnityEngine;

public class Tags
{
    public static string Player = "Player";
    public static string Ground = "Ground";
    public static string AI = "AI";
    public static string Ball = "Ball";
    public static string Block = "Block";
}
