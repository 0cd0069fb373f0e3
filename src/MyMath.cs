/*
 * Static absolute-value helpers forwarding to System.Math.Abs for float and int.
 */
using UnityEngine;

public class MyMath : MonoBehaviour {
	public static float Abs (float _value){
		return System.Math.Abs (_value);
	}

	public static int Abs (int _value){
		return System.Math.Abs(_value);
	}

}
