/*
 * Tracks which scene items the player holds as a name-to-flag dictionary keyed by the names of the
 * GameObjects in Items. Start registers each listed item as not held, AddItem and RemoveItem flip
 * a known name's flag, and HasItem reads it. The dictionary is swapped with GameData on load and
 * save, and GetItem finds the GameObject itself by name.
 */
using UnityEngine;

public class Inventory : MonoBehaviour, IDataPersistence
{
    [SerializeField] private GameObject[] Items;
    [SerializeField] private SerializableDictionary<string, bool> ItemList = new SerializableDictionary<string, bool>();

    public static Inventory Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("More than one Inventory in the scene.");
        }
        Instance = this;
    }

    private void Start()
    {
        foreach (GameObject Item in Items)
        {
            // Names already present, such as those from a loaded save, keep their flag, and
            // duplicate object names add only one entry.
            if (!ItemList.ContainsKey(Item.name))
            {
                ItemList.Add(Item.name, false);
            }
        }

    }

    public void AddItem(string itemName)
    {
        // Unknown names are logged and ignored rather than added, so only names registered in
        // Start or loaded from a save can be tracked.
        if (ItemList.ContainsKey(itemName))
        {
            ItemList[itemName] = true;
            Debug.Log(itemName + " added to inventory.");
        }
        else
        {
            Debug.LogWarning("Item not found in inventory: " + itemName);
        }
    }

    public void RemoveItem(string itemName)
    {
        if (ItemList.ContainsKey(itemName))
        {
            ItemList[itemName] = false;
            Debug.Log(itemName + " removed from inventory.");
        }
        else
        {
            Debug.LogWarning("Item not found in inventory: " + itemName);
        }
    }

    public bool HasItem(string itemName)
    {
        if (ItemList.ContainsKey(itemName))
        {
            return ItemList[itemName];
        }
        else
        {
            Debug.LogWarning("Item not found in inventory: " + itemName);
            return false;
        }
    }

    public GameObject GetItem(string itemName)
    {
        // Returns the first object whose name matches, or null after a warning if none does.
        foreach (GameObject Item in Items)
        {
            if (Item.name == itemName)
            {
                return Item;
            }
        }
        Debug.LogWarning("Item not found in inventory: " + itemName);
        return null;
    }

    public void LoadData(GameData data)
    {
        this.ItemList = data.Inventory;
    }

    public void SaveData(ref GameData data)
    {        
        data.Inventory = this.ItemList;
    }



}
