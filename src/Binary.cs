/*
 * Loads and saves objects with BinaryFormatter, either from TextAssets under Resources or from
 * disk. It also converts file-system paths into the extension-less paths that Resources.Load
 * expects. Behavior.GetBehavior loads its scripts through ReadFromBinaryFile.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;

public static class Binary
{
    public static T ReadFromBinaryFile<T>(string filePath, bool loadFromResources = true)
    {
        Stream stream;
        if (loadFromResources)
        {
            // A missing asset logs an error and returns default(T), which is null for class types,
            // instead of throwing.
            TextAsset binaryAsset = Resources.Load(filePath) as TextAsset;
            if(!binaryAsset)
            {
                Debug.LogError("CANT FIND ASSSET! " + filePath);
                return default(T);
            }
            stream = new MemoryStream(binaryAsset.bytes);
            
        } else
        {
            stream = File.Open(filePath, FileMode.Open);
        }
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // The using block disposes the stream after Deserialize, whether it is the memory stream
        // or the opened file.
        using (stream)
        {
            return (T)binaryFormatter.Deserialize(stream);
        }

    }

    public static void SaveBinaryFile<T>(string filePath, T data)
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream file = File.Create(filePath);
        binaryFormatter.Serialize(file, data);        
        file.Close();
    }

    public static string AlmostAbsolutePathToResource(string file)
    {
        // Keeps only the name after the last backslash and cuts it at the first dot, so
        // a\b\c.bytes gives c.
        string[] filesplit = file.Split('\\');
        filesplit = filesplit[filesplit.Length - 1].Split('.');
        return filesplit[0];
    }

    public static string AbsolutePathToResource(string filePath)
    {
        filePath = filePath.Replace('\\', '/');
        // Keeps the text after the last "Resources/" and cuts it at the first dot, so
        // C:/Game/Assets/Resources/Npc/walk.bytes becomes Npc/walk.
        string[] filesplit = filePath.Split(new string[] { "Resources/" }, System.StringSplitOptions.None);
        filesplit = filesplit[filesplit.Length - 1].Split('.');
        return filesplit[0];
    }

    public static Sprite LoadSpriteFromResources(string filePath)
    {
        Texture2D sprTexture = LoadTexture2DFromResources(filePath);
        if (sprTexture)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            return Sprite.Create(sprTexture, new Rect(0, 0, sprTexture.width, sprTexture.height), new Vector2(0, 0));
        }
        return null;
    }

    public static Texture2D LoadTexture2DFromResources(string filePath)
    {
        return Resources.Load<Texture2D>(filePath);
    }

    public static string ResourcePathToAbsolute(string filePath)
    {
        string[] filesplit = filePath.Split(new string[] { "Resources/" }, System.StringSplitOptions.None);
        filesplit = filesplit[filesplit.Length - 1].Split('.');
        return Application.dataPath + "/Resources/" + filePath;
    }
}
