/*
 * Serializable UnityEvent carrying one int, so inspector-wired handlers receive an integer
 * argument.
 */
using System;
using UnityEngine.Events;

namespace BE
{
	#region Event 
	[Serializable]
	public class IntEvent : UnityEvent<int>
	{

	}
	#endregion
}
