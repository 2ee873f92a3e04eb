using UnityEngine;

[System.Serializable]
public class RotateHelper : MonoBehaviour
{

    // Update is called once per frame
    public void Update()
    {
        var rot = transform.rotation;
        // This zeroes the quaternion's z component, not the Euler z angle.
        rot.z = 0;
        transform.rotation = rot;
    }
}
