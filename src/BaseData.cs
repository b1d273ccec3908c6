/*
 * Holds a version number and a changed flag that callers set explicitly.
 */
using UnityEngine;

public class BaseData
{
	public int version;
	protected bool m_bHasChanged = false;
	public BaseData()
	{
	}

	public bool IsChanged() { return m_bHasChanged; }
	public void SetChanged(bool b) { m_bHasChanged = b; }
}
