/*
 * Item info for resources, which always display as a plain count.
 */
using UnityEngine;
using System;

[Serializable]
public class ResourceItemInfo : BaseItemInfo
{
	public ResourceItemInfo()
	{

	}

	public override DisplayItemStatus DisplayItem()
	{
		return DisplayItemStatus.CountOnly;
	}
}
