using UnityEngine;

public class RotateTransform : MonoBehaviour
{
    public float rotateSpeed = 60.0f;
    public Vector3 rotateAxis;
    public Space targetSpace = Space.Self;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Degrees per second about rotateAxis, scaled by the axis length, so a zero axis never
        // rotates. Axis (0,1,0) at 60 makes a full turn in 6 seconds.
        transform.Rotate(rotateAxis * Time.deltaTime * rotateSpeed, targetSpace);
    }
}
