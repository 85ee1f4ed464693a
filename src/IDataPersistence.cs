/// <summary>
/// Implemented by every object whose state goes into the save file; DataPersistenceManager hands
/// each one the GameData on load and collects from it on save.
/// </summary>
public interface IDataPersistence
{
    void LoadData(GameData data);

    void SaveData(ref GameData data);
}
