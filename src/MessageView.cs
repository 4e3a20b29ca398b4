/*
 * Shows a message in its first child Text, and SetText returns the view so calls can be chained.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageView : View
{
	private Text _text;
	
	public void Awake()
	{
		_text = GetComponentInChildren<Text>();
	}
	
	protected override void ApplyObject(object obj)
	{
	}
	
	public MessageView SetText(string text)
	{
		_text.text = text;
		return this;
	}
}
