/*
 * Averages the points in the array; an empty array divides zero by zero, giving NaN components.
 */
using UnityEngine;


public class AlbenorGridTools
{
	public AlbenorGridTools () {}
    
	public static Vector2 GetCenter(Vector2[] source) 
	{
		Vector2 result = Vector2.zero;
		for(int i = 0; i < source.Length; i++) 
		{
			result += source[i];
		}
		return new Vector2(result.x / source.Length, result.y / source.Length);
	}
}
