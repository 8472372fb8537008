using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SafePlayerPrefs {

    string key;
    List<string> properties = new List<string>();

    /// <summary>
    /// The first run saves the checksum; later runs keep the saved one, so HasBeenEdited can tell
    /// an edit made while the game was closed.
    /// </summary>
    public SafePlayerPrefs(string key, params string[] properties) {
        this.key = key;
        foreach (string s in properties) {
            this.properties.Add(s);
        }

        if (!PlayerPrefs.HasKey("CHECKSUM" + key))
            Save();
    }

    /// <summary>
    /// Builds "name:value" for each property in list order, then hashes with the key appended. With
    /// a="1" and b missing, it hashes "a:1b:" + key. Reordering the properties changes the
    /// checksum.
    /// </summary>
    private string GenerateChecksum() {
        string checksum = String.Empty;

        foreach (string property in properties) {
            checksum += property + ":";

            if (PlayerPrefs.HasKey(property))
                checksum += PlayerPrefs.GetString(property);
        }

        return Md5Sum(checksum + key);
    }

    public void Save() {
        string checksum = GenerateChecksum();

        PlayerPrefs.SetString("CHECKSUM" + key, checksum);
        PlayerPrefs.Save();
    }

    public bool HasBeenEdited() {
        // A missing checksum counts as edited.
        if (!PlayerPrefs.HasKey("CHECKSUM" + key))
            return true;

        string saved = PlayerPrefs.GetString("CHECKSUM" + key);
        string current = GenerateChecksum();

        return !saved.Equals(current);
    }
}
