/*
 * Sets a Text's alpha by copying its color struct, changing a and reassigning it.
 */
using UnityEngine;
using UnityEngine.UI;
public static class TextExtensions 
{
	public static void SetAlpha(this Text text, float alpha)
	{
		Color color = text.color;
		color.a = alpha;
		text.color = color;
	}
}
