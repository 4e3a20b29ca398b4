using System;
using System.Collections.Generic;

/// <summary>
/// Action rows named by sprite names (feed, collect...); the owner decorates each row.
/// </summary>
public class SimpleActionAdapter : ListAdapter<string> {
	public Action<ListItem> decorator;

	public SimpleActionAdapter(string[] actions) : base(new List<string>(actions)) {
	}

	public override object GetTagObject(int position) {
		return _items[position];
	}

	public override void Bind(ListItem row) {
		if (decorator != null) {
			decorator(row);
		}
	}
}
