/*
 * Each frame, moves every object in otherObject to this object's world position shifted by
 * offsetX, offsetY and offsetZ.
 */
using UnityEngine;

public class pointContraint : MonoBehaviour
{
    public GameObject[] otherObject;

    public float offsetX;
    public float offsetY;
    public float offsetZ;

    private void Update()
    {
        foreach (GameObject target in this.otherObject)
        {
            // All targets receive the same point; with zero offsets they sit exactly on this
            // object.
            Vector3 position = new Vector3(
				this.gameObject.transform.position.x + this.offsetX, 
				this.gameObject.transform.position.y + this.offsetY, 
				this.gameObject.transform.position.z + this.offsetZ
			);

            target.transform.position = position;
        }
    }
}
