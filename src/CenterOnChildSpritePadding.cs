using UnityEngine;

#region NEW
// You just keep the same local position on the button sprite and the other children move

public class CenterOnChildSpritePadding : MonoBehaviour
{
	public bool initialized = false;
	Transform offset;
	
	[Header("Sprite (Child of Child Transform)")]
	public UISprite sprite;
	public bool centerVertical = true;
	public bool centerHorizontal = true;
	
	void Start () {Reposition();}
	/// <summary>
	/// Moves every current child under a new "offset" child once. Later children added to this
	/// object are not reparented.
	/// </summary>
	public void MakeOffset()
	{
		initialized = true;
		GameObject offsetGO = new GameObject("offset");
		offset = offsetGO.transform;
		offset.parent = transform;
		offset.localScale = new Vector3(1,1,1);
		offset.localPosition = new Vector3(0,0,0);
		
		// A reparented child leaves this transform, so the index only moves past the offset.
		for(int i = 0; i < transform.childCount; )
		{
			Transform child = transform.GetChild(i);
			
			// The loop skips the freshly created offset so it is never parented to itself.
			if(offset == child)	{ i++; continue; } // You can't set the parent of a parent to the child of its own child. All happy infinities will turn to negative one, and the Magic candy will go away forever.
			
			child.parent = offset;
		}
	}
	
	public void Reposition()
	{
		if(!initialized) MakeOffset();
		
		// Only a Center pivot is handled, since the offset formula assumes it.
		if(sprite.pivot != UIWidget.Pivot.Center) { Debug.LogError("Sorry, only sprites with  Center pivot are supported", sprite.gameObject); return; }
		
		Vector3 offsetPos = transform.localPosition;
		float b = 0f;
		if(centerVertical)
		{
			// b shifts by half the sprite's scaled height, adjusted by its pivot offset. The
			// offset moves by b and this transform by -b, so the sprite's world position is
			// unchanged.
			b =  -(sprite.pivotOffset.y * sprite.cachedTransform.localScale.y) + sprite.cachedTransform.localScale.y / 2.0f;
			offsetPos = new Vector3(offsetPos.x,b,offsetPos.z);
		}
		Vector3 objPos = new Vector3(offsetPos.x, -b, offsetPos.z);
		offset.localPosition = offsetPos;
		transform.localPosition = objPos;
	}
}
#endregion
