/*
 * Base for boss states that holds the boss and its state machine. Enter, Update and Exit do
 * nothing unless a subclass overrides them.
 */
using UnityEngine;

public abstract class BossState
{
    protected ChaosPrinterBoss boss;
    protected BossStateMachine stateMachine;

    public BossState(ChaosPrinterBoss boss, BossStateMachine stateMachine)
    {
        this.boss = boss;
        this.stateMachine = stateMachine;
    }

    public virtual void Enter() { }
    public virtual void Update() { }
    public virtual void Exit() { }
}
