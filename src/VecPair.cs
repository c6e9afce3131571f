/*
 * Holds two Vector3 values, Key and Value, with constructors taking either two vectors or six
 * coordinates.
 */
using UnityEngine;


public struct VecPair
{
	public Vector3 Key;
	public Vector3 Value;

	public VecPair (Vector3 key, Vector3 value)
	{
		this.Key = key;
		this.Value = value;
	}

	public VecPair (float x1, float y1, float z1, float x2, float y2, float z2)
	{
		this.Key = new Vector3(x1, y1, z1);
		this.Value = new Vector3(x2, y2, z2);
	}
}
