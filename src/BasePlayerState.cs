/*
 * Shared base for the player states: ties each state to one PlayerController and uses the
 * EPlayerState value as the state machine id. Subclasses set _isFinished and _nextState while
 * running, and GetNextState turns those flags into the transition, with a collision taking
 * priority.
 */
using AlnoLor;
using UnityEngine;
abstract class BasePlayerState : BaseState
{
    public BasePlayerState(EPlayerState ePlayerState, PlayerController owner)
    {
        this.owner = owner;
        this.id = (int)ePlayerState;
    }
    public PlayerController owner { get; private set; }
    public EPlayerState currentState { get { return (EPlayerState)id; } }
    protected bool _isFinished;
    protected EPlayerState _nextState;

    /// <summary>
    /// A collision forces HIT before any finished state is checked; NONE tells the caller to stay
    /// in the current state.
    /// </summary>
    public virtual EPlayerState GetNextState()
    {
        if (owner.isCollision)
        {
            return EPlayerState.HIT;
        }
        if (_isFinished)
        {
            return _nextState;
        }
        return EPlayerState.NONE;
    }

    public override void OnEnter(BaseState exitState, object param)
    {
        base.OnEnter(exitState, param);
        owner.isIdle = false;
        _isFinished = false;
		_nextState = EPlayerState.NONE;
    }

    public override void OnExit(BaseState enterState, object param)
    {
        base.OnExit(enterState, param);
    }
}
