/*
 * Checks that a move saved by one GameStateTracker is read back by a second one, and that loadFile
 * throws SerializationException for a binary file holding another type.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SavedGameTests
{
    [Fact]
    public void MovesAreSavedAndLoadedBackAndForeignTypesAreRefused()
    {
        Fresh.Engine();
        var first = new GameObject("first").AddComponent<GameStateTracker>();
        EngineLoop.Step();
        first.addMoves(2, 6, "0,-1,-1,-1");
        var second = new GameObject("second").AddComponent<GameStateTracker>();
        EngineLoop.Step();
        // The second tracker never saw addMoves, so these values can only come from the stored
        // data.
        Assert.Equal("0,-1,-1,-1", second.getLastState());
        Assert.Equal(2, second.getLastPlayer());

        string path = Application.persistentDataPath + "/saved.data";
        File.Delete(path);
        // A serialized Version stands where the saved game should be.
        using (FileStream f = File.Create(path)) new BinaryFormatter().Serialize(f, new Version(1, 2));
        Assert.Throws<SerializationException>(() => second.loadFile());
    }
}
