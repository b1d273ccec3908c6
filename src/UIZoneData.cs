/*
 * Asset, created from the "Zone" menu entry, that holds a zone's name and ID and a map from string
 * keys to string arrays. The nested subclasses give the generic dictionary concrete types so Unity
 * can serialize it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Zone", menuName = "Zone")]
public class UIZoneData : ScriptableObject
{
    [System.Serializable]
    public class Version_Tunnel_Code : SerializableDictionary.Storage<string[]> { }


    [System.Serializable]
    public class Tunnel_Config : SerializableDictionary<string, string[], Version_Tunnel_Code> {
       
    }

    public string name;
    public int id;
    public Tunnel_Config tunnelConfig;
}
