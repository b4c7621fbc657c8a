/*
 * Runs one Lua script in a MoonSharp interpreter and calls its global functions by name from C#,
 * converting their results to CLR objects. Init must run first because it creates the Script that
 * every other member uses; DoString then loads the code that the calls expect. Release drops the
 * interpreter, so later calls on this instance throw.
 */
using UnityEngine;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;

public class AlbenorLuaInterface
{
	private Script mScript;

	public AlbenorLuaInterface()
	{
	}
	
	public void Init()
	{
		// Modules, screens and parameters handed to Lua are wrapped whatever their type.
		UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
		mScript = new Script();
		// Lua modules build their screens' registrations with UIRegisttryData.__new(...).
		SetLuaVar("UIRegisttryData", UserData.CreateStatic(typeof(UIRegisttryData)));
	}

	public void DoString(string luaStr)
	{
		mScript.DoString(luaStr);
	}
	
	public void Release()
	{
		mScript = null;
	}

	public void SetLuaVar(string name, object var)
	{
		mScript.Globals[name] = var;
	}
	
	public void CallLuaFunction(string methodName, params object[] param)
	{
		CallLuaFunctionInternal(methodName, param);
	}

	public object[] CallLuaFunctionInternal(string methodName, params object[] param)
	{
		// A tuple result is expanded to one entry per returned value; any single result, nil
		// included, becomes a one-element array, so the typed helpers read the first value at
		// index 0.
		DynValue result = mScript.Call(mScript.Globals.Get(methodName), param);
		if (result.Type != DataType.Tuple)
		{
			return new object[] { result.ToObject() };
		}
		object[] values = new object[result.Tuple.Length];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = result.Tuple[i].ToObject();
		}
		return values;
	}

	
	public int CallLuaFunc_int(string funcName, params object[] param)
	{
		object[] result = CallLuaFunctionInternal(funcName, param);
		Debug.Log(result[0].GetType());
		// Parses the text form, so integer results that Lua returns as other numeric types still
		// convert.
		return int.Parse(result[0].ToString());
	}
	
	public float CallLuaFunc_float(string funcName, params object[] param)
	{
		return (float)CallLuaFunc_double(funcName, param);
	}
	
	public double CallLuaFunc_double(string funcName, params object[] param)
	{
		// Lua numbers convert to double, so this unboxes directly and the float helper narrows
		// from it.
		return (double)CallLuaFunctionInternal(funcName, param)[0];
	}
	
	public string CallLuaFun_string(string funcName, params object[] param)
	{
		return (string)CallLuaFunctionInternal(funcName, param)[0];
	}
}
