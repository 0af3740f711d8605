/*
 * Serializable payload of one game event; type picks drop, item drop, reset or burst, and the
 * other fields carry its numbers.
 */
using System;

[Serializable]
public class GameMessageModel : BaseModel
{
    public string txt;
    public float time;
    public int seq;
    public int score;
    public int dropidx;
    public int dropball;
    public int hitball;
    public float droprot;
    public int[] balls;
    public float rot;
    public int block;

    public ActionType type;
    public bool burst;

    public enum ActionType
    {
        DROP,
        DROP_ITEM,
        RESET,
        BURST,
    }
}
