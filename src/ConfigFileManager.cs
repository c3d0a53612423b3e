/*
 * Loads INI-style text resources into configDic, keyed by section and then by key, reading each
 * file name only once. A section name is the text between a leading '[' and the first ']'. Adding
 * a section that already exists, even from another file, throws, because Dictionary.Add rejects
 * duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigFileManager
{
    public static Dictionary<string,Dictionary<string,string>> configDic = new Dictionary<string, Dictionary<string,string>>();
    private static Dictionary<string, bool> readedFile = new Dictionary<string, bool>();
    public static void ReadFile(string fileName)
    {
        if (readedFile.ContainsKey(fileName))
        {
            return;
        }
        string section = null;
        string key = null;
        string val = null;
        TextAsset textAsset = ResourceFactory<TextAsset>.LoadResource(fileName);
        string text = textAsset.text;
        // Trimming first keeps a trailing newline from leaving an empty last line; any '\r' left
        // on a line is removed by the Trim on each key and value.
        text = text.Trim();
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].StartsWith("["))
            {
                section = lines[i].Substring(1,lines[i].IndexOf("]")-1);
                configDic.Add(section,new Dictionary<string, string>());
                continue;
            }
            else
            {
                // Lines without '=' are ignored. "a=b=c" stores "b" under key "a". Key lines must
                // come after a section header, because a null section makes the lookup throw.
                string [] pair = lines[i].Split('=');
                if (pair.Length >= 2)
                {
                    key = pair[0].Trim();
                    val = pair[1].Trim(); 
                    configDic[section][key] = val;
                }
            }
            
        }
        // A file is marked only after a full parse, so one that threw partway through is read
        // again on the next call.
        readedFile[fileName] = true;
    }
}
