/*
 * Keeps one State component per enum key on the owner's GameObject, all added disabled, so at most
 * one is enabled: Change exits and disables the current state before enabling and entering the
 * next. An unregistered key throws; changing to the current key exits and re-enters it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateManager<TEnum, TOwner> where TOwner : MonoBehaviour
{
	private Dictionary<TEnum, State<TOwner>> m_States = new Dictionary<TEnum, State<TOwner>>();
	private State<TOwner> m_Current;
	private TEnum m_CurrentStateNo;

	public TEnum CurrentStateNo { get { return m_CurrentStateNo; } }

	public void AddState(TEnum key, Type stateType, TOwner owner)
	{
		State<TOwner> state = (State<TOwner>)owner.gameObject.AddComponent(stateType);
		state.Owner = owner;
		state.enabled = false;
		m_States[key] = state;
	}

	public void Change(TEnum key)
	{
		State<TOwner> next = m_States[key];
		if (m_Current != null)
		{
			m_Current.OnExit();
			m_Current.enabled = false;
		}
		next.enabled = true;
		m_Current = next;
		m_CurrentStateNo = key;
		// Last step, so a Change made inside OnEnter simply takes over.
		next.OnEnter();
	}
}
