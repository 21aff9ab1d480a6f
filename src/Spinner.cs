/*
 * Scrolls a reel's child transforms to show a position given as Offset, where 1.0 is one full turn
 * of the strip. Start sorts the elements from top to bottom and records their resting positions.
 * Every Offset assignment then shifts all elements down by the fractional part of a turn, and
 * elements that pass the bottom wrap back to the top.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {
	private float _offset = 0;
	public Transform[] elements;
	private Vector3[] startPositions;
	private float totalLength;
	
	public float Offset {
		set {
			_offset = value;
			ReelUpdate();
		}
		get {
			return _offset;
		}
	}
	void Start ()
	{
		startPositions = new Vector3[elements.Length];
		//make sure the elements are sorted top to bottom
		for ( int i = 0; i < elements.Length; i++)
		{
			for ( int j = i+1; j < elements.Length; j++)
			{
				if ( elements[i].localPosition.y < elements[j].localPosition.y)
				{
					Transform temp = elements[i];
					elements[i] = elements[j];
					elements[j] = temp;
				}
			}
			startPositions[i] = elements[i].localPosition;
		}
		// The strip length is the gap between the top two elements times the element count. This
		// assumes even spacing and at least two elements.
		totalLength = (startPositions[0].y - startPositions[1].y) * elements.Length;
	}
	
	void ReelUpdate()
	{
		// Only the fractional part counts, so offsets 2.4 and 0.4 look the same. For example, with
		// 5 elements 1 unit apart, 0.4 moves them down 2 units.
		float offset = _offset % 1f;
		for( int i = 0; i < elements.Length; i++)
		{
			elements[i].localPosition = startPositions[i] - new Vector3(0,offset*totalLength,0);
			if ( elements[i].localPosition.y < startPositions[0].y - totalLength)
				elements[i].localPosition += new Vector3(0,totalLength,0);
		}
	}
}
