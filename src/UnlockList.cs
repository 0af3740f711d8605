using System;
using UnityEngine;

/// <summary>
/// The costumes in MacaroonController.COSTUME order, each with the total wins that unlock it.
/// </summary>
public class UnlockList : DataClassBase
{
	[Serializable]
	public class InnerClass
	{
		public int UnlockCount;
		public string Thumbnail;
		// Game_msg key of the costume name.
		public string Name;
	}

	[SerializeField]
	private InnerClass[] m_Param;
	public InnerClass[] Param { get { return m_Param; } }
}
