using UnityEngine;

/// <summary>
/// Start sets id and max back to 2 and 3, so values set in the Inspector are overwritten.
/// </summary>
public class counttext : MonoBehaviour
{
    public  int id = 2;
    public int max = 3;
    // Start is called before the first frame update
    void Start()
    {
        id = 2;
        max = 3;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A)) {
            Debug.Log(id);
        }
    }
}
