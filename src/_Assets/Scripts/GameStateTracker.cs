/*
 * Keeps a rolling record of the current game's recent moves and writes it to a binary file in the
 * app's persistent data folder after every move. The record is loaded once in Start. A binder
 * limits which types the file may recreate during loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
public class GameStateTracker : MonoBehaviour
{

    public static GameStateTracker instance { get; private set; }

    

    public GameInfo info = new GameInfo();

    private void Awake() {

        instance = this;

    }

    void Start()
    {
        loadFile();
    }
    public string getLastState() {
        // Needs at least one recorded move; on an empty list the index is -1 and the call throws.
        return info.moves[info.moves.Count - 1].finalBoardState;
    }
    public int getLastPlayer() {
        return info.moves[info.moves.Count - 1].player;
    }
    public void StartNewGame() {
        info.offline = true;
        info.gameLayout = GlobalVariables.customGameLayout;
        info.moves.Clear();
    }
    public void addMoves(int player,int rolled,string finalBoardState) {
        info.moves.Add(new LudoMoves(player, rolled,finalBoardState));
        // When the eleventh move arrives, the oldest five are dropped and six remain, so the list
        // holds at most ten after this call.
        if (info.moves.Count > 10)
        {
            info.moves.RemoveRange(0, 5);
        }
        saveFile();
    }
    public void saveFile() {
        // The global count of ones is copied in just before writing so the save carries it.
        info.totalOnes= GlobalVariables.currentPlayerTotalOnes;
        FileStream file = File.OpenWrite(Application.persistentDataPath+"/saved.data");
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        binaryFormatter.Serialize(file, info);
        file.Close();
    }
   
    public void loadFile() {
        string path = Application.persistentDataPath + "/saved.data";
        // With no file, info keeps its fresh, empty GameInfo.
        if (File.Exists(path)) {
            using (FileStream file = File.OpenRead(path)) {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new SaveDataBinder();
                info = (GameInfo)binaryFormatter.Deserialize(file);
            }
        }
        
    }

    class SaveDataBinder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type)) {
                throw new SerializationException("Unexpected type in saved game: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Accepts primitives, enums, strings and types from GameInfo's own assembly, plus arrays
        /// or Lists of these, checked recursively. Adding a field of any other type to GameInfo,
        /// such as a Dictionary, makes every load throw.
        /// </summary>
        static bool IsAllowed(Type type) {
            if (type.IsArray) {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                return IsAllowed(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Assembly == typeof(GameInfo).Assembly;
        }
    }

}
