// Stand-in for the missing third-party state machine base, written from its callers (Player, Enemy).
using System;
using UnityEngine;

/// <summary>
/// Runs methods named after the current state: setting currentState runs the old state's
/// &lt;State&gt;_ExitState, then the new one's &lt;State&gt;_EnterState; SuperUpdate runs
/// EarlyGlobalSuperUpdate, &lt;State&gt;_SuperUpdate, then LateGlobalSuperUpdate.
/// </summary>
public class SuperStateMachine : MonoBehaviour
{
	[NonSerialized] Enum state;

	public Enum currentState {
		get { return state; }
		set {
			Run("ExitState");
			state = value;
			Run("EnterState");
		}
	}

	void SuperUpdate() {
		EarlyGlobalSuperUpdate();
		Run("SuperUpdate");
		LateGlobalSuperUpdate();
	}

	protected virtual void EarlyGlobalSuperUpdate() { }
	protected virtual void LateGlobalSuperUpdate() { }

	void Run(string step) {
		if (state != null) { Engine.Send(this, state + "_" + step); }
	}
}

public class CollisionSphere { }
public class SuperCollisionType { }
