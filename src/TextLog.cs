/*
 * Keeps a rolling log of the last MaxText text entries, both as an ordered list and as a
 * dictionary keyed by a rising counter. AddText drops the oldest entry from each and appends the
 * new one, so both stay at a fixed size. Only the dictionary is saved, and on load the list is
 * rebuilt from it in key order while the counter resumes after the highest key.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TextLog : MonoBehaviour, IDataPersistence
{
    [SerializeField] private int MaxText = 10;
    [SerializeField] private List<string> PreviousText = new List<string>();
    [SerializeField] private SerializableDictionary<int, string> NameLog = new SerializableDictionary<int, string>();
    private int counter;
    public static TextLog Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("More than one TextLog in the scene.");
        }
        Instance = this;
    }

    private void Start()
    {
        // Seeds keys 0 to MaxText-1 with empty strings, so with MaxText 10 the counter then starts
        // at 10.
        for (int i = 0; i < MaxText; i++)
        {
            PreviousText.Add("");
            NameLog.Add(i, "");
        }
        counter = MaxText;
    }

    public void AddText(string nameText)
    {
        if (NameLog.Count > 0)
        {
            // Removing the smallest key drops the oldest entry: with keys 0 to 9, the first call
            // removes 0 and adds 10.
            NameLog.Remove(NameLog.Keys.Min());
        }
        NameLog.Add(counter, nameText);
        counter++;

        // RemoveAt(0) needs at least one entry, which the seeding in Start provides and a loaded
        // empty log does not.
        if (PreviousText.Count > 0)
        {
            Debug.Log("Removing text: " + PreviousText[0]);
            PreviousText.RemoveAt(0);
        }
        PreviousText.Add(nameText);
        Debug.Log("Adding text: " + nameText);
    }

    public List<string> GetText()
    {
        return PreviousText;
    }

    public void LoadData(GameData data)
    {
        // In key order: after removals a dictionary's own order is not the order of its keys.
        this.PreviousText = new List<string>(data.NameLog.OrderBy(entry => entry.Key).Select(entry => entry.Value));
        this.NameLog = data.NameLog;
        if (NameLog.Count > 0)
        {
            counter = NameLog.Keys.Max() + 1;
        }
        else
        {
            counter = 0;
        }
    }

    public void SaveData(ref GameData data)
    {
        data.NameLog = this.NameLog;
    }
}
