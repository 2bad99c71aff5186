/*
 * Fans children out around one axis, giving each a cumulative rotation that starts at one step,
 * not zero. With perfectCircle the step splits 360 evenly; ExecuteInEditMode lets this run in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]

public class UIRadialGrid : MonoBehaviour
{
	public enum AXIS
	{
		X,
		Y,
		Z
	}

	public  bool        perfectCircle   = false;
	public  bool        doReposition    = false;
	public  bool        includeInactive = true;
	public  float       degrees         = 25.0f;
	public  UIRadialGrid.AXIS axis      = AXIS.Z;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		// Debugging
		if(doReposition)
		{
			// Cleared first so one inspector toggle repositions once.
			doReposition = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		CalculateAndRotate();
	}

	private void CalculateAndRotate()
	{
		int count = transform.childCount;
		
		if(perfectCircle)
		{
			// For example, 20 counted children give 18 degrees, placing them at 18, 36, up to 360.
			degrees = (360.0f/((includeInactive) ? count : GetActiveChildren(transform)));
		}
		
		float deg = degrees;
		
		for(int i = 0; i < count; i++)
		{			
			Transform wrapTransform = transform.GetChild(i);
			
			if(!includeInactive && !wrapTransform.gameObject.activeSelf)
			{
				// Skipped children don't advance deg, so the counted ones stay evenly spaced.
				continue;
			}
			
			RotationOnAxis(wrapTransform, deg);
			
			deg += degrees;
		}
	}

	private int GetActiveChildren(Transform target)
	{
		int count = 0;
		for(int i = 0; i < target.childCount; i++)
		{
			if(target.GetChild(i).gameObject.activeSelf)
			{
				count++;
			}
		}
		return count;
	}

	private void RotationOnAxis(Transform t, float rotationalDegree)
	{
		switch(axis)
		{
		case AXIS.X:
			t.localRotation = Quaternion.Euler(new Vector3(rotationalDegree,0,0));
			break;
		case AXIS.Y:
			t.localRotation = Quaternion.Euler(new Vector3(0,rotationalDegree,0));
			break;
		case AXIS.Z:
			t.localRotation = Quaternion.Euler(new Vector3(0,0,rotationalDegree));
			break;
		}
	}
}
