/*
 * Joins the ToString text of each argument in order; every argument must be non-null.
 */
using UnityEngine;
using System.Text;

public class MyStringBuild {

	public static string  StringBuild( params object[] param)
	{
		var stringBuilder = new StringBuilder();

		for(int i = 0; i < param.Length;i++)
		{
			stringBuilder.Append(param[i].ToString());
		}

		return stringBuilder.ToString();
	}
}
