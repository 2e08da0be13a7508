/*
 * Drives a fillable UI Image used as a progress or stat bar. Start spaces the divider markers
 * evenly, checks and sorts the color thresholds, and precomputes the fill per cell. The public
 * methods set fillAmount directly or tween it, and each first kills any running tweens on the
 * image so an older tween cannot overwrite the new value. FixedUpdate then recolors the image by
 * the threshold band the current fill falls in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Sirenix.OdinInspector;
using Sirenix.Serialization;
using DG.Tweening;
using System.Runtime.CompilerServices;

public class Bar : SerializedMonoBehaviour
{
	[Header ("BAR")]
	[SerializeField] private Image image;
	[SerializeField, Tooltip ("Количество ячеек (указывается, если бар состоит из делений)")] private int cells;

	[Header ("COLOR SETTINGS")]
	[SerializeField, Tooltip ("Менять цвет бара по разделителям?")] private bool change_color;
	[OdinSerialize, Tooltip ("Цвета, которые должны быть у бара, если необходимо (в качестве ключа - процент [0, 1), с которого этот цвет начинается)")] private Dictionary<float, Color> colors; 

	[SerializeField, Tooltip ("Разделители, если необходимо (расставляются по ширине автоматически)")] private RectTransform[] dividers;

	/// <summary>
	/// Threshold keys sorted ascending, with 1 appended as an upper bound, so each adjacent pair
	/// forms a band [low, high).
	/// </summary>
	private List <float> colors_percentage;
	private int i, j;
	private float temp;

	private Color[] alphaMin;
	private Color[] alphaMax;

	private float fill_cell;

	void Start () 
	{
		if (this.dividers != null)
		{
			Rect rect = image.GetComponent<RectTransform> ().rect;

			// n dividers split the width into n+1 equal parts, so a 300-wide rect with 2 dividers
			// places them at xMin+100 and xMin+200.
			float dividerWidth = rect.size.x/(dividers.Length + 1);
			for (int i = 0; i < dividers.Length; i++)
			{
				dividers[i].anchoredPosition = new Vector2 (rect.xMin + (i + 1) * dividerWidth, dividers[i].anchoredPosition.y);
			}		
		}

		if (colors != null)
		{
			colors_percentage = new List <float>();
			// Iterates over a copy because out-of-range entries are removed from the dictionary
			// inside the loop.
			foreach (KeyValuePair <float, Color> kv in new List<KeyValuePair<float, Color>> (colors))
			{
				if (kv.Key < 0 || kv.Key >= 1)
				{
					Debug.Log (kv.Key + " color was deleted in " + name + " - out of range");
					colors.Remove (kv.Key);
					continue;
				}
				colors_percentage.Add (kv.Key);
			}

			// Swaps any smaller later value into slot i, which leaves the keys in ascending order.
			for (int i = 0; i < colors_percentage.Count; i++)
			{
				for (int j = i + 1; j < colors_percentage.Count; j++)
				{
					if (colors_percentage [i] == colors_percentage [j])
					{
						Debug.Log(colors_percentage[j] + " color was deleted in " + name + " - repeatition");
						colors_percentage.RemoveAt (j);
					}
					else if (colors_percentage [i] > colors_percentage [j])
					{
						temp = colors_percentage [j];
						colors_percentage [j] = colors_percentage [i];
						colors_percentage [i] = temp;
					}
				}
			}
			colors_percentage.Add (1);
		}
		if (cells != 0)
		{
			fill_cell = 1f/cells;
		}
	}
		
	void FixedUpdate()
	{
		if (change_color)
		{
			// With the list [0, 0.5, 1] and a fill of 0.7, the band [0.5, 1) matches and
			// colors[0.5] is applied. A fill of exactly 1 matches no band, so the previous color
			// stays.
			for (int i = 1; i < colors_percentage.Count; i++)
			{
				if (image.fillAmount >= colors_percentage [i - 1] && image.fillAmount < colors_percentage [i])
				{
					ChangeBar (colors [colors_percentage [i - 1]]);
					break;
				}
			}
		}
	}

	public void StartFill(float time) 
	{
		image.DOKill ();
		image.fillAmount = 0;

		image.DOFillAmount (1f, time).SetEase(Ease.Linear);
	}

	public void Clear() 
	{
		image.DOKill ();
		image.fillAmount = 0;
	}

	public void Fill(float amount) 
	{
		image.DOKill ();
		image.fillAmount += amount;
	}

	public void Init(float amount) 
	{
		image.DOKill ();
		image.fillAmount = amount;
	}

	public void Fill(int amount) 
	{
		if (cells != 0)
		{
			fill_cell = 1f/cells;
		}
		if (fill_cell != 0)
		{
			image.DOKill ();
			// With cells 5 and amount 3 the fill is 0.6; the clamp keeps the result between empty
			// and full.
			image.fillAmount = Mathf.Clamp(amount * fill_cell, 0, 1);
		}
	}

	private void ChangeBar(Color color)
	{
		image.color = color;
	}
}
