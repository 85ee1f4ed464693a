/*
 * Checks saving and loading: the JSON the pause menu writes, loading a saved level from the title,
 * starting over when the save is missing or unreadable, a full FileDataHandler round trip,
 * dictionary decoding errors, the Inventory, TextLog numbering and the transcript. There is no
 * constructor, so each test begins at the title unless it calls Load. Files go under the test's
 * own DataPath, which Play hands to the program and deletes afterwards, so no test sees another's
 * save. Some tests call FileDataHandler and the singletons directly rather than through commands.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The save file, the inventory, the text log and the transcript.
    /// </summary>
    public class SaveTests : Play
    {
        private string SaveFile => Path.Combine(DataPath, "save.json");

        [Fact]
        public void PauseMenuSaveWritesTheScenesStateAsJson()
        {
            Load("Overworld");
            Run("call GamePauseManager GamePauseManager SaveGame");

            string json = File.ReadAllText(SaveFile);
            // The space after each colon means the file is written pretty-printed. TimeProgression
            // defaults to "N/A".
            Assert.Contains("\"LevelName\": \"Overworld\"", json);
            Assert.Contains("\"TimeProgression\": \"N/A\"", json);
            Assert.Contains("\"Key\"", json);
        }

        [Fact]
        public void LoadButtonFadesThenLoadsTheSavedLevel()
        {
            // The save is written directly. The fade keeps the title up at 0.5 s and loads Pano by
            // 1.1 s.
            var saved = new GameData { LevelName = "Pano" };
            saved.PreviousText.Add(0, "Mira: Hello");
            new FileDataHandler(DataPath, "save.json").Save(saved);

            Run("call SceneEvents SceneEvents FadeInImageAndLoadGame", "wait 0.5");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Run("wait 0.6");

            Assert.Equal("Pano", SceneManager.GetActiveScene().name);
            Assert.Contains("Loading data for GameState", Log);
            Assert.Equal("Pano", GameState.Instance.GetLevel());
            // Saving again still contains the loaded PreviousText line, so loaded data carries
            // into the next save.
            Run("call GamePauseManager GamePauseManager SaveGame");
            Assert.Contains("Mira: Hello", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void LoadWithoutASaveStartsANewGameInTheOverworld()
        {
            // With no file, loading logs the new-game message and opens Overworld.
            Run("call DataPersistenceManager DataPersistenceManager LoadGame", "wait 0.04");

            Assert.Contains("No save data found. Starting a new game.", Log);
            Assert.Equal("Overworld", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void UnreadableSaveLogsAnErrorAndStartsANewGame()
        {
            // Play only builds the path, so the folder must exist before a file is written into
            // it.
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(SaveFile, "{ not json");

            Run("call DataPersistenceManager DataPersistenceManager LoadGame", "wait 0.04");

            Assert.Contains("Error: Error occurred when trying to load data from file", Log);
            Assert.Equal("Overworld", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SaveFileKeepsEveryField()
        {
            // Every field is given a non-default value. The nested folder does not exist yet, so
            // Save must create it for Load to succeed.
            var data = new GameData { LevelName = "Interior", LevelSpecificState = 3, PlayerPosition = new Vector3(1.5f, -2f, 7f), TimeProgression = "Day2Night" };
            data.Inventory.Add("Key", true);
            data.Inventory.Add("Photo", false);
            data.PreviousText.Add(4, "Mira: Hello");
            data.PreviousText.Add(9, "Guard: Halt");
            data.NameLog.Add(3, "Halt");
            var handler = new FileDataHandler(Path.Combine(DataPath, "nested"), "round.json");

            handler.Save(data);
            GameData back = handler.Load();

            Assert.Equal(("Interior", 3, "Day2Night"), (back.LevelName, back.LevelSpecificState, back.TimeProgression));
            Assert.Equal(new Vector3(1.5f, -2f, 7f), back.PlayerPosition);
            // Dictionaries are compared in key order, so their enumeration order does not matter.
            Assert.Equal(data.Inventory.OrderBy(kv => kv.Key), back.Inventory.OrderBy(kv => kv.Key));
            Assert.Equal(data.PreviousText.OrderBy(kv => kv.Key), back.PreviousText.OrderBy(kv => kv.Key));
            Assert.Equal(data.NameLog, back.NameLog);
            // A missing file loads as null.
            Assert.Null(new FileDataHandler(DataPath, "none.json").Load());
        }

        [Fact]
        public void MismatchedDictionaryListsGiveAnEmptyDictionaryAndAnError()
        {
            // Replace matches the compact JSON of an empty GameData, hence prettyPrint false. It
            // gives PreviousText two keys but one value.
            string json = JsonUtility.ToJson(new GameData(), false).Replace("\"PreviousText\":{\"keys\":[],\"values\":[]}", "\"PreviousText\":{\"keys\":[1,2],\"values\":[\"a\"]}");
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(SaveFile, json);

            GameData back = new FileDataHandler(DataPath, "save.json").Load();

            Assert.Empty(back.PreviousText);
            Assert.Contains("Error: Error deserializing dictionary. Keys and values count do not match.", Log);
        }

        [Fact]
        public void InventoryFlagsItsItemsWarnsOnUnknownNamesAndComesBackOnLoad()
        {
            Load("Overworld");
            Inventory inventory = Inventory.Instance;

            inventory.AddItem("Key");
            inventory.RemoveItem("Photo");
            Assert.True(inventory.HasItem("Key"));
            Assert.False(inventory.HasItem("Photo"));
            Assert.Equal("Key", inventory.GetItem("Key").name);
            // Lamp is passed to AddItem, HasItem and GetItem, and the test expects exactly three
            // warning lines for it.
            inventory.AddItem("Lamp");
            Assert.False(inventory.HasItem("Lamp"));
            Assert.Null(inventory.GetItem("Lamp"));
            Assert.Equal(3, Log.Split('\n').Count(l => l.StartsWith("Warning: Item not found in inventory: Lamp")));

            // The save holds Key, so loading after the removal brings it back.
            DataPersistenceManager.Instance.SaveGame();
            inventory.RemoveItem("Key");
            Run("call DataPersistenceManager DataPersistenceManager LoadGame", "wait 0.04");
            Assert.True(Inventory.Instance.HasItem("Key"));
        }

        [Fact]
        public void TextLogKeepsTheLastLinesAndNumbersOnAfterLoad()
        {
            Load("Overworld");
            TextLog log = TextLog.Instance;
            for (int i = 0; i < 12; i++)
            {
                log.AddText("line " + i);
            }
            Assert.Equal(10, log.GetText().Count);
            Assert.Equal("line 2", log.GetText()[0]);
            Assert.Equal("line 11", log.GetText()[9]);
            GameData round = new GameData();
            log.SaveData(ref round);
            log.LoadData(round);
            Assert.Equal("line 2", log.GetText()[0]);

            // After loading keys 5 and 14, the new line gets key 15. The saved keys are then 14
            // and 15, without 5.
            var saved = new GameData();
            saved.NameLog.Add(5, "five");
            saved.NameLog.Add(14, "fourteen");
            log.LoadData(saved);
            log.AddText("next");
            GameData data = new GameData();
            log.SaveData(ref data);

            Assert.Equal(new[] { 14, 15 }, data.NameLog.Keys.OrderBy(k => k).ToArray());
            Assert.Equal("next", data.NameLog[15]);

            // Loading an empty GameData clears the log, so the next line stands alone.
            log.LoadData(new GameData());
            log.AddText("alone");
            Assert.Equal(new[] { "alone" }, log.GetText());
        }

        [Fact]
        public void TranscriptTakesEachShownLineWithItsSpeakerAndKeepsTheLast30()
        {
            Load("Overworld");
            Run("enter Mira", "Interact", "wait 1", "exit Mira");
            Assert.Contains("Mira: Hey, detective. Over here.", DataPersistenceManager.Instance.GetLast30Lines());

            DataPersistenceManager manager = DataPersistenceManager.Instance;
            // Twenty entries of two lines each make 40 lines. Dropping the first 10 leaves "first
            // 5" through "second 19". The exact count of 30 after the split means the result has
            // no trailing separator.
            for (int i = 0; i < 20; i++)
            {
                manager.AddTextToTranscript("first " + i + "\n\nsecond " + i + "\n\n");
            }
            string[] lines = manager.GetLast30Lines().Split("\n\n");

            Assert.Equal(30, lines.Length);
            Assert.Equal("first 5", lines[0]);
            Assert.Equal("second 19", lines[29]);
        }

        [Fact]
        public void MenuShowsTheTranscriptAndASaveKeepsIt()
        {
            Load("Overworld");
            // Plays Mira's whole conversation, then opens the menu so its transcript text is
            // filled.
            Run("enter Mira", "Interact", "wait 2", "Interact", "wait 2", "call Player TextboxSlide2D MakeChoice 0", "wait 2", "Interact", "wait 2", "Interact", "wait 0.5", "Menu", "wait 0.3");

            Assert.Contains("Mira: They say you see what others miss.", Text("TranscriptText"));
            // The menu is closed, the game is saved from the pause panel, and the menu is
            // reopened. The line must survive in both the menu and the file.
            Run("Menu", "wait 0.3", "Escape", "call GamePauseManager GamePauseManager SaveGame", "Escape", "Menu", "wait 0.3");
            Assert.Contains("Mira: They say you see what others miss.", Text("TranscriptText"));
            Assert.Contains("Mira: They say you see what others miss.", File.ReadAllText(SaveFile));
        }
    }
}
