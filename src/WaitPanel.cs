/*
 * Spins waitImage clockwise at 80 degrees per second; Start overrides any value set in the
 * inspector.
 */
using UnityEngine;

public class WaitPanel : MonoBehaviour
{
    public Transform waitImage;

    public float rotateSped;
    void Start()
    {
        rotateSped = 80;
    }

    void Update()
    {
        waitImage.Rotate(0,0,- rotateSped*Time.deltaTime);
    }
}
