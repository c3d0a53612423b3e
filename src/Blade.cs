/*
 * Spins this object without stopping about its negative local x axis at 2000 degrees per second.
 */
using UnityEngine;

public class Blade : MonoBehaviour
{
    private float rotateSpeed;

    void Start()
    {
        rotateSpeed = 2000;
    }

    void Update()
    {
        transform.Rotate(-Vector3.right,rotateSpeed*Time.deltaTime);
    }
}
