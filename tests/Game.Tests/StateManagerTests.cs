using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StateManagerTests
{
	enum Phase { A, B }

	class Owner : MonoBehaviour
	{
		public List<string> Log = new List<string>();
	}

	class Probe : State<Owner>
	{
		public override void OnEnter() { Owner.Log.Add(GetType().Name + " enter"); }
		public override void OnExit() { Owner.Log.Add(GetType().Name + " exit"); }
	}

	class ProbeA : Probe { }
	class ProbeB : Probe { }

	[Fact]
	public void ChangeExitsTheCurrentStateBeforeEnteringTheNext()
	{
		EngineLoop.Clear();
		Owner owner = new GameObject("owner").AddComponent<Owner>();
		StateManager<Phase, Owner> states = new StateManager<Phase, Owner>();
		states.AddState(Phase.A, typeof(ProbeA), owner);
		states.AddState(Phase.B, typeof(ProbeB), owner);

		states.Change(Phase.A);
		states.Change(Phase.B);

		Assert.Equal(new[] { "ProbeA enter", "ProbeA exit", "ProbeB enter" }, owner.Log);
		Assert.Equal(Phase.B, states.CurrentStateNo);
		Assert.False(owner.GetComponent<ProbeA>().enabled);
		Assert.True(owner.GetComponent<ProbeB>().enabled);
	}
}
