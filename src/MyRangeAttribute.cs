/*
 * Attaches min and max float bounds to a serialized field for an inspector drawer to read.
 */
using UnityEngine;

/// <summary>
/// インスペクタで値の範囲を指定する
/// </summary>
public class MyRangeAttribute : PropertyAttribute
{
	public readonly float min;
	public readonly float max;

	public MyRangeAttribute (float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
