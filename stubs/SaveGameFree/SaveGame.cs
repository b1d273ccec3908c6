// Stands in for Bayat Games' Save Game Free: SaveGame.Save/Load of one object per file under Application.persistentDataPath.
using System;
using System.IO;
using System.Text;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public enum SaveGamePath
    {
        PersistentDataPath
    }

    public static class SaveGame
    {
        public static string EncodePassword = "SaveGameFree";
        public static ISaveGameSerializer Serializer = new SaveGameJsonSerializer();
        public static ISaveGameEncoder Encoder = new SaveGameSimpleEncoder();
        public static Encoding DefaultEncoding = Encoding.UTF8;

        public static void Save<T>(string identifier, T obj, bool encode, string password, ISaveGameSerializer serializer, ISaveGameEncoder encoder, Encoding encoding, SaveGamePath savePath)
        {
            // The savePath argument is ignored and the file always goes under
            // Application.persistentDataPath, while in Save Game Free that argument picks the base
            // folder.
            string path = FilePath(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var stream = new MemoryStream();
            serializer.Serialize(obj, stream, encoding);
            if (encode)
                File.WriteAllText(path, encoder.Encode(Convert.ToBase64String(stream.ToArray()), password), encoding);
            else
                File.WriteAllBytes(path, stream.ToArray());
        }

        // The saved object, or defaultValue when the file is missing or unreadable.
        public static T Load<T>(string identifier, T defaultValue, bool encode, string password, ISaveGameSerializer serializer, ISaveGameEncoder encoder, Encoding encoding, SaveGamePath savePath)
        {
            string path = FilePath(identifier);
            if (!File.Exists(path))
                return defaultValue;
            try
            {
                byte[] data = encode
                    ? Convert.FromBase64String(encoder.Decode(File.ReadAllText(path, encoding), password))
                    : File.ReadAllBytes(path);
                T obj = serializer.Deserialize<T>(new MemoryStream(data), encoding);
                return obj == null ? defaultValue : obj;
            }
            catch (Exception e)
            {
                Debug.LogWarning("[SaveGame] cannot load " + path + ": " + e.Message);
                return defaultValue;
            }
        }

        static string FilePath(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, identifier);
        }
    }
}
