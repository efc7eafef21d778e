/*
 * Feeds a TextView's measured size into Unity's layout system. The two Calculate methods, called
 * by layout before the matching size properties are read, cache the width and height. Flags then
 * decide which min and preferred values report that size and which report 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextViewLayoutElement : MonoBehaviour, ILayoutElement
{
	[SerializeField]
	private Jigbox.Components.TextView textView;
	
	[SerializeField]
	private bool enableMinHeight = false;
	
	[SerializeField]
	private bool enableMinWidth = false;
	
	[SerializeField]
	private bool enablePreferredHeight = true;
	
	[SerializeField]
	private bool enablePreferredWidth = true;
	
	[SerializeField]
	private bool enableFlexibleHeight = true;
	
	[SerializeField]
	private bool enableFlexibleWidth = true;

	private float widthValue = 0;
	private float heightValue = 0;

	public void CalculateLayoutInputHorizontal()
	{
		// Only the first line's width is used, while the height covers all lines.
		widthValue = textView.GetPreferredWidth(Jigbox.TextView.PreferredWidthType.FirstLine);
	}

	public void CalculateLayoutInputVertical()
	{
		heightValue = textView.GetPreferredHeight(Jigbox.TextView.PreferredHeightType.AllLine);
	}

	public float minWidth
	{
		get { return enableMinWidth ? widthValue : 0;}
	}

	public float preferredWidth
	{
		get { return enablePreferredWidth ? widthValue : 0; }
	}

	public float flexibleWidth
	{
		// Flexible values are 1 or 0, not measured. With widthValue 120 and the default flags,
		// minWidth is 0, preferredWidth 120 and flexibleWidth 1.
		get { return enableFlexibleWidth ? 1 : 0; }
	}

	public float minHeight
	{
		get { return enableMinHeight ? heightValue : 0; }
	}

	public float preferredHeight
	{
		get { return enablePreferredHeight ? heightValue : 0; }
	}

	public float flexibleHeight
	{
		get { return enableFlexibleHeight ? 1 : 0; }
	}

	public int layoutPriority
	{
		get { return 0; }
	}
    
	void Awake()
	{
		// Uses a TextView on the same GameObject when none is assigned.
		if (textView == null)
		{
			textView = GetComponent<Jigbox.Components.TextView>();
		}
	}
}
