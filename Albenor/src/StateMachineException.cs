/*
 * Base exception type for state machine errors; it adds no members.
 */
using System;

public class StateMachineException : Exception
{

}
