/*
 * Runs one state object at a time and calls its Exit, Enter and Update methods by name through
 * reflection, so any object with those methods works as a state.
 */
using System.Reflection;
using UnityEngine;

public class BossStateMachine
{
    private object currentState;

    public void Initialize(object startingState)
    {
        ChangeState(startingState);
    }

    public void ChangeState(object newState)
    {
        if (currentState != null)
        {
            CallMethodIfExists(currentState, "Exit");
        }

        currentState = newState;

        if (currentState != null)
        {
            CallMethodIfExists(currentState, "Enter");
        }
    }

    public void Update()
    {
        CallMethodIfExists(currentState, "Update");
    }

    /// <summary>
    /// Finds public or private instance methods and invokes them with no arguments, so each hook
    /// must take no parameters. An object lacking one is skipped silently.
    /// </summary>
    private void CallMethodIfExists(object target, string methodName)
    {
        if (target == null) return;

        MethodInfo method = target.GetType().GetMethod(methodName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        if (method != null)
        {
            method.Invoke(target, null);
        }
    }

    // Opcional: Permitir acesso ao estado atual
    public object GetCurrentState() => currentState;
}
