/*
 * Arranges child objects around the grid's origin. Reposition collects the children, only active
 * ones when hideInactive is set; if Start has not run yet, it defers the layout to Update through
 * repositionNow. With maxPerLine 0, all children form one row that alternates right and left of
 * centre. Otherwise Create builds one row of maxPerLine per call, and startingPoint and yPos carry
 * across the calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple grid that can arrange children
/// </summary>
[ExecuteInEditMode]
public class UICenterableGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;

	public bool repositionNow = false;
	public bool hideInactive = true;

	private bool mStarted = false;
	private List<GameObject> children = new List<GameObject> ();
	private int startingPoint = 0;
	private int yPos = 0;
	
	void Start ()
	{
		mStarted = true;
		Reposition ();
	}
	
	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition ();
		}
	}

	public void Reposition() {
		GrabObjects ();
		if (!mStarted) {
			repositionNow = true;
			return;
		}	

		startingPoint = 0;
		yPos = 0;

		if (maxPerLine > 0) {
			// The loop count is only an upper bound; it breaks once every child is placed.
			for (int i = 0; i < children.Count; i++) {
				if (startingPoint >= children.Count)
					break;
				Create (maxPerLine, yPos);
			}
		} else
			Create (children.Count, 0);
	}

	void Create(int count, int y) {
		int index = 1;
		int x = 0;
		if (maxPerLine == 0) {
			// An even count gives ±cellWidth/2, ±3·cellWidth/2 and so on. Example: 4 children at
			// width 200 land at 100, -100, 300, -300.
			if (count % 2 == 0) {
				x = 1;
				for (int i = 0; i < count; ++i) {
					Transform t = children [i].transform;
					index = i % 2 == 0 ? 1 : -1;
					float depth = t.localPosition.z;
					t.localPosition = new Vector3 (cellWidth / 2f * x * index, -cellHeight * y * index, depth);
					if (index == -1)
						x += 2;
				}
			} else {
				// An odd count puts the first child at the centre. Example: at width 200, five
				// children land at 0, -200, 200, -400, 400.
				for (int i = 0; i < count; ++i) {
					Transform t = children [i].transform;
					index = i % 2 == 0 ? 1 : -1;
					float depth = t.localPosition.z;
					t.localPosition = new Vector3 (cellWidth * x * index, -cellHeight * y * index, depth);
					if (i % 2 == 0)
						x++;
				}
			}
		} else {
			for (int i = 0; i < count; ++i) {
				if (startingPoint >= children.Count)
					return;
				Transform t = children [startingPoint].transform;
				float depth = t.localPosition.z;
				
				index = i % 2 == 0 ? 1 : -1;
				// Each row sits at -cellHeight × row index, with x in the same centre-out order as
				// the odd case. Each child keeps its original z.
				t.localPosition = new Vector3 (cellWidth * x * index, -cellHeight * y, depth);
				
				if (i % 2 == 0) {
					x++;
				}
				startingPoint++;
			}
			yPos++;
		}
	}

	void GrabObjects() {
		// With no children the list is left empty, so no destroyed child is laid out.
		children.Clear ();
		if (transform.childCount > 0) {
			for (int i = 0; i < transform.childCount; ++i) {
				
				Transform t = transform.GetChild (i);
				
				if (hideInactive) {
					if (t.gameObject.activeSelf) {
						children.Add (t.gameObject);
					}
				} else
					children.Add(transform.GetChild(i).gameObject);
			}
		}
	}
}
