/*
 * Holds the state that the save system writes and reads, with the values a new game starts from:
 * level "Overworld", state 0, the origin, "Day1Morning" and empty dictionaries. The
 * SerializableDictionary fields keep their contents through Unity serialization.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    public string LevelName;
    public int LevelSpecificState;
    public Vector3 PlayerPosition;
    public string TimeProgression;
    public SerializableDictionary<string, bool> Inventory;
    public SerializableDictionary<int, string> PreviousText;
    public SerializableDictionary<int, string> NameLog;

    public GameData()
    {
        LevelName = "Overworld";
        LevelSpecificState = 0;
        PlayerPosition = new Vector3(0,0,0);
        TimeProgression = "Day1Morning";
        Inventory = new SerializableDictionary<string, bool>();
        PreviousText = new SerializableDictionary<int,string>();
        NameLog = new SerializableDictionary<int,string>();
    }
}
