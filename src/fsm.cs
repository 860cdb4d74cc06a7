/*
 * Generic state machine: T1 is a context handed to every state callback and T2 a state id. States
 * are registered with a manager; SetCurrentState switches to the first registered state with the
 * matching id, calling Exit on the old state before Enter on the new, and Update runs the current
 * state's Execute.
 */
using UnityEngine;
using System.Collections;
//
// state base class
//

public class State<T1, T2>
{
	protected T2 m_stateID;			// state ID, this must be unique
	protected StateManager<T1,T2> m_dispatcher;
	public float deltaTime{
		// Seconds since the last Enter; only valid if overriding Enter calls the base version.
		get{ return Time.time - beginTime;}	
	}
	protected float beginTime;
	
public State(T2 id)
    {
        m_stateID = id;
		m_dispatcher = null;
    }
    ~State()
    {
    }
	public T2 getStateID(){ return m_stateID;}
	public virtual bool Enter(T1 context)
	{
		beginTime = Time.time;
		return true;
	}
	
	public virtual bool Execute(T1 context)
	{
		return true;
	}
	
	public virtual bool Exit(T1 context)
	{
		return true;
	}
	
	public virtual bool handle_event(T1 context, Event evt){
		return false;
	}
		
	
}
//
// FSM
//
public class StateManager<T1, T2>
{
    protected T1 m_context;
    protected State<T1, T2> m_currentState;
    protected System.Collections.ArrayList m_stateList = new System.Collections.ArrayList();
	public delegate void eventHandler();
    
	public StateManager() {
		m_context  = default(T1);
		m_currentState = null;	
	}
    ~StateManager()
    {
    }
    /// <summary>
    /// Requires a non-null state; a forced switch to the current state exits and re-enters it.
    /// </summary>
    protected void setCurrentState(State<T1, T2> s)
    {
        if (m_currentState != null) {
            m_currentState.Exit(m_context);    // 当前状态执行出栈动作
        }
        
		m_currentState = s;
		
		m_currentState.Enter(m_context);
		
    }

    public void setContext(T1 context)
    {
        // Does not re-enter the current state, which keeps the context it was entered with until
        // its next callback.
        m_context = context;
    }

	public bool Update()
	{
		// Returns false when no state has been set, otherwise Execute's result.
		if (null != m_currentState) return m_currentState.Execute(m_context);
		return false;
	}
	public void RegistState(State<T1, T2> state){
		// Duplicate ids are accepted, but lookups only ever reach the first.
		m_stateList.Add(state);
	}
	
	public void SetCurrentState(T2 stateID)
	{
		SetCurrentState(stateID, false);
	}
	
	public void SetCurrentState(T2 stateID, bool force)
    {
		// Without force, asking for the current id does nothing; an unknown id leaves the current
		// state unchanged.
		if (!force && null != m_currentState && stateID.Equals(m_currentState.getStateID()))
			return;
		
		for(int i = 0; i < m_stateList.Count; i ++){
			State<T1,T2> state = (State<T1, T2>) m_stateList[i];
			if (stateID.Equals(state.getStateID())){
				setCurrentState(state);
				break;
			}
		}
    }
    public State<T1, T2> getCurrentState()
    {
        return m_currentState;
    }
	
	public T1 getContext(){ return m_context; }
}
