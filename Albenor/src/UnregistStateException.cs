/// <summary>
/// Thrown by SStateMachine.RegistTransition when either state is unregistered.
/// </summary>
public class UnregistStateException : StateMachineException
{
}
