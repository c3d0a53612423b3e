using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MouthTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Path is relative to the working directory, so this only finds files when run from the
        // project root; names are taken before the first dot.
        DirectoryInfo direction = new DirectoryInfo("Assets/Resources/HeadImage");
        Debug.Log(direction);
            FileInfo[] files = direction.GetFiles("*.meta", SearchOption.TopDirectoryOnly);
        for (int i = 0; i < files.Length; i++)
        {

            Debug.Log(files[i].Name.Split('.')[0]);

        }
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
